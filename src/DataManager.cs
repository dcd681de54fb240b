using UnityEngine;
using JsonFx.Json;
using ExitGames.Client.Photon;
using UnityEngine.UI;
#if UNITY_IPHONE
#endif 

public class DataManager : MonoBehaviour {
	public const string strGameVer = "1.0.17";

	private static DataManager _instance;
	//static wrapper property
	public static DataManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType(typeof (DataManager)) as DataManager;
				if (_instance == null) {
					_instance = new GameObject ("DataManager").AddComponent<DataManager>();
				}
			}
			return _instance;
		}
	}

	public SaveInfo saveInfo = new SaveInfo();
	
	int iSaveVer = 3;
	public LANGUAGE currentLanguage;

	void Start()
	{
		Load();
		GameManager.instance.SetNotification();
		Application.targetFrameRate = 60;
		
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}
	public void Save()
	{
		string json = JsonWriter.Serialize(saveInfo);
		
		PlayerPrefs.SetString("SaveData",json);

		Debug.Log("@@@@@@@@@@@@@@@@@@@@@@@@@@@@@  SaveData : " + json);
	}
	
	public void Load()
	{	
		if (PlayerPrefs.HasKey("SaveData")) {
			string json = PlayerPrefs.GetString("SaveData");

			saveInfo = JsonReader.Deserialize<SaveInfo>(json);
			
			Debug.Log("@@@@@@@@@@@@@@@@@@@@@@@@@@@@@  LoadData : " + saveInfo);
			
			if (saveInfo == null || saveInfo.iVer != iSaveVer)
			{
				Init();
				Save();
			}
			
		} else {
			Init();
			Save();
		}

	}
	
	public void Init()
	{
		if (saveInfo == null) {
			saveInfo = new SaveInfo();
		}

		saveInfo.iVer = iSaveVer;
		saveInfo.strClientConfig = string.Empty;
		
		saveInfo.bBGM = true;
		saveInfo.bSE = true;
		saveInfo.bNotification = true;
		saveInfo.bVib = true;
		
		saveInfo.strFacebookID = string.Empty;
		saveInfo.strFacebookName = string.Empty;
	}
}

public enum LANGUAGE
{
}
