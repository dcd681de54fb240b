/*
 * Bridges Unity to the Android activity: a lazily created singleton fetches the current activity
 * in Awake, then forwards purchase setup, buy requests, message boxes and quit to Java methods by
 * name. A buy stores one pending callback, which the string handlers fire once, with the item or
 * an empty string, and then clear.
 */
using UnityEngine;
using System;

public class AndroidManager : MonoBehaviour {
	
	private event Action<string> cbCashShopBuyDone;

	private static AndroidManager _instance;
	
	//static wrapper property
	public static AndroidManager Instance
	{
		get
		{
			// The first access searches the scene and, if none is found, creates a new GameObject
			// carrying this component.
			if (_instance == null)
			{
				_instance = FindObjectOfType(typeof (AndroidManager)) as AndroidManager;
				if (_instance == null) {
					_instance = new GameObject ("AndroidManager").AddComponent<AndroidManager>();
				}
			}
			return _instance;
		}
	}

	public AndroidJavaObject activity;

	void Awake()
	{
		Debug.Log("######AndroidJavaObject called");
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		if (jc == null)	{
			Debug.LogError("######AndroidJavaObject jc is null");
		}
		else {
			Debug.Log("######AndroidJavaObject jc OK");
		}
		// UnityPlayer exposes the running activity as currentActivity, and every Java call below
		// goes through this object.
		activity = jc.GetStatic<AndroidJavaObject>("currentActivity");
		if (activity == null) {
			Debug.LogError("######AndroidJavaObject activity is null");
		}
		else {
			Debug.Log("######AndroidJavaObject activity OK");
		}
	}
	
	public void initIAP_Unity()
	{
		//일반적이 라이센스키는 여기서 넘겨준다.
		string t = "YOUR_GOOGLE_PLAY_LICENSE_KEY";
		activity.Call("initIAP",t);
		Debug.Log("called initIAP_Unity");
	}

	private void onIabPurchaseFinished(string item) {
		Debug.Log( "^^^^^^^^^^^^^^^onIabPurchaseFinished  :"+item );
		// A null or empty item means no purchase, so the pending callback gets an empty string.
		if (item == null || item.Length == 0)
		{
			// Cleared after one call so a later message cannot fire the same purchase callback
			// again.
			if (cbCashShopBuyDone != null) {
				cbCashShopBuyDone(string.Empty); 
				cbCashShopBuyDone = null;
			}
			
			return;
		}
		
		Debug.Log( "^^^^^^^^^^^^^^^onIabPurchaseFinished in unity item =: "+item );
		if (cbCashShopBuyDone != null) {
			cbCashShopBuyDone(item); 
			cbCashShopBuyDone = null;
		}
	}

	private void onConsumeFinished(string result) {
		Debug.Log( "^^^^^^^^^^^^^^^onConsumeFinished in unity result =: "+result );
		
	}



	private void ApplicationQuit(string message) {
		Application.Quit();
	}

	private void Log(string message) {
		Debug.Log("^^^^^^^^^^^^^^^jAndroid to unity LOG : " + message);


		// Error or cancel text in a log message also ends the pending purchase with an empty
		// string.
		if (message.Contains("**** Error") || message.Contains("User canceled")) {
			if (cbCashShopBuyDone != null) {
				cbCashShopBuyDone(string.Empty); 
				cbCashShopBuyDone = null;
			}
		}
	}

	public void AndroidBuyItemCB(string strProductId, Action<string> callback)  {
		
		// Product ids are lowercased first, so Gold_100 becomes gold_100.
		strProductId = strProductId.ToLower();
		Debug.Log("AndroidBuyItemCB :" + strProductId);
		// Assignment replaces any callback still pending from an earlier buy.
		cbCashShopBuyDone = callback;

		AndroidBuyItem(strProductId, NetworkManager.instance.loginRES.tbl_user.at_uid);

	
	}

	public void AndroidBuyItem(string ItemID, string payLoad) {
		Debug.Log("AndroidBuyItem called : "+ItemID);

		// With no activity nothing is sent, and the stored callback stays pending.
		if (activity != null) {
			activity.Call("buyItem",ItemID, payLoad);

		}
		else {
			Debug.LogError("######activity is null");
		}

	}

	public void AndroidSendSMS(string strMessage)
	{
	}

	public void 토스트메세지(string 메세지, int 표시시간) {
		if (activity == null) return;
		Debug.Log("###### 토스트메세지 " + 메세지);
		activity.Call("messageBox",메세지,표시시간);
	}

	public void MsgTest()
	{
		if (activity == null) return;
		Debug.LogError("######MsgTest Called");
		activity.Call("messageBox", "msg test 1234", 5);
	}

	public void Exit()
	{
		activity.Call("quitApplication");
	}
}
