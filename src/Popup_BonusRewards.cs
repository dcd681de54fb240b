using UnityEngine;
using System.Diagnostics;
using UnityEngine.UI;

/// <summary>
/// Bonus rewards info.
/// </summary>
public class BonusRewardsInfo
{
    /// <summary>
    /// Constindue daily Count
    /// </summary>
	public int 		iContinueDailyCnt;
	
	/// <summary>
	/// Daily Bonus
	/// </summary>
	public int 		iDailyBonus;

	/// <summary>
	/// iDaily Bonus Time Secondary
	/// </summary>
	public int 		iDailyBonusTimeSec;

	/// <summary>
	/// Hourly Bonus
	/// </summary>
	public int 		iHourlyBonus;

	/// <summary>
	/// iHourly Bonus Time Secondary
	/// </summary>
	public int 		iHourlyBonusTimeSec;

	/// <summary>
	/// Freind Bonus
	/// </summary>
	public int 		iFriendsBonus;

	/// <summary>
	/// Total
	/// </summary>
	public int 		iTotal;
}

/// <summary>
/// Popup bonus rewards.
/// </summary>
public class Popup_BonusRewards : MonoBehaviour
{
    /// <summary>
    /// Object Instance
    /// </summary>
	public static Popup_BonusRewards instance;
	
	/// <summary>
	/// Bonus Reward Info
	/// </summary>
	public BonusRewardsInfo cBonusRewards;
	
	/// <summary>
	/// Daily Bonus Popup
	/// </summary>
	public GameObject goBonusPopup;

	/// <summary>
	/// Daily Bonus Collect Button
	/// </summary>
	public GameObject goCollectBtn;

	/// <summary>
	/// Daily Bonus Text
	/// </summary>
	public Text txtDailyBonus;

	/// <summary>
	/// Hourbly Bonus Text
	/// </summary>
	public Text txtHourlyBonus;

	/// <summary>
	/// Total Bonus Text
	/// </summary>
	public Text txtTotal;

	/// <summary>
	/// Facebook Bonus Title Text
	/// </summary>
	public Text textFacebookTitle;

	/// <summary>
	/// Facebook Bonus Text
	/// </summary>
	public Text textFacebook;

	/// <summary>
	/// Facebook Button text
	/// </summary>
	public Text textFacebookBtn;

	/// <summary>
	/// Bonus Popup shown
	/// </summary>
	bool bShow;

	/// <summary>
	/// Gap Time Secondary
	/// </summary>
	int iServerTimeGap;

	/// <summary>
	/// Before Daily Reword Time Secondary
	/// </summary>
	int iDailyBefore;

	/// <summary>
	/// Before Hourly Reward Time Secondary
	/// </summary>
	int iHourlyBefore;

	/// <summary>
	/// CollectButton Disable toogle
	/// </summary>
	bool bDisableCollectBtn;

	/// <summary>
	/// Check FB Login
	/// </summary>
	bool bFBLogin;
	
	/// <summary>
	/// Time Calculate for offline bonus
	/// </summary>
	private System.Diagnostics.Stopwatch LocalStopwatch { get; set; }

    /// <summary>
    /// Object was being awake.
    /// </summary>
	void Awake()
	{
		// The collect button starts enabled; Update disables it once iTotal is zero or below.
		instance = this;
		cBonusRewards = new BonusRewardsInfo();
		bShow = false;
		bDisableCollectBtn = false;
		goCollectBtn.GetComponent<Animator>().SetBool("Disabled" , false);
		goBonusPopup.SetActive( false );
		LocalStopwatch = new Stopwatch();
	}

    /// <summary>
    /// Update is called once per frame.
    /// </summary>
	void Update ()
	{
		#region For Offline Bouns Calculate
		// Countdowns use the stopwatch restarted at each server sync, so they run down from the
		// last received value without new server time.
		if( bShow )
		{
			// Daily
			if( cBonusRewards.iDailyBonus <= 0 )
			{
				int iRemain = cBonusRewards.iDailyBonusTimeSec - (int)GetStopWatchTime();
				// Clamped so the display stops at 00:00:00 instead of going negative.
				if( iRemain < 0 )
					iRemain = 0;
					
				// Text is rebuilt only when the whole-second value changes, not every frame.
				if( iDailyBefore != iRemain )
				{	
					txtDailyBonus.text = "Remain Time : " + RemainSecToString(iRemain);
					iDailyBefore = iRemain;
				}
			}
			
			// Hourly
			if( cBonusRewards.iHourlyBonus <= 0 )
			{
				int iRemain = cBonusRewards.iHourlyBonusTimeSec - (int)GetStopWatchTime();
				if( iRemain < 0 )
					iRemain = 0;
					
				if( iHourlyBefore != iRemain )
				{	
					txtHourlyBonus.text = "Remain Time : " + RemainSecToString(iRemain);
					iHourlyBefore = iRemain;
				}
			}
			
			// Collect Button Disable
			if( cBonusRewards.iTotal > 0 && bDisableCollectBtn )
			{
				goCollectBtn.GetComponent<Button>().interactable = true;
				goCollectBtn.GetComponent<Animator>().SetBool("Disabled" , false);
				bDisableCollectBtn = false;
				
				RefreshPopup();
			}
			else if( cBonusRewards.iTotal <= 0 && !bDisableCollectBtn )
			{
				goCollectBtn.GetComponent<Animator>().SetBool("Disabled" , true);
				goCollectBtn.GetComponent<Button>().interactable = false;
				bDisableCollectBtn = true;
				
				RefreshPopup();
			}
			
			// Polls the login state each frame, since nothing here is notified when it changes.
			if( bFBLogin != FB.IsLoggedIn )
			{
				bFBLogin = FB.IsLoggedIn;
				UpdateTextFacebook();
			}
		}
		#endregion
	}

    /// <summary>
    /// Callback button collect
    /// </summary>
	public void cbButtonCollectNow()
	{
		// Total of zero or less does nothing; otherwise the overlay blocks input until the server
		// answer, cleared in SetBonusRewardsInfo when the new total is zero.
		if( cBonusRewards.iTotal > 0 )
		{
			SoundManager.Instance.SoundPlaySE ("e_btn_collect");
			NetworkManager.instance.NetBouns();
			NetworkManager.instance.goBlack.SetActive( true );
			NetworkManager.instance.goBlackText.SetActive( true );
		}
	}

    /// <summary>
    /// Shows the bonus rewards popup.
    /// </summary>
	public void ShowBonusRewardsPopup()
	{
		bShow = true;
		bDisableCollectBtn = false;
		goCollectBtn.GetComponent<Animator>().SetBool("Disabled" , false);
		goCollectBtn.GetComponent<Button>().interactable = true;
		goBonusPopup.SetActive( true );
		
		RefreshPopup();
	}

    /// <summary>
    /// Closes the bonus rewards popup.
    /// </summary>
	public void CloseBonusRewardsPopup()
	{
		goBonusPopup.GetComponent<Animator>().Play("Popup_Close");
		// The 0.5 s delay lets the close animation play before the object is deactivated.
		Invoke("CloseBonusRewardsPopup_Real" , 0.5f );
	}

    /// <summary>
    /// Real Close BonusRewards Popup
    /// </summary>
	void CloseBonusRewardsPopup_Real()
	{
		bShow = false;
		GameManager.instance.cbButtonMenu();
		goBonusPopup.SetActive( false );
	}

    /// <summary>
    /// Refreshs the popup.
    /// </summary>
	public void RefreshPopup()
	{
		if( cBonusRewards.iDailyBonus > 0 )
		{
			txtDailyBonus.text = "Bonus " + cBonusRewards.iDailyBonus.ToString() + "\nx (" + cBonusRewards.iContinueDailyCnt.ToString() + "days continue)";
		}
		else
		{
			// Clamped as in Update, so an elapsed countdown shows 00:00:00.
			txtDailyBonus.text = "Remain Time : " + RemainSecToString( System.Math.Max( 0, cBonusRewards.iDailyBonusTimeSec - (int)GetStopWatchTime() ) );
		}
		
		if( cBonusRewards.iHourlyBonus > 0 )
		{
			txtHourlyBonus.fontSize = 50;
			txtHourlyBonus.text = "Bonus " + cBonusRewards.iHourlyBonus.ToString();
		}
		else
		{
			txtHourlyBonus.fontSize = 40;
			txtHourlyBonus.text = "Remain Time : " + RemainSecToString( System.Math.Max( 0, cBonusRewards.iHourlyBonusTimeSec - (int)GetStopWatchTime() ) );
		}
		
		txtTotal.text = GameManager.instance.SetComma(cBonusRewards.iTotal.ToString());
		
		UpdateTextFacebook();
	}

    /// <summary>
    /// Updates the text facebook.
    /// </summary>
	void UpdateTextFacebook()
	{
		if( FB.IsLoggedIn )
		{
			textFacebookTitle.text = "FRIEND BONUS";
			textFacebook.text = "100 x Friends CREDIT\ngives every times";
			textFacebookBtn.text = "Facebook Invite";
		}
		else
		{
			textFacebookTitle.text = "First Login Bonus";
			textFacebook.text = "20,000 Credit";
			textFacebookBtn.text = "Facebook Login";
		}
	}

    /// <summary>
    /// Sets the server time.
    /// </summary>
    /// <param name="_str">_str.</param>
	public void SetServerTime( string _str )
	{
		System.DateTime _dt = System.DateTime.Parse( _str );
		// Server hour less local hour; e.g. a server hour of 15 at a local hour of 13 gives a gap of 2.
		iServerTimeGap = _dt.Hour - System.DateTime.Now.Hour;
		
		// Seconds to the next daily reset (the server's midnight), taking the server's hour from
		// local time shifted by the gap and minutes and seconds unshifted.
		cBonusRewards.iDailyBonusTimeSec = 24 * 60 * 60 
			- (System.DateTime.Now.AddHours( iServerTimeGap ).Hour * 60 * 60 + System.DateTime.Now.Minute * 60 + System.DateTime.Now.Second );
		// Seconds to the next full hour; e.g. at mm:ss 20:30 this is 3600 - 1230 = 2370.
		cBonusRewards.iHourlyBonusTimeSec = 1 * 60 * 60 - (System.DateTime.Now.Minute * 60 + System.DateTime.Now.Second );
		
		SetLocalTime();
	}
	
	/// <summary>
	/// Sets the bonus rewards info.
	/// </summary>
	/// <param name="_tbluser">_tbluser.</param>
	public void SetBonusRewardsInfo( TBL_User _tbluser )
	{
		// int.Parse throws on empty or non-numeric server fields, leaving the rewards
		// half-updated.
		cBonusRewards.iContinueDailyCnt = int.Parse( _tbluser.continue_daily_count );
		cBonusRewards.iDailyBonus = int.Parse( _tbluser.daily_bonus );
		cBonusRewards.iHourlyBonus = int.Parse( _tbluser.hourly_bonus );
		cBonusRewards.iFriendsBonus = int.Parse( _tbluser.friends_bonus );
		
		// Recomputed from the current clock using the last iServerTimeGap, which stays 0 until
		// SetServerTime runs.
		cBonusRewards.iHourlyBonusTimeSec = 1 * 60 * 60 - (System.DateTime.Now.Minute * 60 + System.DateTime.Now.Second );
		cBonusRewards.iDailyBonusTimeSec = 24 * 60 * 60 
			- (System.DateTime.Now.AddHours( iServerTimeGap ).Hour * 60 * 60 + System.DateTime.Now.Minute * 60 + System.DateTime.Now.Second );
		
		cBonusRewards.iTotal = cBonusRewards.iDailyBonus + cBonusRewards.iHourlyBonus + cBonusRewards.iFriendsBonus;
		if( cBonusRewards.iTotal > 0 )
		{
			GameManager.instance.NotiBonus( true );
		}
		else
		{
			GameManager.instance.NotiBonus( false );
			NetworkManager.instance.goBlack.SetActive( false );
			NetworkManager.instance.goBlackText.SetActive( false );
		}
		
		// Restarted after the new durations are set, so elapsed time counts from this point.
		SetLocalTime();
		RefreshPopup();
	}

    /// <summary>
    /// Times the second convert string.
    /// </summary>
    /// <returns>The sec to string.</returns>
    /// <param name="remainSec">Remain string.</param>
	string RemainSecToString( int remainSec )
	{
		// Splits seconds into hh:mm:ss; e.g. 3725 gives 01:02:05. Hours above 99 are shown with
		// all digits.
		int iHour = remainSec/(1*60*60);
		int iMin = (remainSec - iHour*60*60)/60;
		int iSec = remainSec - iHour*60*60 - iMin*60;

		string strHour = iHour.ToString();
		string strMin = iMin.ToString();
		string strSec = iSec.ToString();

		if(iHour < 10) 
			strHour = "0" + iHour.ToString();

		if(iMin < 10) 
			strMin = "0" + iMin.ToString();

		if(iSec < 10) 
			strSec = "0" + iSec.ToString();

		string strRemain = strHour + ":" + strMin + ":" + strSec;

		return strRemain;
	}

	/// <summary>
	/// Gets the stop watch time.
	/// </summary>
	/// <returns>The stop watch time.</returns>
	long GetStopWatchTime()
	{
		// Whole seconds only; integer division drops the fraction.
		return (LocalStopwatch.ElapsedMilliseconds / 1000);
	}

	/// <summary>
	/// Sets the local time.
	/// </summary>
	void SetLocalTime()
	{
		LocalStopwatch.Reset();
		LocalStopwatch.Start();
	}
}
