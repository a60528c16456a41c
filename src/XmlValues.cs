/*
 * Holds the game's tunable values as inspector fields and hands them out through one shared
 * component. Each tool's settings are kept as a single text string and turned into a dictionary
 * from tool to ToolValues objects. That dictionary is built lazily on the first read of
 * ToolValuesMap, or eagerly by the InitializeValues coroutine, which also flags the values as
 * ready and increments InitProgress.step. The static instance is set by Awake, by InitializeValues
 * or by the setter; the getter creates a GameObject carrying this component when none is set.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class XmlValues : MonoBehaviour {
	public bool FetchValues;

    /// <summary>
    /// Null until ToolValuesMap is first read or InitializeValues runs. Each entry is built from
    /// its string field at that moment, so assigning a new string to a field afterwards does not
    /// reach the map until it is rebuilt.
    /// </summary>
    private Dictionary<ToolName, ToolValues> map;

	/// <summary>
	/// Set true only at the end of InitializeValues; reading ToolValuesMap fills the map without
	/// touching this flag, so it tells whether the coroutine ran, not whether the map exists.
	/// </summary>
	public bool valuesInitialized;
	public bool ClearData;


    public float forceFactor = 0.55f;
	// Initial values
	/// <summary>
	/// 1.
	/// </summary>
	public int initialBills = 20;
	/// <summary>
	/// 2.
	/// </summary>
	public int initialCoins = 20000;
	/// <summary>
	/// 3.
	/// </summary>
	public int hintPrice = 3;
	/// <summary>
	/// 4.
	/// </summary>
	public float billsPerMinute = 0.5f;
	/// <summary>
	/// 5.
	/// </summary>
	public float coinsPerBill = 2000f;
	/// <summary>
	/// 6.
	/// </summary>
	public float tapjoyPtsPerBill = 1f;
	
	/// <summary>
	/// 7.
	/// </summary>
	public float FreeBillsIntervalInHours = 0.1f;
    /// <summary>
	/// 8.
	/// </summary>
	public int adIntervalOnPurchaseBills = 10;
	/// <summary>
	/// 10.
	/// </summary>
	public float AdIntervalDecreasePerStartup = 2f;
	/// <summary>
	/// 9.
	/// </summary>
	public float AdIntervalDecreasePerShow = 1f;
	/// <summary>
	/// 7.2
	/// </summary>
	public float MinAdInterval = 2f;

    /// <summary>
    /// 12.
    /// </summary>
    public int billsAmount_small = 40;
    /// <summary>
    /// 13.
    /// </summary>
    public int billsAmount_medium = 100;
    /// <summary>
    /// 14.
    /// </summary>
    public int billsAmount_large = 250;

    /// <summary>
    /// 15.
    /// </summary>
    public string toolValues_Ballbreaker = "20,25,30,35,40,45,50,60,70,80:2,4,6,8,10,12,14,16,20,40:1000,2000,4000,8000,12000,16000,20000,24000,28000:1,1,1,2,2,3,3,4,4,5:1000,1500,2000,2500,3000,3500,4000,4500,5000,5500";
    /// <summary>
    /// 16.
    /// </summary>
    public string toolValues_Tnt = "20,25,30,35,40,45,50,60,70,80:2,4,6,8,10,12,14,16,20,40:1000,2000,4000,8000,12000,16000,20000,24000,28000:1,1,1,2,2,3,3,4,4,5:1000,1500,2000,2500,3000,3500,4000,4500,5000,5500";
    /// <summary>
    /// 17.
    /// </summary>
    public string toolValues_TimedTnt = "20,25,30,35,40,45,50,60,70,80:2,4,6,8,10,12,14,16,20,40:1000,2000,4000,8000,12000,16000,20000,24000,28000:1,1,1,2,2,3,3,4,4,5:1000,1500,2000,2500,3000,3500,4000,4500,5000,5500";
    /// <summary>
    /// 18.
    /// </summary>
    public string toolValues_RemoteTnt = "20,25,30,35,40,45,50,60,70,80:2,4,6,8,10,12,14,16,20,40:1000,2000,4000,8000,12000,16000,20000,24000,28000:1,1,1,2,2,3,3,4,4,5:1000,1500,2000,2500,3000,3500,4000,4500,5000,5500";
    /// <summary>
    /// 19.
    /// </summary>
    public string toolValues_CutterTnt = "20,25,30,35,40,45,50,60,70,80:2,4,6,8,10,12,14,16,20,40:1000,2000,4000,8000,12000,16000,20000,24000,28000:1,1,1,2,2,3,3,4,4,5:1000,1500,2000,2500,3000,3500,4000,4500,5000,5500";
    /// <summary>
    /// 20.
    /// </summary>
    public string toolValues_TimedCutterTnt = "20,25,30,35,40,45,50,60,70,80:2,4,6,8,10,12,14,16,20,40:1000,2000,4000,8000,12000,16000,20000,24000,28000:1,1,1,2,2,3,3,4,4,5:1000,1500,2000,2500,3000,3500,4000,4500,5000,5500";
    /// <summary>
    /// 21.
    /// </summary>
    public string toolValues_RemoteCutterTnt = "20,25,30,35,40,45,50,60,70,80:2,4,6,8,10,12,14,16,20,40:1000,2000,4000,8000,12000,16000,20000,24000,28000:1,1,1,2,2,3,3,4,4,5:1000,1500,2000,2500,3000,3500,4000,4500,5000,5500";
    /// <summary>
    /// 22.
    /// </summary>
    public string toolValues_CutterTool = "20,25,30,35,40,45,50,60,70,80:2,4,6,8,10,12,14,16,20,40:1000,2000,4000,8000,12000,16000,20000,24000,28000:1,1,1,2,2,3,3,4,4,5:1000,1500,2000,2500,3000,3500,4000,4500,5000,5500";
    /// <summary>
    /// 23.
    /// </summary>
    public string toolValues_CannonTnt = "20,25,30,35,40,45,50,60,70,80:2,4,6,8,10,12,14,16,20,40:1000,2000,4000,8000,12000,16000,20000,24000,28000:1,1,1,2,2,3,3,4,4,5:1000,1500,2000,2500,3000,3500,4000,4500,5000,5500";
    /// <summary>
    /// 24.
    /// </summary>
    public string toolValues_CannonTntTriggered = "20,25,30,35,40,45,50,60,70,80:2,4,6,8,10,12,14,16,20,40:1000,2000,4000,8000,12000,16000,20000,24000,28000:1,1,1,2,2,3,3,4,4,5:1000,1500,2000,2500,3000,3500,4000,4500,5000,5500";
    /// <summary>
    /// 25.
    /// </summary>
    public string toolValues_CannonCluster = "20,25,30,35,40,45,50,60,70,80:2,4,6,8,10,12,14,16,20,40:1000,2000,4000,8000,12000,16000,20000,24000,28000:1,1,1,2,2,3,3,4,4,5:1000,1500,2000,2500,3000,3500,4000,4500,5000,5500";
    /// <summary>
    /// 26.
    /// </summary>
    public string toolValues_CannonClusterTriggered = "20,25,30,35,40,45,50,60,70,80:2,4,6,8,10,12,14,16,20,40:1000,2000,4000,8000,12000,16000,20000,24000,28000:1,1,1,2,2,3,3,4,4,5:1000,1500,2000,2500,3000,3500,4000,4500,5000,5500";
    /// <summary>
    /// 27.
    /// </summary>
    public string toolValues_CannonCutter = "20,25,30,35,40,45,50,60,70,80:2,4,6,8,10,12,14,16,20,40:1000,2000,4000,8000,12000,16000,20000,24000,28000:1,1,1,2,2,3,3,4,4,5:1000,1500,2000,2500,3000,3500,4000,4500,5000,5500";
    /// <summary>
    /// 28.
    /// </summary>
    public string toolValues_CannonCutterTriggered = "20,25,30,35,40,45,50,60,70,80:2,4,6,8,10,12,14,16,20,40:1000,2000,4000,8000,12000,16000,20000,24000,28000:1,1,1,2,2,3,3,4,4,5:1000,1500,2000,2500,3000,3500,4000,4500,5000,5500";
    /// <summary>
    /// 29.
    /// </summary>
    public string toolValues_Nuke = "1,2,3,4,5,6,7,8,9,10:2,4,6,8,10,12,14,16,20,40:1000,2000,4000,8000,12000,16000,20000,24000,28000:1,2,4,6,8,10,12,14,16,18:1000,1500,2000,2500,3000,3500,4000,4500,5000,5500";
    /// <summary>
    /// 30.
    /// </summary>
    public string toolValues_LaserCutter = "20,25,30,35,40,45,50,60,70,80:2,4,6,8,10,12,14,16,20,40:1000,2000,4000,8000,12000,16000,20000,24000,28000:1,1,1,2,2,3,3,4,4,5:1000,1500,2000,2500,3000,3500,4000,4500,5000,5500";
    /// <summary>
    /// 31.
    /// </summary>
    public string toolValues_Anvil = "20,25,30,35,40,45,50,60,70,80:2,4,6,8,10,12,14,16,20,40:1000,2000,4000,8000,12000,16000,20000,24000,28000:1,1,1,2,2,3,3,4,4,5:1000,1500,2000,2500,3000,3500,4000,4500,5000,5500";

    public int clearVersion = 2;
    private string connectURL = "http://values-server.example/jod/duke_values.xml";
    public string xmlStr = string.Empty;
    public string filename = string.Empty;
    public int startCapacity = 20;
    public int capacityAdd = 5;

    /// <summary>
    /// Shared by every XmlValues component, so whichever of Awake, InitializeValues or the setter
    /// assigned it last decides what Instance returns.
    /// </summary>
    private static XmlValues _instance = null;

    #region Properties

    /// <summary>
    /// Builds the map on first read and returns the same dictionary afterwards, until
    /// InitializeValues replaces it. Callers get the live dictionary, so changes they make are seen
    /// by every other reader.
    /// </summary>
    public Dictionary<ToolName, ToolValues> ToolValuesMap {
        get {
            if (map == null) {
                InitializeToolValuesMap ();
            }

            return map;
        }
    }

    #endregion

    /// <summary>
    /// Always creates a new dictionary with one entry per tool, each parsed by the ToolValues
    /// constructor from that tool's string field. The earlier dictionary is dropped rather than
    /// updated, so references still held to it keep the old entries.
    /// </summary>
    private void InitializeToolValuesMap() {
        map = new Dictionary<ToolName, ToolValues>();
        map[ToolName.Ballbreaker] = new ToolValues(this.toolValues_Ballbreaker);
        map[ToolName.Tnt] = new ToolValues(this.toolValues_Tnt);
        map[ToolName.TimedTnt] = new ToolValues(this.toolValues_TimedTnt);
        map[ToolName.RemoteTnt] = new ToolValues(this.toolValues_RemoteTnt);
        map[ToolName.CutterTnt] = new ToolValues(this.toolValues_CutterTnt);
        map[ToolName.TimedCutterTnt] = new ToolValues(this.toolValues_TimedCutterTnt);
        map[ToolName.RemoteCutterTnt] = new ToolValues(this.toolValues_RemoteCutterTnt);
        map[ToolName.CutterTool] = new ToolValues(this.toolValues_CutterTool);
        map[ToolName.CannonTnt] = new ToolValues(this.toolValues_CannonTnt);
        map[ToolName.CannonTntTriggered] = new ToolValues(this.toolValues_CannonTntTriggered);
        map[ToolName.CannonCluster] = new ToolValues(this.toolValues_CannonCluster);
        map[ToolName.CannonClusterTriggered] = new ToolValues(this.toolValues_CannonClusterTriggered);
        map[ToolName.CannonCutter] = new ToolValues(this.toolValues_CannonCutter);
        map[ToolName.CannonCutterTriggered] = new ToolValues(this.toolValues_CannonCutterTriggered);
        map[ToolName.Nuke] = new ToolValues(this.toolValues_Nuke);
        map[ToolName.LaserCutter] = new ToolValues(this.toolValues_LaserCutter);
        map[ToolName.Anvil] = new ToolValues(this.toolValues_Anvil);
    }

	void InitValues()
	{

	}

	/// <summary>
	/// Does nothing until enumerated, for example by StartCoroutine. It claims the singleton and
	/// rebuilds the tool map before setting valuesInitialized and incrementing InitProgress.step,
	/// then yields once, so code waiting on either of those finds the map ready.
	/// </summary>
	public IEnumerator InitializeValues()
	{
		Debug.Log("InitializeValues");
		
        _instance = this;
		bool clean = false;
		bool setPref = false;

		// Built from clearVersion: with the default 2 the key is "dataCleared_2".
		string prefStr = "dataCleared_" + clearVersion;
		if(ClearData)
		{
			clean = true;
		}

		// Entered only when ClearData is set and the game runs inside the editor; it logs, and
		// writes the preference key only when setPref is true.
		if(clean && Application.isEditor)
		{

			Debug.Log("Clearataan data");
			if(setPref)
				PreviewLabs.PlayerPrefs.SetInt(prefStr, 1);
		}

        InitializeToolValuesMap();

		valuesInitialized = true;
        InitProgress.step++;
        yield return null;
	}
	
	/// <summary>
	/// Splits on commas only and parses each piece with float.Parse: "1,2.5,40" gives {1, 2.5, 40}.
	/// An empty string yields one empty piece and throws FormatException, and a whole tool string
	/// fails because its colon-separated groups are not split here.
	/// </summary>
	public static float[] ArrayFromString(string s)
	{
		string[] strArr = s.Split(new char[1]{','});
		
		float[] floatArr = new float[strArr.Length];
		
		for(int i = 0; i < strArr.Length; i++)
			floatArr[i] = float.Parse(strArr[i]);
		
		return floatArr;
	}

	#region Singleton
	/// <summary>
	/// When nothing is set, a new GameObject gets this component; its Awake runs during
	/// AddComponent and already sets _instance. The created component has no map until
	/// ToolValuesMap is read, and valuesInitialized stays false because InitializeValues is not
	/// started.
	/// </summary>
	public static XmlValues Instance
	{
		get
		{
			if(_instance == null)
			{
				GameObject go = new GameObject("XmlValues Created in script");
				_instance = (XmlValues)go.AddComponent(typeof(XmlValues));
				_instance.InitValues();
			}
			
			return _instance;
		}
		
		set
		{
			_instance = value;
		}
	}
	#endregion
	
	/// <summary>
	/// Each awakening component takes over the shared instance, so with several in a scene the last
	/// one awoken wins; DontDestroyOnLoad keeps it through scene loads.
	/// </summary>
	void Awake()
	{
		_instance = this;
		DontDestroyOnLoad(this);
	}
	
	void Start()
	{
		InitValues();
	}
}
