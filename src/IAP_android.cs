using UnityEngine;



public class IAP_android : MonoBehaviour {
	void Awake()
	{
		// Billing setup starts on Awake and creates AndroidManager if it is absent.
		AndroidManager.Instance.initIAP_Unity();
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void buyItem(string item)
	{
		// Sends a fixed payload, not the user's at_uid.
		AndroidManager.Instance.AndroidBuyItem(item, "payload1234");
	}

	public void Test()
	{
		AndroidManager.Instance.MsgTest();
	}

}
