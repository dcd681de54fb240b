using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Popup option.
/// </summary>
public class Popup_Option : MonoBehaviour
{
    /// <summary>
    /// Setting Tap button
    /// </summary>
	public GameObject goBtnSetting;

    /// <summary>
    /// About Tap button
    /// </summary>
	public GameObject goBtnAbout;
    
    /// <summary>
    /// Contents Setting
    /// </summary>
	public GameObject goSetting;
	
	/// <summary>
    /// Contents About 
    /// </summary>
	public GameObject goAbout;
	
	/// <summary>
	/// Notification Check Mark
	/// </summary>
	public GameObject goNotiCheckMark;
	
	/// <summary>
	/// BGM Check Mark
	/// </summary>
	public GameObject goBgmCheckMark;
	
	/// <summary>
	/// SES Check Mark
	/// </summary>
	public GameObject goSndCheckMark;
	
	/// <summary>
	/// Set Text Login/Logout Facebook
	/// </summary>
	public Text textFacebook;
	
    /// <summary>
    /// Version Information
    /// </summary>
	public Text textVer;
	
	/// <summary>
	/// User Id
	/// </summary>
	public Text textUserID;
	
	/// <summary>
	/// Check Facebook Login
	/// </summary>
	bool bFBLogin;

    /// <summary>
    /// Update is called once per frame.
    /// </summary>
	void Update()
	{
		if( bFBLogin != FB.IsLoggedIn )
		{
			bFBLogin = FB.IsLoggedIn;
			UpdateTextFacebook();
		}
	}
	
	/// <summary>
	/// Shows the option init.
	/// </summary>
	public void ShowOptionInit()
	{
		// Always opens on the Settings tab.
		cbButtonSettings();

		if( DataManager.Instance.saveInfo.bNotification )
			goNotiCheckMark.GetComponent<Animation>().Play("UI_BT_OnOff_On");
		else
			goNotiCheckMark.GetComponent<Animation>().Play("UI_BT_OnOff_Off");
			
		if( DataManager.Instance.saveInfo.bBGM )
			goBgmCheckMark.GetComponent<Animation>().Play("UI_BT_OnOff_On");
		else
			goBgmCheckMark.GetComponent<Animation>().Play("UI_BT_OnOff_Off");
		
		if( DataManager.Instance.saveInfo.bSE )
			goSndCheckMark.GetComponent<Animation>().Play("UI_BT_OnOff_On");
		else
			goSndCheckMark.GetComponent<Animation>().Play("UI_BT_OnOff_Off");
		
		textVer.text = "VER. " + DataManager.strGameVer;

		// The DV/FB text overwrites the at_uid value just set, so the login id is never what stays
		// shown.
		if(textUserID != null)
		{
			textUserID.text = NetworkManager.instance.loginRES.tbl_user.at_uid;
			if( DataManager.Instance.saveInfo.strFacebookID.Length > 0 )
			{
				textUserID.text = "UID(FB:" + DataManager.Instance.saveInfo.strFacebookID + ")";
				UnityEngine.Debug.Log("ShowOptionInit 22");
			}
			else
			{
				textUserID.text = "UID(DV:" + SystemInfo.deviceUniqueIdentifier + ")";
				UnityEngine.Debug.Log("ShowOptionInit 23");
			}
		}
		
		UpdateTextFacebook();
	}
	
	/// <summary>
	/// Updates the text facebook.
	/// </summary>
	public void UpdateTextFacebook()
	{
		if( FB.IsLoggedIn )
			textFacebook.text = "Logout";
		else
			textFacebook.text = "Login";
	}

    /// <summary>
    /// Callback button option exit
    /// </summary>
	public void cbButtonExit()
	{
		DataManager.Instance.Save();
		
		gameObject.GetComponent<Animator>().Play("Popup_Close");
		
		// Settings are saved first; deactivation waits 0.5 s for the close animation.
		Invoke("CloseExit" , 0.5f );
	}
	
	/// <summary>
	/// Close option exit
	/// </summary>
	void CloseExit()
	{
		gameObject.SetActive( false );
	}
	
	/// <summary>
	/// Toogle button style
	/// </summary>
	/// <param name="_isOn">If set to <c>true</c> _is on.</param>
	/// <param name="_go">_go.</param>
	public void cdButtonTopBtOnOff(bool _isOn, GameObject _go)
	{
		if(_isOn) {
			_go.GetComponent<Animation>().Play("UI_TapButton_On");
		}
		else {
			// The off animation plays only when the tab's Text_On child is active, so an
			// already-off tab is not animated again.
			if(_go.transform.FindChild("Text").gameObject.transform.FindChild("Text_On").gameObject.activeInHierarchy) {
				_go.GetComponent<Animation>().Play("UI_TapButton_Off");
			}
		}
	}

	/// <summary>
	/// Callback button settings.
	/// </summary>
	public void cbButtonSettings()
	{
		if(goSetting != null) {
			goSetting.SetActive(true);
		}
		if(goAbout != null) {
			goAbout.SetActive(false);
		}
		
		cdButtonTopBtOnOff(true, goBtnSetting);
		cdButtonTopBtOnOff(false, goBtnAbout);
	}

	/// <summary>
	/// Callback button terms.
	/// </summary>
	public void cdButtonTerms()
	{
		Application.OpenURL( "http://terms.example/base/terms/terms.php" );
	}
	
	/// <summary>
	/// Callback button policy.
	/// </summary>
	public void cbButtonPolicy()
	{
		Application.OpenURL( "http://terms.example/base/terms/policy.php" );
	}

	/// <summary>
	/// Callback button about.
	/// </summary>
	public void cdButtonAbout()
	{
		if(goSetting != null) {
			goSetting.SetActive(false);
		}
		if(goAbout != null) {
			goAbout.SetActive(true);
		}
		
		cdButtonTopBtOnOff(false, goBtnSetting);
		cdButtonTopBtOnOff(true, goBtnAbout);
	}

	/// <summary>
	/// Callback button facebook.
	/// </summary>
	public void cdButtonFacebook()
	{
		if( FB.IsLoggedIn )
		{
			FB.Logout();

			DataManager.Instance.saveInfo.strFacebookID = string.Empty;
			DataManager.Instance.saveInfo.strFacebookName = string.Empty;
			DataManager.Instance.Save();

			NetworkManager.instance.NetReLogin();
		}
		else
		{
			NetworkManager.instance.NetFBLogin();
		}
	}

	/// <summary>
	/// Callback setting button noti.
	/// </summary>
	public void cdButtonChangeNoti()
	{
		// Acts on the value before the toggle below: turning off unregisters and turning on
		// registers.
		if(DataManager.Instance.saveInfo.bNotification) {
            Pushwoosh.Instance.UnregisterForPushNotifications();
		}
		else {
            Pushwoosh.Instance.RegisterForPushNotifications();
		}

		if( DataManager.Instance.saveInfo.bNotification )
		{
			DataManager.Instance.saveInfo.bNotification = false;
			GameManager.instance.SetNotification();

			goNotiCheckMark.GetComponent<Animation>().Play("UI_BT_OnOff_Off");
		}
		else
		{
			DataManager.Instance.saveInfo.bNotification = true;
			GameManager.instance.SetNotification();

			goNotiCheckMark.GetComponent<Animation>().Play("UI_BT_OnOff_On");
		}
	}

	/// <summary>
	/// Callback setting button bgm.
	/// </summary>
	public void cdButtonChangeBGM()
	{
		if( DataManager.Instance.saveInfo.bBGM )
		{
			DataManager.Instance.saveInfo.bBGM = false;
			SoundManager.Instance.SoundPauseBGM();

			goBgmCheckMark.GetComponent<Animation>().Play("UI_BT_OnOff_Off");
		}
		else
		{
			DataManager.Instance.saveInfo.bBGM = true;
			// Re-enabling restarts track b_bgm01 on source 0 rather than resuming a paused clip.
			SoundManager.Instance.SoundPlayBGM( "b_bgm01" , 0 );

			goBgmCheckMark.GetComponent<Animation>().Play("UI_BT_OnOff_On");
		}

		DataManager.Instance.Save();
	}

	/// <summary>
	/// Callback setting button sound.
	/// </summary>
	public void cdButtonChangeSound()
	{
		if( DataManager.Instance.saveInfo.bSE )
		{
			DataManager.Instance.saveInfo.bSE = false;
			SoundManager.Instance.SoundStop( SOUND.SE );

			goSndCheckMark.GetComponent<Animation>().Play("UI_BT_OnOff_Off");
		}
		else
		{
			DataManager.Instance.saveInfo.bSE = true;
			// The test sound also confirms sound effects are on again, since SoundPlaySE checks
			// bSE, set just above.
			SoundManager.Instance.SoundPlaySE( "c_btn_normal" );

			goSndCheckMark.GetComponent<Animation>().Play("UI_BT_OnOff_On");
		}
		
		DataManager.Instance.Save();
	}

	/// <summary>
	/// Callback button like us.
	/// </summary>
	public void cbButtonLikeUS()
	{
		// Uses the Android redirection link on every platform; clientConfig must already be
		// loaded.
		Application.OpenURL( NetworkManager.instance.clientConfig.server_info.redirection_android );
	}
}
