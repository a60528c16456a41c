/*
 * Downloads an ad list as XML at startup, keeps the entries that have an Android link, and
 * downloads the image for the current ad into the panel's texture. Show uses a counter stored in
 * PlayerPrefs to slide the panel in on every interval-th call and moves adIndex on. Hide slides
 * the panel out and preloads the next ad. GetFromStore opens the store page of the ad last
 * preloaded, then hides. Data flows from GetAds to PreloadAd to Show and Hide.
 */
using UnityEngine;
using System.Collections;

using System;
using System.Collections.Generic;
using System.Xml.Linq;

public class MelterioAds : MonoBehaviour
{
	public GameObject root = null; 
	public GameObject panel = null;
	public GameObject androidSprite = null;
	public GameObject iosSprite = null;
	public GameObject ad = null;
	
	/// <summary>
	/// Set in Awake, so it is usable only once this component has awoken.
	/// </summary>
	public static MelterioAds Instance = null;
	
	public List<MelterioAd> ads = new List<MelterioAd>();
	
	void Awake() 
	{
		Instance = this;
	}
	
	public int interval = 3;
	public int adIndex = 0;
	
	void Start()
	{		
		androidSprite.SetActive(false);
		iosSprite.SetActive(false);
		
		root.SetActive(false);
		
		androidSprite.SetActive(true);
		StartCoroutine(GetAds());
	}
	
	IEnumerator GetAds()
	{  
		// The tick count makes each request URL unique, so a cached copy of the list is not
		// reused.
		string url = "http://www.promo.example/xml/promo_ads.xml" + "?d=" + DateTime.Now.Ticks;
		WWW xmlData = new WWW(url);
		yield return xmlData;
		
		XDocument doc = null;
		
		if(!string.IsNullOrEmpty(xmlData.error)) {
	        Debug.Log("There was an error (XmlValues): " + xmlData.error); 
		}
		else
		{
			try{
				Debug.Log("Xmldata:" + xmlData + " Xmlstr: " + xmlData.text);
				doc = XDocument.Parse(xmlData.text);	
				
				var adNodes = doc.Root.Elements("ad");
				foreach (XElement adNode in adNodes) {
					// Ads with an empty Android link are skipped, since GetFromStore builds its
					// store link from that field.
					if(adNode.Attribute("linkAndroid").Value == string.Empty)
						continue;  
					
					
					MelterioAd ad = new MelterioAd();
					ad.Init(adNode); 
					ads.Add(ad);
				}
				// Preloading starts only after every ad is parsed; if the download or parsing
				// fails, no preload is started.
				StartCoroutine(PreloadAd());
			}
			catch(Exception e)
			{
				Debug.Log("Error parsing downloaded xml in MelterioAds error = " + e.ToString());
			}
		}
		
	}
	 
	 MelterioAd activeAd = null;
	 public bool hasCachedAd = false;
	 
	 IEnumerator PreloadAd()
	 {
		if (ads == null || ads.Count == 0) 
		{ 
			yield break;
		}
		
		Debug.Log("MelterioAds Preloading ad");
		// hasCachedAd stays false while the image downloads and turns true only once it is in the
		// texture.
		hasCachedAd = false;
		activeAd = ads[adIndex]; 
		 
		Texture2D adTexture = new Texture2D(800, 450, TextureFormat.DXT5, false);
		WWW url = new WWW("http://www.promo.example/images/" + activeAd.image + "?d=" +DateTime.Now.Ticks );  
		yield return url;
		
		if (url.error == null) 
		{
			 
			url.LoadImageIntoTexture(adTexture);
			ad.renderer.material.mainTexture = adTexture; 
			 
			url.Dispose(); 
			url = null;
			Debug.Log("MelterioAds has cached!");
			hasCachedAd = true;
			
		}
		else{
			Debug.Log(url.error);
			// On failure the unused texture is destroyed, and the ad keeps whatever texture it had
			// before.
			Destroy(adTexture);
			url.Dispose();
		}
		
		yield return null;
	 }
	
	
	void Update ()
	{
	}
	
	public void Show()
	{     		                 
		// With interval 3 and a stored 1, calls store 2, then 3, then the third call shows the
		// panel and stores 1 again.
		int intervalIndex = PlayerPrefs.GetInt("melterioAdInterval", 1); 
		
		
		
		// On level 0 or the last map level, the panel is shown whatever the stored count is.
		if((MapManager.Instance.GetCurrentLevel().levelNum == 0 ||
			MapManager.Instance.GetCurrentLevel() == MapManager.Instance.mapLevels[MapManager.Instance.mapLevels.Count - 1]) )
		{
			intervalIndex = interval;
		}      
		
		                   
		Debug.Log("Show Melterio Ad  intervalIndex " +intervalIndex + " interval " + interval);
		if( intervalIndex == interval)
		{
			intervalIndex = 0;
	        Vector3 pos = panel.transform.localPosition;
	        pos.x = -2000;
	        panel.transform.localPosition = pos;
            root.SetActive(true);
   
			iTween.MoveTo(panel , iTween.Hash("x", 0, "time", 1, "isLocal", true));           
			// adIndex advances only when the panel is shown and wraps to 0 past the end of the
			// list; PreloadAd itself does not advance it, Hide preloads the ad it then names.
			adIndex++;
			PlayerPrefs.SetInt("melterioAdShown", 1);
			
		}
		intervalIndex++;
		if(adIndex >= ads.Count)
		{
			adIndex = 0;
		}
			
	  	PlayerPrefs.SetInt("melterioAdInterval", intervalIndex);
	  	             
		
	}
	 public void Hide()
	{

        root.SetActive(false);
        iTween.MoveTo(panel, iTween.Hash("x", 2000, "time", 1, "isLocal", true));
		Invoke("FinalizeHide", 1);
		StartCoroutine(PreloadAd());
	}
	
	void FinalizeHide()
	{	
	}
	
	void GetFromStore()
	{
		string url = string.Empty;
		// activeAd is the ad last picked by PreloadAd, and the panel hides whether or not a link
		// was opened.
		if(activeAd.linkAndroid != string.Empty)
		{
			url = "market://details?id=" + activeAd.linkAndroid;
		}
		Debug.Log("ios link: " + activeAd.linkIOS + " android link: " + activeAd.linkAndroid);
		
		if(!string.IsNullOrEmpty(url)) 
		{
			Application.OpenURL(url);
		}
		
		Hide();
	}
	
}
