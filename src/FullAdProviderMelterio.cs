using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Linq;

public class MelterioAd
{
	public int id;
	public string image;
	public string linkAndroid;
	public string linkIOS;
	public int width;
	public int height;
	
	public MelterioAd()
	{
	}
	
	public void Init(XElement node)
	{
		int.TryParse(node.Attribute("id").Value, out id);
		linkAndroid = node.Attribute("linkAndroid").Value;
		linkIOS = node.Attribute("linkIOS").Value;
		if(AdManagerMelterio.Instance.isLandscape)
		{
			int.TryParse(node.Attribute("widthLandscape").Value, out width);
			int.TryParse(node.Attribute("heightLandscape").Value, out height);
			image = node.Attribute("imageLandscape").Value;
		}
		else
		{
			int.TryParse(node.Attribute("widthPortrait").Value, out width);
			int.TryParse(node.Attribute("heightPortrait").Value, out height);
			image = node.Attribute("imagePortrait").Value;
		}
	}
	
	public bool WasClicked()
	{
		return PlayerPrefs.GetInt("melterioAdClicked"+id, 0) == 1;
	}
}

public class FullAdProviderMelterio : FullAdProvider
{
	public GameObject root;
	public GameObject panel;
	public GameObject bg;
	public GameObject androidSprite;
	public GameObject iosSprite;
	public GameObject wp8Sprite;
	
	public GameObject ad;

	private int adIndex;
	private List<MelterioAd> ads = new List<MelterioAd>();
	private MelterioAd activeAd;
	
	public int interval = 3;
	
	private bool hasCachedAd;
	
	void Start()
	{
		androidSprite.SetActive(false);
		iosSprite.SetActive(false);
		wp8Sprite.SetActive(false);

		root.SetActive(false);
		bg.SetActive(false);

#if UNITY_WP8
		wp8Sprite.SetActive(true);
#elif UNITY_IOS
		iosSprite.SetActive(true);
#else
		androidSprite.SetActive(true);
#endif

		StartCoroutine(GetAds());
	}
	
	private IEnumerator GetAds()
    {
		string url = "https://www.games-host.example/xml/melterio_adsdata.xml?d=";

		var xmlData = new WWW(url+DateTime.Now.Ticks);
		yield return xmlData;

		XDocument doc = null;
    
		if (!string.IsNullOrEmpty(xmlData.error)) 
		{
			Debug.Log ("There was an error (XmlValues): " + xmlData.error);
			yield break;
		}
		else 
		{
			try
			{
				Debug.Log("Xmldata:" +xmlData + " Xmlstr: " +xmlData.text);
				doc = XDocument.Parse(xmlData.text);
				
				foreach (var gameNode in doc.Root.Elements("game"))
				{
					if(gameNode.Attribute("name").Value == AdManagerMelterio.Instance.gameCode)
					{
						foreach (var adNode in gameNode.Elements("ad"))
						{
							if(adNode.Attribute("linkAndroid").Value == String.Empty)
								continue;
							
							MelterioAd ad = new MelterioAd();
							ad.Init(adNode);
							
							if(!ad.WasClicked())
							{
								ads.Add(ad);
							}
						}
					}
				}
				
				adIndex = PlayerPrefs.GetInt("melterioAdIndex", 0);
				
				if(ads != null && ads.Count > 0)
				{ 
					if(adIndex >= ads.Count)
						adIndex = 0;
					
					StartCoroutine(PreloadAd());
				}
			}
			catch (Exception e) 
			{
				// handle no parsing
				Debug.Log("Error parsing downloaded xml in MelterioAds error = " + e.ToString());
			}
		}
    }

    private IEnumerator PreloadAd()
    {
		hasCachedAd = false;
		if(ads.Count == 0)
			yield break;
		activeAd = ads[adIndex];
		
		if(activeAd.WasClicked())
		{
			yield break;
		}

		Debug.Log ("MelterioAds Preloading ad " + activeAd.id);
        Texture2D adTexture = new Texture2D(activeAd.width, activeAd.height,TextureFormat.DXT5, false);
        var WWWUrl = new WWW("https://www.games-host.example/images/"+WWW.EscapeURL(activeAd.image) + "?d=" + DateTime.Now.Ticks);
        yield return WWWUrl;
        if (WWWUrl.error == null)
        {
			if(ad.renderer.material.mainTexture != null)
				Destroy(ad.renderer.material.mainTexture);
			WWWUrl.LoadImageIntoTexture(adTexture);
			ad.renderer.material.mainTexture = adTexture;
			WWWUrl.Dispose();
			WWWUrl = null;
			Debug.Log ("MelterioAds was cached!");
			hasCachedAd = true;
        } else {
            Debug.Log("error loading melterio ad image: " + WWWUrl.error);
            Destroy(adTexture);
            WWWUrl.Dispose();
        }
        yield return null;
       
    }

	// Update is called once per frame
	void Update () {
	
	}
	
	public IEnumerator ShowRoutine()
    {
		Vector3 pos = panel.transform.localPosition;
		pos.x = -2000;
		panel.transform.localPosition = pos;
		yield return null;

		bg.SetActive(false);
		
		root.SetActive(true);
		
		StartCoroutine(MiscUtil.DoFadeIn(bg.GetComponent<UIWidget>(), 0.0f, 0.75f, 1.0f));
		bg.SetActive(true);
		
		iTween.MoveTo(panel, iTween.Hash("x", 0, "time", 1, "isLocal", true));

		// increment adIndex
		adIndex++;
		if(adIndex >= ads.Count)
			adIndex = 0;

		PlayerPrefs.SetInt("melterioAdIndex", adIndex);
		hasCachedAd = false;
		
		yield return null;
	}
	
	public void Hide()
	{
		root.SetActive(false);
		bg.SetActive(false);
		
		if(!ads[adIndex].WasClicked())
		{
			//preload next ad
			if(activeAd != ads[adIndex])
				StartCoroutine(PreloadAd());
			else
				hasCachedAd = true;
		}
	}
	
	private void FinalizeHide()
	{
	}

	private void GetFromStore()
	{	
		string url = "";

		if(activeAd.linkAndroid != string.Empty)
        {
            url = "market://details?id=" + WWW.EscapeURL(activeAd.linkAndroid); 
        }

		if(!String.IsNullOrEmpty(url))
			Application.OpenURL(url);

		// mark that the ad was clicked
		PlayerPrefs.SetInt("melterioAdClicked"+activeAd.id, 1);
		AdClicked();

		// hide the ad
		Hide();
	}

	public override void ShowAd()
	{
		base.ShowAd();

		StartCoroutine(ShowRoutine());
	}
	
	public override void CacheAd()
	{
		base.CacheAd();
		StartCoroutine(PreloadAd());
	}

	public override bool HasCachedAd()
	{
		return hasCachedAd;
	}
}
