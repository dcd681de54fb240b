/*
 * Bridges to native iOS functions for SMS, in-app purchase and restoring transactions, linked into
 * the app through __Internal. A purchase stores one callback, and the result string reaches that
 * callback through ResultBuyItem.
 */
using UnityEngine;
using System.Runtime.InteropServices;

public class iOSManager : MonoBehaviour
{
	#region Singleton pattern
	private static iOSManager _instance;
	
	/// <summary>
	/// Lazily finds an existing component, or creates a GameObject that holds one.
	/// </summary>
	public static iOSManager instance
	{
		get{
			if(_instance == null){
				_instance = FindObjectOfType(typeof(iOSManager)) as iOSManager;
				
				if(_instance == null){
					GameObject go = new GameObject("iOSManager");
					_instance = go.AddComponent<iOSManager>();
				}
			}
			
			return _instance;
		}
	}
	#endregion Singleton pattern

	/// <summary>
	/// Holds only the last callback, because each BuyItem replaces it.
	/// </summary>
	private event System.Action<string> cbCashShopBuyDone;

	[DllImport("__Internal")]
	private static extern void iOS_SendSMS(string strMessage);
	
	[DllImport("__Internal")]
	private static extern void iOS_BuyItem(string strProductId);
	
	[DllImport("__Internal")]
	private static extern void iOS_RestoreCompletedTransactions();
	
	// Use this for initialization
	void Start ()
	{
	}	
	
	public void SendSMS(string strMessage)
	{
		iOS_SendSMS(strMessage);
	}
	
	public void BuyItem(string strProductId, System.Action<string> callback)
	{
		this.cbCashShopBuyDone = callback;

		iOS_BuyItem(strProductId);
	}

	/// <summary>
	/// Needs a prior BuyItem to have stored a callback; a null delegate would throw here.
	/// </summary>
	public void ResultBuyItem(string info) 
	{
		cbCashShopBuyDone(info);
	}
	
	public void RestoreCompletedTransactions()
	{
		iOS_RestoreCompletedTransactions();
	}
}
