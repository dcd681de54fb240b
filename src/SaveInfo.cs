/*
 * Player settings that DataManager stores as JSON under SaveData; Load resets them when iVer
 * differs from 3.
 */
using UnityEngine;
using System.Xml.Serialization;

public class SaveInfo {
	public string SERVER_MODE;
	public int	iVer;
	public string strClientConfig;
	public bool bServerDBCreate;
	
	public bool bBGM;
	public bool bSE;
	public bool bNotification;
	public bool bVib;
	
	public string strFacebookID;
	public string strFacebookName;
	
}
