/*
 * Runs every server, config and Facebook exchange for the game as one queue of steps driven from
 * Update. Public Net* methods append NET_STATE values to the list. When the main channel is idle,
 * Update copies the head into netState and starts a request, an SDK call or a store purchase, then
 * sets NS_ING. A coroutine or callback later moves netState to the matching _RES state or
 * NS_ERROR, and the _RES handler removes the head only on success. A second state,
 * netJackpotPingState, with its own form and response text, polls jackpot info on a timer once
 * login is done.
 */
using UnityEngine;
using System.Collections;
using JsonFx.Json;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System;
using Facebook;

public class NetworkManager : MonoBehaviour {

	/// <summary>
	/// Backing field for the lazily found or created singleton.
	/// </summary>
	private static NetworkManager _instance;
	public static NetworkManager instance
	{
		get
		{
			// The first access finds an existing NetworkManager in the scene, or builds a new
			// GameObject carrying one, so callers always get an instance.
			if( _instance == null )
			{
				_instance = FindObjectOfType(typeof(NetworkManager)) as NetworkManager;
				
				if( _instance == null ) {
					GameObject go = new GameObject( "NetworkManager" );
					_instance = go.AddComponent<NetworkManager>();
				}
			}
			return _instance;
		}
	}
//---------------------------------------------------------------------------------
	const string at_region = "KOREA";
	/// <summary>
	/// Pending steps in run order. The head stays in the list while it runs, which is what lets
	/// error handling retry it and lets handlers insert steps in front of it.
	/// </summary>
	private List<NET_STATE> list = new List<NET_STATE>();

	public Popup_Option popupOption;
	
	public GameObject goBlack;
	public GameObject goBlackText;
	public GameObject panelLoading;

	/// <summary>
	/// Body of the last main-channel response, read by the _RES case that runs next.
	/// </summary>
	private string strWWWText = string.Empty;
	/// <summary>
	/// Body of the last jackpot ping response, kept apart so a ping finishing mid-request does not
	/// overwrite strWWWText.
	/// </summary>
	private string strWWWText2 = string.Empty;
	private string strError = string.Empty;

	/// <summary>
	/// State of the main channel: NS_NONE means idle, NS_ING means waiting for a coroutine,
	/// callback or popup button.
	/// </summary>
	private NET_STATE netState;
	/// <summary>
	/// State of the jackpot ping channel, which runs alongside netState and never touches the
	/// queue.
	/// </summary>
	private NET_STATE netJackpotPingState;
//---------------------------------------------------------------------------------
	int iSendIndex;
	/// <summary>
	/// Base address until client config arrives; NS_CLIENT_CONFIG_RES replaces it with
	/// server_info.node_app.
	/// </summary>
	string WWWURL = "http://slot.example:9001/";
	[HideInInspector]
	public string strFacebookPictureLink = "https://graph.facebook.com/{USER_ID}/picture";
	public string strClientConfigURL = "https://slots-config.example/client/client_config.json";
	/// <summary>
	/// Form for the main channel. The purchase callbacks fill it and
	/// NS_CASH_SHOP_BUY_GAMESERVER_REQ posts it, so nothing else may rebuild it between those two
	/// steps.
	/// </summary>
	private WWWForm wForm;
	/// <summary>
	/// Separate form for the ping so a ping never replaces a form the main channel has prepared.
	/// </summary>
	private WWWForm wForm2;
	private int iBet;
	private int iTotalBet;
//---------------------------------------------------------------------------------
	bool bPingStart = false;
	/// <summary>
	/// Seconds left until the next ping; it drops by the frame time while pinging is on.
	/// </summary>
	public float fPingTimeDelay = 0.0f;
	/// <summary>
	/// Ping interval, later taken from clientConfig.setting.jackpot_ping.
	/// </summary>
	public float fPingTimeDelayMax = 5.0f;
//---------------------------------------------------------------------------------
	public Client_Config clientConfig;
	private CreateUserRES createUserRES;
	public LoginRES loginRES;
	public GameSpinRES gameSpinRES;
	public FACEBOOK_INVITE_BONUS_RES m_FACEBOOK_INVITE_BONUS_RES;
	private PingRES pingRES;
	private NetBase res;
	private Bonus_Collect_Now bonusRES;
	public ExpRES expRES;
	public GameListRES gameListRES;
	public GameBetRES gameBetRES;
	public CashShopRES cashShopRES;
	public Hotdeal hotdeal0;
	public Hotdeal hotdeal1;
	public Hotdeal hotdeal2;
	private CashShop cashShopProduct;
	/// <summary>
	/// Friend IDs joined as "FB:id" entries separated by ':', built in cbFacebookFriends and posted
	/// by NS_SERVER_SEND_FRIENDS.
	/// </summary>
	private string strFB_FriendsIDs;
	/// <summary>
	/// Raw text of a finished invite dialog, posted by NS_FACEBOOK_INVITE_BONUS; an empty value
	/// makes that step skip.
	/// </summary>
	private string m_cbFacebookInviteDone_Result;

	/// <summary>
	/// Invoked once by NS_LOGIN_DONE; NetLogin assigns it, replacing any earlier handler.
	/// </summary>
	private event Action cbLogin;
	/// <summary>
	/// Invoked after a successful spin response; NetSpin assigns it.
	/// </summary>
	private event Action cbSpin;
//==================================================================================

	private void Start()
	{
		Handheld.SetActivityIndicatorStyle(AndroidActivityIndicatorStyle.Small);
	}
	
	/// <summary>
	/// Parses text into tclass. When parsing throws, tclass keeps its old value and netState
	/// becomes NS_ERROR, which is why callers test netState right after calling it.
	/// </summary>
	void GetJson<T>(ref T tclass, string text)
	{
		XDebugLog(text);

		try
		{
			tclass = JsonReader.Deserialize<T>(text);
		}
		catch(Exception e)
		{
			netState = NET_STATE.NS_ERROR;
			strError = e.Message;
		}
	}

	void Update()
	{
		// Each case handles one step. A request case starts work and sets NS_ING; a _RES case
		// consumes the result, then either removes the head and returns to NS_NONE or moves to
		// NS_ERROR.
		switch(netState)
		{
		case NET_STATE.NS_NONE:
			// Only the head is copied; it is removed later by its own handler, not here.
			if( list.Count > 0 )
			{
				netState = list[0];
				XDebugLog( netState.ToString() );
			}
			else
			{
				// The exit prompt on the Android back key only appears when no network step is
				// running or pending.
				if( Application.platform == RuntimePlatform.Android && Input.GetKey(KeyCode.Escape) )
				{
					GameManager.instance.cbButtonYesNo("Exit Viva Vegas?", Application.Quit);
				}
			}
			break;
			
		case NET_STATE.NS_CLIENT_CONFIG:
			StartCoroutine( NetStartCoroutine(strClientConfigURL, NET_STATE.NS_CLIENT_CONFIG_RES) );
			netState = NET_STATE.NS_ING;
			break;
			
		// Checks server mode and version, then adopts the server settings for every later step.
		case NET_STATE.NS_CLIENT_CONFIG_RES:
			GetJson<Client_Config>(ref(clientConfig), strWWWText);

			if(clientConfig.server_info.SERVER_MODE.Equals("RUNNING"))
			{
				// Only major and minor parts are compared, so a patch difference never forces an
				// update. Example: server "2.3.0" against client "2.1.5" has equal majors and 3 >
				// 1, so NS_UPDATE_CLIENT is chosen.
				string[] s = clientConfig.server_info.ServerVersion.Split('.');
				string[] v = DataManager.strGameVer.Split('.');
				
				if( int.Parse(s[0]) > int.Parse(v[0]) )
				{
					netState = NET_STATE.NS_UPDATE_CLIENT;
					break;
				}
				else if( int.Parse(s[0]) == int.Parse(v[0]) && 
				         int.Parse(s[1]) > int.Parse(v[1]) )
				{
					netState = NET_STATE.NS_UPDATE_CLIENT;
					break;
				}
			}
			else
			{
				netState = NET_STATE.NS_ERROR;
				strError = "The Server is under inspection.";
			}

			// Stops here when the server mode was not "RUNNING"; the update cases have already
			// left via break.
			if(netState == NET_STATE.NS_ERROR)
				break;

			// Later login and game requests go to the address the config names, not to the initial
			// WWWURL.
			WWWURL = clientConfig.server_info.node_app;
			GameManager.instance.iCurBetMoeny = int.Parse(clientConfig.SERVER_VAR.DEFAULT_BET);
			DataManager.Instance.saveInfo.strClientConfig = clientConfig.server_info.ClientConfig;
			DataManager.Instance.Save();
			// The ping interval comes from the config from now on.
			fPingTimeDelayMax = clientConfig.setting.jackpot_ping;

			list.RemoveAt(0);
			netState = NET_STATE.NS_NONE;
			break;
			
		// Creates a server account under the identity that GetWWWForm puts in at_uid.
		case NET_STATE.NS_SEVER_DB_CREATE:
			wForm = GetWWWForm();
			wForm.AddField("nic", "guest");
			
			StartCoroutine( NetStartCoroutine(GameManager.instance.GetString(WWWURL, "eCREATE_USER"), wForm, NET_STATE.NS_SEVER_DB_CREATE_RES) );
			netState = NET_STATE.NS_ING;
			break;
			
		case NET_STATE.NS_SEVER_DB_CREATE_RES:
			GetJson<CreateUserRES>(ref(createUserRES), strWWWText);

			if(netState == NET_STATE.NS_ERROR)
				break;

			// Success removes the create step; when login inserted it, the login step is back at
			// the head and runs again.
			if(createUserRES.error == null)
			{
				list.RemoveAt(0);
				netState = NET_STATE.NS_NONE;
			}
			else
			{
				strError = createUserRES.error;
				// For this error the stored Facebook identity is dropped and creation runs again.
				// With strFacebookID now empty, GetWWWForm sends a "DV:" device uid instead of
				// "FB:".
				if( strError.Contains("sns account. but dont found Device account") )
				{
					if( FB.IsLoggedIn )
					{
						FB.Logout();
					}
					DataManager.Instance.saveInfo.strFacebookID = string.Empty;
					DataManager.Instance.saveInfo.strFacebookName = string.Empty;
					DataManager.Instance.Save();

					// netState is set without touching the list, so the create step already at the
					// head is the one that repeats.
					netState = NET_STATE.NS_SEVER_DB_CREATE;
				}
				else
				{
					netState = NET_STATE.NS_ERROR;
				}
			}
			break;
			
		case NET_STATE.NS_LOGIN:
			wForm = GetWWWForm();
			wForm.AddField("bet", GameManager.instance.iCurBetMoeny);
			
			StartCoroutine( NetStartCoroutine(GameManager.instance.GetString(WWWURL, "eLOGIN"), wForm, NET_STATE.NS_LOGIN_RES) );
			netState = NET_STATE.NS_ING;
			break;
			
		// On success the login data is spread to the game managers and the socket connection
		// starts with the config's reconnect delay.
		case NET_STATE.NS_LOGIN_RES:
			GetJson<LoginRES>(ref(loginRES), strWWWText);

			if(netState == NET_STATE.NS_ERROR)
				break;

			if(loginRES.error == null)
			{
				GameManager.instance.SetGame( clientConfig.SERVER_VAR.DEFAULT_GAME );
				GameManager.instance.SetJackpotInfo(loginRES.jackpot_info);
				GameManager.instance.UpdateTextLevel(loginRES.tbl_user.level);
				GameManager.instance.UpdateExpSlider(loginRES.tbl_user.level, loginRES.tbl_user.exp);
				GameManager.instance.SetCredit(loginRES.tbl_user.credit);
				GameManager.instance.GetServerTime(loginRES.server_time);
				GameManager.instance.SetDailyBonusInfo(loginRES.tbl_user);
				
				SocketManager.instance.Init(loginRES.socket_io, clientConfig.setting.socket_reconnect_delay);

				list.RemoveAt(0);
				netState = NET_STATE.NS_NONE;
			}
			else
			{
				strError = loginRES.error;

				// An unknown user gets a create step inserted in front of login and started at
				// once; after it succeeds and is removed, login is the head again and is retried.
				if( strError.Contains("[not exist user]") )
				{
					list.Insert(0, NET_STATE.NS_SEVER_DB_CREATE);
					netState = NET_STATE.NS_SEVER_DB_CREATE;
				}
				else
				{
					netState = NET_STATE.NS_ERROR;
				}
			}
			break;
			
		// Static data files come from baseURL plus the configured path, so the config step must
		// already have run.
		case NET_STATE.NS_DATA_CASHSHOP:
			string str = clientConfig.server_info.baseURL + clientConfig.server_info.dataCashShop;
			StartCoroutine( NetStartCoroutine(str, NET_STATE.NS_DATA_CASHSHOP_RES) );
			netState = NET_STATE.NS_ING;
			break;
			
		case NET_STATE.NS_DATA_CASHSHOP_RES:
			GetJson<CashShopRES>(ref(cashShopRES), strWWWText);

			if(netState == NET_STATE.NS_ERROR)
				break;

			// The cash shop UI and the hot deal panels are set up only after the product data has
			// loaded.
			GameManager.instance.SetCashShop();
			hotdeal0.Init();
			hotdeal1.Init();
			hotdeal2.Init();

			list.RemoveAt(0);
			netState = NET_STATE.NS_NONE;
			break;
			
		case NET_STATE.NS_DATA_EXP:
			str = clientConfig.server_info.baseURL + clientConfig.server_info.dataExp;
			StartCoroutine( NetStartCoroutine(str, NET_STATE.NS_DATA_EXP_RES) );
			netState = NET_STATE.NS_ING;
			break;
			
		case NET_STATE.NS_DATA_EXP_RES:
			GetJson<ExpRES>(ref(expRES), strWWWText);

			if(netState == NET_STATE.NS_ERROR)
				break;

			list.RemoveAt(0);
			netState = NET_STATE.NS_NONE;
			// Refreshes the level bar with the new experience table, using the level and
			// experience from the login response.
			GameManager.instance.UpdateExpSlider(loginRES.tbl_user.level, loginRES.tbl_user.exp);
			break;

		case NET_STATE.NS_DATA_GAMELIST:
			str = clientConfig.server_info.baseURL + clientConfig.server_info.dataGameList;
			StartCoroutine( NetStartCoroutine(str, NET_STATE.NS_DATA_GAMELIST_RES) );
			netState = NET_STATE.NS_ING;
			break;
			
		case NET_STATE.NS_DATA_GAMELIST_RES:
			GetJson<GameListRES>(ref(gameListRES), strWWWText);

			if(netState == NET_STATE.NS_ERROR)
				break;

			list.RemoveAt(0);
			netState = NET_STATE.NS_NONE;
			break;

		// The bet file depends on the game currently selected, so gameListRES must be loaded
		// first.
		case NET_STATE.NS_DATA_BET:
			str = clientConfig.server_info.baseURL + gameListRES.game_list[GameManager.instance.iCurrentGameIndex].file;
			StartCoroutine( NetStartCoroutine(str, NET_STATE.NS_DATA_BET_RES) );
			netState = NET_STATE.NS_ING;
			break;
			
		case NET_STATE.NS_DATA_BET_RES:
			// Clearing first leaves null rather than the previous game's data when parsing fails.
			gameBetRES = null;
			GetJson<GameBetRES>(ref(gameBetRES), strWWWText);

			if(netState == NET_STATE.NS_ERROR)
				break;

			list.RemoveAt(0);
			netState = NET_STATE.NS_NONE;
			break;
			
		// Tells the server which game and bet are now in use; NetGameChange queues this before the
		// bet data and the done step.
		case NET_STATE.NS_GAMECHANGE_SERVER:
			wForm = GetWWWForm();
			wForm.AddField("bet", GameManager.instance.iCurBetMoeny);
			wForm.AddField("game_type", gameListRES.game_list[GameManager.instance.iCurrentGameIndex].game_type);
			
			StartCoroutine( NetStartCoroutine(GameManager.instance.GetString(WWWURL, "eCHANGE_GAME"), wForm, NET_STATE.NS_GAMECHANGE_SERVER_RES) );
			netState = NET_STATE.NS_ING;
			break;
			
		case NET_STATE.NS_GAMECHANGE_SERVER_RES:
			GetJson<NetBase>(ref(res), strWWWText);

			if(netState == NET_STATE.NS_ERROR)
				break;

			if(res.error == null)
			{
				list.RemoveAt(0);
				netState = NET_STATE.NS_NONE;
			}
			else
			{
				strError = res.error;
				netState = NET_STATE.NS_ERROR;
			}
			break;
			
		// Waits, frame after frame, until the game layout is active, then applies the bet and
		// removes the loading overlay.
		case NET_STATE.NS_GAMECHANGE_DONE:
			if( GameManager.instance.goLayout.activeInHierarchy )
			{
				GameManager.instance.ChangeBetMoney( GameManager.instance.iCurBetMoeny );

				goBlack.SetActive(false);
				goBlackText.SetActive(false);

				list.RemoveAt(0);
				netState = NET_STATE.NS_NONE;
			}
			break;
			
		// Last step of the NetLogin sequence: it runs the caller's callback and turns on jackpot
		// pinging.
		case NET_STATE.NS_LOGIN_DONE:
			cbLogin();

			bPingStart = true;
			list.RemoveAt(0);
			netState = NET_STATE.NS_NONE;
			break;
			
		// cbFacebookInitComplete moves the state on; the _RES case only removes the head.
		case NET_STATE.NS_FACEBOOK_INIT:
			FB.Init( cbFacebookInitComplete, null );
			netState = NET_STATE.NS_ING;
			break;
			
		case NET_STATE.NS_FACEBOOK_INIT_RES:
			list.RemoveAt(0);
			netState = NET_STATE.NS_NONE;
			break;
			
		// cbFacebookLoginCallback decides what follows, including whether more steps are queued.
		case NET_STATE.NS_FACEBOOK_LOGIN:
			FB.Login("user_friends, email, publish_actions", cbFacebookLoginCallback);
			netState = NET_STATE.NS_ING;
			break;
			
		// The overlay stays up until cbMyFacebookInfoDone hides it.
		case NET_STATE.NS_FACEBOOK_ME_INFO:
			goBlack.SetActive(true);
			FB.API("me", HttpMethod.GET, cbMyFacebookInfoDone, null);
			netState = NET_STATE.NS_ING;
			break;
			
		// Asks for at most 5000 friends in one call; cbFacebookFriends reads only the first page
		// returned.
		case NET_STATE.NS_FACEBOOK_ME_FRIENDS:
			FB.API("me/friends?fields=id&limit=5000", HttpMethod.GET, cbFacebookFriends, null);
			netState = NET_STATE.NS_ING;
			break;
			
		// With no friends gathered the step finishes without any request.
		case NET_STATE.NS_SERVER_SEND_FRIENDS:
			wForm = GetWWWForm();

			if( strFB_FriendsIDs.Length == 0 )
			{
				list.RemoveAt(0);
				netState = NET_STATE.NS_NONE;
				break;
			}

			wForm.AddField("friends", strFB_FriendsIDs);					
			StartCoroutine( NetStartCoroutine(GameManager.instance.GetString(WWWURL, "eSEND_FRIENDS"), wForm, NET_STATE.NS_SERVER_SEND_FRIENDS_RES) );
			netState = NET_STATE.NS_ING;
			break;
			
		case NET_STATE.NS_SERVER_SEND_FRIENDS_RES:
			GetJson<NetBase>(ref(res), strWWWText);

			if(netState == NET_STATE.NS_ERROR)
				break;

			if(res.error == null)
			{
				// The server returns the updated friend bonus, which is shown in the bonus rewards
				// popup.
				Popup_BonusRewards.instance.cBonusRewards.iFriendsBonus = int.Parse(res.tbl_user.friends_bonus);
				Popup_BonusRewards.instance.RefreshPopup();
				list.RemoveAt(0);
				netState = NET_STATE.NS_NONE;
			}
			else
			{
				strError = res.error;
				netState = NET_STATE.NS_ERROR;
			}
			break;
			
		// cbFacebookInviteDone records the dialog result and queues the bonus step.
		case NET_STATE.NS_FACEBOOK_INVITE:
			goBlack.SetActive(true);
			FB.AppRequest("Invite", null, null, null, 0, null,  "Viva Vegas Slots", cbFacebookInviteDone);
			netState = NET_STATE.NS_ING;
			break;
			
		case NET_STATE.NS_FACEBOOK_INVITE_BONUS:
			Debug.Log ("NS_FACEBOOK_INVITE_BONUS : " + m_cbFacebookInviteDone_Result);
			// An empty result means the dialog returned nothing to report, so no bonus request is
			// made.
			if (m_cbFacebookInviteDone_Result.Length == 0) {
				list.RemoveAt(0);
				netState = NET_STATE.NS_NONE;
				break;
			}
            
			wForm = GetWWWForm();
			wForm.AddField("info", m_cbFacebookInviteDone_Result);
			// Resetting the ping timer delays the next ping by a full interval while this request
			// is out; the spin request does the same.
			fPingTimeDelay = fPingTimeDelayMax;
			StartCoroutine( NetStartCoroutine( GameManager.instance.GetString(WWWURL, "eFRENDS_INVITE_BONUS"), wForm, NET_STATE.NS_FACEBOOK_INVITE_BONUS_RES));
			netState = NET_STATE.NS_ING;
			break;
			
		// A break inside the try leaves the switch and keeps the head for error handling. An
		// exception is only logged, and the step is still removed.
		case NET_STATE.NS_FACEBOOK_INVITE_BONUS_RES:
			try {
				Debug.Log("NS_FACEBOOK_INVITE_BONUS_RES : " + strWWWText );
				GetJson<FACEBOOK_INVITE_BONUS_RES>(ref(this.m_FACEBOOK_INVITE_BONUS_RES), strWWWText);

				if(netState == NET_STATE.NS_ERROR)
				{
					break;
				}

				if (m_FACEBOOK_INVITE_BONUS_RES.error != null) {
					strError = m_FACEBOOK_INVITE_BONUS_RES.error; 
					netState = NET_STATE.NS_ERROR;
					break;
				}

				// Credit is replaced only when at least one invited friend was counted.
				if(m_FACEBOOK_INVITE_BONUS_RES.invite_friend > 0)
				{
					GameManager.instance.dmCredit = decimal.Parse(m_FACEBOOK_INVITE_BONUS_RES.credit);
				}

				if (m_FACEBOOK_INVITE_BONUS_RES.server_msg != null  &&  m_FACEBOOK_INVITE_BONUS_RES.server_msg.Length > 0 )
				{
					GameManager.instance.cbButtonServerMessage(m_FACEBOOK_INVITE_BONUS_RES.server_msg);
				}

			}
			catch( Exception e ) {
				Debug.LogError("Exception : NS_FACEBOOK_INVITE_BONUS_RES : " + e.ToString() );
			}
			list.RemoveAt(0);
			netState = NET_STATE.NS_NONE;

			break;
			
			
		case NET_STATE.NS_BOUNS:
			wForm = GetWWWForm();
			wForm.AddField("bet", GameManager.instance.iCurBetMoeny);
			StartCoroutine( NetStartCoroutine(GameManager.instance.GetString(WWWURL, "eBONUS_COLLECT_NOW"), wForm, NET_STATE.NS_BOUNS_RES) );
			netState = NET_STATE.NS_ING;
			break;
			
		// This handler reads bonusRES.error directly, without first testing netState after
		// parsing.
		case NET_STATE.NS_BOUNS_RES:
			GetJson<Bonus_Collect_Now>(ref(this.bonusRES), strWWWText);

			if(bonusRES.error == null)
			{
				GameManager.instance.dmCredit = decimal.Parse(bonusRES.credit);
				list.RemoveAt(0);
				netState = NET_STATE.NS_NONE;
				GameManager.instance.NotiBonus( false );
			}
			else
			{
				strError = bonusRES.error;
				netState = NET_STATE.NS_ERROR;
			}
			break;
			
		// iBet comes from NetSpin, not from the current bet amount that the login and bonus steps
		// send.
		case NET_STATE.NS_GAME_SPIN:
			wForm = GetWWWForm();
			wForm.AddField("bet", iBet);
			wForm.AddField("game_type", gameListRES.game_list[GameManager.instance.iCurrentGameIndex].game_type);
			fPingTimeDelay = fPingTimeDelayMax;
			StartCoroutine( NetStartCoroutine(GameManager.instance.GetString(WWWURL, "eGAME_SPIN"), wForm, NET_STATE.NS_GAME_SPIN_RES) );
			netState = NET_STATE.NS_ING;
			break;
			
		case NET_STATE.NS_GAME_SPIN_RES:
			GetJson<GameSpinRES>(ref(gameSpinRES), strWWWText);

			if(netState == NET_STATE.NS_ERROR)
				break;

			if(gameSpinRES.error == null)
			{
				// A failure while updating the UI is logged and the spin is still treated as
				// complete. The finally block still shows any server message.
				try{
					GameManager.instance.SetJackpotInfo(gameSpinRES.jackpot_info);
					TournamentScript.instance.TournamentInfoRenew(gameSpinRES.tournament);

					cbSpin();
					GameManager.instance.UpdateExpSlider(gameSpinRES.tbl_user.level,gameSpinRES.tbl_user.exp);
					GameManager.instance.UpdateTextLevel(gameSpinRES.tbl_user.level);
				}
				catch( Exception e ) {
					Debug.LogError("NS_GAME_SPIN_RES : " + e.ToString() );
				}finally{
					if (gameSpinRES.server_msg != null  &&  gameSpinRES.server_msg.Length > 0 )
					{
						GameManager.instance.cbButtonServerMessage(gameSpinRES.server_msg);
					}
				}
				list.RemoveAt(0);
				netState = NET_STATE.NS_NONE;
			}
			else
			{
				strError = gameSpinRES.error;
				netState = NET_STATE.NS_ERROR;
			}
			break;
			
		// The store callback removes this step and, for a finished purchase, queues the server
		// request. Other platforms drop the step without buying.
		case NET_STATE.NS_CASH_SHOP_BUY:
			if( Application.platform == RuntimePlatform.Android )
			{
				goBlack.SetActive(true);
				AndroidManager.Instance.AndroidBuyItemCB( cashShopProduct.name, cbCashShopBuyDone_Android );
				netState = NET_STATE.NS_ING;
			}
			else if( Application.platform == RuntimePlatform.IPhonePlayer )
			{
				goBlack.SetActive(true);
				iOSManager.instance.BuyItem( cashShopProduct.name, cbCashShopBuyDone );
				netState = NET_STATE.NS_ING;
			}
			else
			{
				list.RemoveAt(0);
				netState = NET_STATE.NS_NONE;
			}
			break;
			
		// Posts the form that the purchase callback built, carrying the product, price, receipt
		// and signature.
		case NET_STATE.NS_CASH_SHOP_BUY_GAMESERVER_REQ:
			StartCoroutine( NetStartCoroutine(GameManager.instance.GetString(WWWURL, "eSHOP"), wForm, NET_STATE.NS_CASH_SHOP_BUY_RES) );
			netState = NET_STATE.NS_ING;
			break;
			
		case NET_STATE.NS_CASH_SHOP_BUY_RES:
			goBlack.SetActive(false);
			
			// A fresh instance gives the later field reads an object when parsing leaves it unset.
			NetBase netBase = new NetBase();
			GetJson<NetBase>(ref(netBase), strWWWText);

			if(netState == NET_STATE.NS_ERROR)
				break;

			if(netBase.error == null)
			{
				GameManager.instance.dmCredit = decimal.Parse(netBase.tbl_user.credit);
				list.RemoveAt(0);
				netState = NET_STATE.NS_NONE;
			}
			else
			{
				strError = netBase.error;
				netState = NET_STATE.NS_ERROR;
			}

			// A server message is shown for both success and server error, but not when parsing
			// failed, because that path has already left via break.
			if (netBase.server_msg != null  &&  netBase.server_msg.Length > 0 )
			{
				GameManager.instance.cbButtonServerMessage(netBase.server_msg);
			}
			break;
			
		// The failed step is still the head of the list, so each path that returns to NS_NONE
		// retries it.
		case NET_STATE.NS_ERROR:
			if( strError.Contains("session timeout") )
			{
				// An expired session inserts a login in front; the failed step runs again after
				// it.
				list.Insert(0, NET_STATE.NS_LOGIN);
				netState = NET_STATE.NS_NONE;
			}
			else if( strError.Contains("SERVER IS MAINTENANCE") ||
			         strError.Contains("SERVER NEED RESTART") )
			{
				PopupManager.Instance.ViewPopup("Network Error!!", 
				                                "Cannot connect to the server.\n" +
				                                "Please try again later",
												"RETRY", cbErrorYES);
				// The popup holds the queue in NS_ING until cbErrorYES sets NS_NONE and the head
				// is retried.
				netState = NET_STATE.NS_ING;
			}
			else
			{
				PopupManager.Instance.ViewPopup("Network Error!!", 
				                                "Can not connect to the server.\n" +
				                                "Please check internet connection and then retry again.", 
				                                "RETRY", cbErrorYES);
				netState = NET_STATE.NS_ING;
			}
			break;
			
		// Clears every pending step and stays in NS_ING; the update button only opens the store
		// page, so the queue does not resume.
		case NET_STATE.NS_UPDATE_CLIENT:
			list.Clear();
			PopupManager.Instance.ViewPopup("Update Required", 
				                                "You need to update the game.\n" +
				                                "Do you want to update now?", 
				                                "UPDATE", cbClientUpdateYES);
			netState = NET_STATE.NS_ING;
			break;
			
		// Sends a fixed admin_id field together with the normal identity fields.
		case NET_STATE.NS_USER_DELETE:
			wForm = GetWWWForm();
			wForm.AddField("admin_id", "ADMIN_ID_PLACEHOLDER");
			StartCoroutine( NetStartCoroutine(GameManager.instance.GetString(WWWURL, "eADMIN_delete_user"), wForm, NET_STATE.NS_USER_DELETE_RES) );
			netState = NET_STATE.NS_ING;
			break;
			
		case NET_STATE.NS_USER_DELETE_RES:
			XDebugLog(strWWWText);
		
			list.RemoveAt(0);
			netState = NET_STATE.NS_NONE;
			break;
			
		}//end of switch net_state

		// The ping channel runs in the same frame as the main switch but only uses
		// netJackpotPingState, wForm2 and strWWWText2.
		if(bPingStart)
		{
			switch(netJackpotPingState)
			{
			// The timer decides when to ping. Example: with a 5 second interval, a ping that
			// finishes at time t leads to the next request once about 5 seconds of frame time have
			// passed.
			case NET_STATE.NS_NONE:
				if(fPingTimeDelay <= 0.0f)
				{
					netJackpotPingState = NET_STATE.NS_JACKPOT_PING;
				}
				break;
				
			case NET_STATE.NS_ING:
				break;

			case NET_STATE.NS_JACKPOT_PING:
				wForm2 = GetWWWForm();
				
				StartCoroutine( NetStartCoroutineEx(GameManager.instance.GetString(WWWURL, "eJACKPOT_INFO"), wForm2, NET_STATE.NS_JACKPOT_PING_RES) );
				netJackpotPingState = NET_STATE.NS_ING;
				break;

			// The timer restarts whether or not the response held an error; jackpot, daily bonus
			// and tournament data update only without one.
			case NET_STATE.NS_JACKPOT_PING_RES:
				GetJson<PingRES>(ref(pingRES), strWWWText2);

				netJackpotPingState = NET_STATE.NS_NONE;
				fPingTimeDelay = fPingTimeDelayMax;

				if(pingRES.error == null)
				{
					GameManager.instance.SetJackpotInfo(pingRES.jackpot_info);
					GameManager.instance.SetDailyBonusInfo(pingRES.tbl_user);
					TournamentScript.instance.TournamentInfoRenew(pingRES.tournament);
				}
				break;
			// A failed ping is not retried early; it waits for the next full interval.
			case NET_STATE.NS_ERROR:
				
				netJackpotPingState = NET_STATE.NS_NONE;
				fPingTimeDelay = fPingTimeDelayMax;
				break;
			}//..switch(netJackpotPingState)..
			// Counts down every frame while pinging is on, including frames spent waiting for a
			// response.
			fPingTimeDelay -= Time.deltaTime;
		}
	}//..void Update()..

	/// <summary>
	/// Purchase callback that carries a string. It always removes the purchase step first, then
	/// either stops or queues the server request in front.
	/// </summary>
	public void cbCashShopBuyDone(string info)
	{
		list.RemoveAt(0);
		netState = NET_STATE.NS_NONE;

		// A failed or cancelled purchase only hides the overlay; nothing is sent.
		if( info.Equals("faileIAP") ||
		    info.Equals("cancelIAP") )
		{
			goBlack.SetActive(false);
			return;
		}

		// Splitting on the double quote puts quoted text at odd indexes. For input shaped like
		// {"k1":"v1","k2":"v2"} the pieces are {, k1, :, v1, ",", k2, :, v2, so cs[3] is v1 and
		// cs[7] is v2.
		string[] cs = info.Split('"');

		list.Insert(0, NET_STATE.NS_CASH_SHOP_BUY_GAMESERVER_REQ);
		wForm = GetWWWForm();
		wForm.AddField("sid", cashShopProduct.sid);
		// Hot deal products are charged at their hot deal price and all others at the normal
		// price.
		if( cashShopProduct.type.Equals("eST_HOTDEAL_OFF"))
			wForm.AddField("price", cashShopProduct.hotdeal_price);
		else
			wForm.AddField("price", cashShopProduct.price);
		wForm.AddField("perchase", cs[7]);
		wForm.AddField("signature", cs[3]);
	}

	/// <summary>
	/// Purchase callback for Android. Only a string carrying the in-app purchase prefix counts as a
	/// purchase; anything else is logged and the overlay is hidden.
	/// </summary>
	public void cbCashShopBuyDone_Android(string info)
	{
		list.RemoveAt(0);
		netState = NET_STATE.NS_NONE;

		if( info.Contains("PurchaseInfo(type:inapp):") == false )
		{
			Debug.Log("Error : cbCashShopBuyDone_Android : " + info );
			goBlack.SetActive(false);
			return;
		}
		// The purchase text sent to the server is the callback string with the prefix removed, and
		// the signature field holds a fixed marker.
		string loginfo = info.Replace("PurchaseInfo(type:inapp):", "");

		string[] cs = info.Split('"');

		list.Insert(0, NET_STATE.NS_CASH_SHOP_BUY_GAMESERVER_REQ);
		wForm = GetWWWForm();
		wForm.AddField("sid", cashShopProduct.sid);
		if( cashShopProduct.type.Equals("eST_HOTDEAL_OFF"))
			wForm.AddField("price", cashShopProduct.hotdeal_price);
		else
			wForm.AddField("price", cashShopProduct.price);
		wForm.AddField("perchase", loginfo);
		wForm.AddField("signature", "android");
	}

	/// <summary>
	/// Moving netState straight to NS_FACEBOOK_INIT_RES lets the next Update remove the init step.
	/// </summary>
	public void cbFacebookInitComplete()
	{
		netState = NET_STATE.NS_FACEBOOK_INIT_RES;

		// A session that is already signed in queues a friend list fetch at the end of the list.
		if( FB.IsLoggedIn )
		{
			Debug.Log("cbFacebookInitComplete()  FB.IsLoggedIn  OK");
			NetFBFriendList();
		}
		else
		{
			Debug.Log("Error : cbFacebookInitComplete()  FB.IsLoggedIn  FAIL");
		}
	}

	public void cbFacebookReInitComplete()
	{
	}

	/// <summary>
	/// On success netState returns to NS_NONE. On error it goes to NS_ERROR with the login step
	/// still at the head.
	/// </summary>
	public void cbFacebookLoginCallback(FBResult result)
	{
		goBlack.SetActive(false);
		
		if( result.Error != null ) 
		{
			Debug.LogError("cbFacebookLoginCallback() :  result.Error = " + result.Error );
			strError = result.Error;
			netState = NET_STATE.NS_ERROR;
		} 
		else if( FB.IsLoggedIn )
		{
			// The same account as the one saved needs no further steps.
			if( DataManager.Instance.saveInfo.strFacebookID.Equals(FB.UserId) )
			{
				list.RemoveAt(0);
				netState = NET_STATE.NS_NONE;
			}
			else
			{
				list.RemoveAt(0);
				netState = NET_STATE.NS_NONE;
				
				// A different account inserts five steps in front, in this order: save profile,
				// fetch friends, send them, create the server user, log in again. Because the
				// profile step saves the ID first, the create and login requests use the "FB:"
				// uid.
				list.Insert(0, NET_STATE.NS_FACEBOOK_ME_INFO);
				list.Insert(1, NET_STATE.NS_FACEBOOK_ME_FRIENDS);
				list.Insert(2, NET_STATE.NS_SERVER_SEND_FRIENDS);
				list.Insert(3, NET_STATE.NS_SEVER_DB_CREATE);
				list.Insert(4, NET_STATE.NS_LOGIN);
			}
		} 
		else 
		{
			// When not signed in, the SDK is initialised again and the login step is dropped.
			FB.Init(cbFacebookReInitComplete, null);

			list.RemoveAt(0);
			netState = NET_STATE.NS_NONE;
		}
	}

	/// <summary>
	/// Builds strFB_FriendsIDs from the response; for friends with IDs 11 and 22 the result is
	/// "FB:11:FB:22".
	/// </summary>
	public void cbFacebookFriends(FBResult result)
	{
		Debug.Log("cbFacebookFriends called : " + result.Text );
		
		goBlack.SetActive(false);
		
		if( result.Error != null ) 
		{
			strError = result.Error;
			netState = NET_STATE.NS_ERROR;
		} 
		else 
		{
			list.RemoveAt(0);
			netState = NET_STATE.NS_NONE;
			
			FBData friendData = new FBData();
			GetJson<FBData>(ref(friendData), result.Text);

			// Reset first, so a second fetch does not add to the first one's IDs.
			strFB_FriendsIDs = string.Empty;
			
			for(int i=0; i<friendData.data.Length; i++)
			{
				if(i > 0)
					strFB_FriendsIDs += ":";
				strFB_FriendsIDs = strFB_FriendsIDs + "FB:" + friendData.data[i].id;
			}
		} 
	}
	
	/// <summary>
	/// Stores the profile's id and name so later forms identify the user by Facebook ID.
	/// </summary>
	public void cbMyFacebookInfoDone(FBResult result)
	{
		goBlack.SetActive(false);
		
		if( result.Error != null ) 
		{
			strError = result.Error;
			netState = NET_STATE.NS_ERROR;
		} 
		else 
		{
			list.RemoveAt(0);
			netState = NET_STATE.NS_NONE;
			
			FB_INFO fb_info = new FB_INFO();
			GetJson<FB_INFO>(ref(fb_info), result.Text);

			DataManager.Instance.saveInfo.strFacebookID = fb_info.id;
			DataManager.Instance.saveInfo.strFacebookName = fb_info.name;
			DataManager.Instance.Save();
		} 
	}

	/// <summary>
	/// The result is cleared first, so an error leaves the bonus step nothing to send.
	/// </summary>
	public void cbFacebookInviteDone(FBResult result)
	{
		m_cbFacebookInviteDone_Result = string.Empty;

		Debug.Log ("cbFacebookInviteDone FBResult result = " + result.Text);

		goBlack.SetActive (false);

		if (string.IsNullOrEmpty (result.Error) == false) {

			strError = result.Error;
			netState = NET_STATE.NS_ERROR;
		} else {

			list.RemoveAt (0);
			netState = NET_STATE.NS_NONE;

			m_cbFacebookInviteDone_Result = result.Text;
			// The bonus step is added at the end of the list, so steps already pending run before
			// it.
			list.Add (NET_STATE.NS_FACEBOOK_INVITE_BONUS);
		}
	}

	/// <summary>
	/// Queues the invite bonus step with a fixed result string, running that step without the
	/// dialog.
	/// </summary>
	public void Test()
	{
		m_cbFacebookInviteDone_Result = "{\"request\":\"100000000000001\",\"to\":[\"100000000000002\"]}";
		list.Add (NET_STATE.NS_FACEBOOK_INVITE_BONUS);
	}

	
	/// <summary>
	/// Retry button: back to idle, so the head step runs again.
	/// </summary>
	public void cbErrorYES()
	{
		netState = NET_STATE.NS_NONE;
	}
	
	/// <summary>
	/// Returns to idle with every pending step discarded.
	/// </summary>
	public void cbErrorNO()
	{
		list.Clear();
		netState = NET_STATE.NS_NONE;
	}

	public void cbClientUpdateYES()
	{
		Application.OpenURL(Application.platform == RuntimePlatform.IPhonePlayer ? clientConfig.server_info.redirection_ios : clientConfig.server_info.redirection_android);
	}
//---------------------------------------------------------------------------------

	WWWForm GetWWWForm()
	{
		// Each request carries the same identity and device fields, and the si counter rises with
		// every form built.
		WWWForm wwwform = new WWWForm();
		wwwform.AddField("at_region", at_region);
		wwwform.AddField("si", iSendIndex++);
		wwwform.AddField("tz", TimeZone.CurrentTimeZone.StandardName);
		wwwform.AddField("lang", Application.systemLanguage.ToString());
		wwwform.AddField("device", SystemInfo.deviceUniqueIdentifier);
		wwwform.AddField("os", Application.platform.ToString());
		// A stored Facebook ID makes the uid "FB:" plus that ID with login type eFACEBOOK;
		// otherwise it is "DV:" plus the device identifier.
		if (DataManager.Instance != null  &&
		    DataManager.Instance.saveInfo != null && 
		    DataManager.Instance.saveInfo.strFacebookID != null &&
		    DataManager.Instance.saveInfo.strFacebookID.Length > 0 )
		{
			wwwform.AddField("at_uid", "FB:"+DataManager.Instance.saveInfo.strFacebookID);
			wwwform.AddField("login_type", "eFACEBOOK");
		}
		else
		{
			wwwform.AddField("at_uid", "DV:"+SystemInfo.deviceUniqueIdentifier);
			wwwform.AddField("login_type", "eDEFAULT");
		}
		wwwform.AddField("bv", DataManager.strGameVer);
		// A missing push ID or token is sent as the literal text "null".
		if( Pushwoosh.Instance.HWID == null || 
		    Pushwoosh.Instance.HWID.Length == 0)
			wwwform.AddField("hwid", "null");
		else
			wwwform.AddField("hwid", Pushwoosh.Instance.HWID);
		if( Pushwoosh.Instance.PushToken == null ||
		    Pushwoosh.Instance.PushToken.Length == 0)
			wwwform.AddField("gcm", "null");
		else
			wwwform.AddField("gcm", Pushwoosh.Instance.PushToken);
		return wwwform;
	}
//---------------------------------------------------------------------------------

	public void NetFBLogin()
	{
		// The overlay covers the screen until the login callback hides it.
		goBlack.SetActive(true);
		list.Add( NET_STATE.NS_FACEBOOK_LOGIN );
	}

	/// <summary>
	/// Only queues the fetch; the IDs are sent to the server only by an NS_SERVER_SEND_FRIENDS
	/// step, which the account-change path queues.
	/// </summary>
	public void NetFBFriendList()
	{
		goBlack.SetActive(true);
		list.Add( NET_STATE.NS_FACEBOOK_ME_FRIENDS );
	}

	public void NetFBInvite()
	{
		list.Add( NET_STATE.NS_FACEBOOK_INVITE );

	}

	/// <summary>
	/// Queues the full startup sequence. Config must come first because it sets WWWURL, the data
	/// URLs and the default bet that the later steps read.
	/// </summary>
	public void NetLogin(Action callback)
	{
		cbLogin = callback;

		list.Add(NET_STATE.NS_CLIENT_CONFIG);
		list.Add(NET_STATE.NS_FACEBOOK_INIT);
		list.Add(NET_STATE.NS_LOGIN);
		list.Add(NET_STATE.NS_DATA_CASHSHOP);
		list.Add(NET_STATE.NS_DATA_EXP);
		list.Add(NET_STATE.NS_DATA_GAMELIST);
		list.Add(NET_STATE.NS_LOGIN_DONE);
	}

	/// <summary>
	/// Queues a login after whatever is already pending.
	/// </summary>
	public void NetReLogin()
	{
		list.Add(NET_STATE.NS_LOGIN);
	}

	/// <summary>
	/// The overlay goes up here; the bonus response handler does not hide it.
	/// </summary>
	public void NetBouns()
	{
		goBlack.SetActive(true);
		list.Add(NET_STATE.NS_BOUNS);
	}

	/// <summary>
	/// The bet is stored for the NS_GAME_SPIN step; the callback runs only after a successful
	/// response.
	/// </summary>
	public void NetSpin(int bet, int totalbet, Action callback)
	{
		iBet = bet;
		iTotalBet = totalbet;

		cbSpin = callback;
		
		list.Add(NET_STATE.NS_GAME_SPIN);
	}

	/// <summary>
	/// Queues three steps in order: notify the server, load the bet table, then finish once the
	/// layout is active. The loading text shows only when no loading panel is assigned.
	/// </summary>
	public void NetGameChange()
	{
		goBlack.SetActive(true);
		if( panelLoading == null )
			goBlackText.SetActive(true);

		list.Add(NET_STATE.NS_GAMECHANGE_SERVER);
		list.Add(NET_STATE.NS_DATA_BET);
		
		list.Add (NET_STATE.NS_GAMECHANGE_DONE);
	}

	/// <summary>
	/// The product is kept for the purchase step and the callbacks, which read its name, sid, type
	/// and prices.
	/// </summary>
	public void NetCashShopBuy(CashShop product)
	{
		cashShopProduct = product;
		list.Add(NET_STATE.NS_CASH_SHOP_BUY);
	}
	
	/// <summary>
	/// Queues the admin delete request; its response is only logged before the step is removed.
	/// </summary>
	public void NetCheatUserDelete()
	{
		list.Add(NET_STATE.NS_USER_DELETE);
	}
	
	/// <summary>
	/// Runs only while the main channel is idle. It sets NS_ING itself and starts the request at
	/// once, so the entry it appends is the one NS_CASH_SHOP_BUY_RES removes when the list held
	/// nothing else.
	/// </summary>
	public void NetCheatAddCredit()
	{
		if(netState != NET_STATE.NS_NONE)
			return;

		list.Add(NET_STATE.NS_CASH_SHOP_BUY_RES);
		wForm = GetWWWForm();
		wForm.AddField("sid", "7");
		wForm.AddField("price", "49.99");
		wForm.AddField("perchase", "0");
		wForm.AddField("signature", "0");
		StartCoroutine( NetStartCoroutine(GameManager.instance.GetString(WWWURL, "eSHOP"), wForm, NET_STATE.NS_CASH_SHOP_BUY_RES) );
		netState = NET_STATE.NS_ING;
	}

	/// <summary>
	/// Posts the form and, when done, stores the body and moves netState to the given response
	/// state, or records the error and moves to NS_ERROR.
	/// </summary>
	IEnumerator NetStartCoroutine(string url, WWWForm wwwform, NET_STATE state)
	{
		WWW www = new WWW(url, wwwform);
		yield return www;
		
		if(www.error == null)
		{
			strWWWText = www.text;
			netState = state;
		}
		else
		{
			strError = www.error;
			netState = NET_STATE.NS_ERROR;
		}
	}

	/// <summary>
	/// Same flow for the ping channel. It writes only strWWWText2 and netJackpotPingState, and on
	/// failure keeps no error text.
	/// </summary>
	IEnumerator NetStartCoroutineEx(string url, WWWForm wwwform, NET_STATE state)
	{
		WWW www = new WWW(url, wwwform);
		yield return www;
		
		if(www.error == null)
		{
			strWWWText2 = www.text;
			netJackpotPingState = state;
		}
		else
		{
			netJackpotPingState = NET_STATE.NS_ERROR;
		}
	}

	/// <summary>
	/// GET variant used for config and static data files.
	/// </summary>
	IEnumerator NetStartCoroutine(string url, NET_STATE state)
	{
		WWW www = new WWW(url);
		yield return www;

		if(www.error == null)
		{
			strWWWText = www.text;
			netState = state;
		}
		else
		{
			// When the config download fails, the saved config value is cleared as well before the
			// error is raised.
			if(list[0] == NET_STATE.NS_CLIENT_CONFIG)
			{
				DataManager.Instance.saveInfo.strClientConfig = string.Empty;
				DataManager.Instance.Save();
				strError = www.error;
				netState = NET_STATE.NS_ERROR;
			}
			else
			{
				strError = www.error;
				netState = NET_STATE.NS_ERROR;
			}
		}
	}
//---------------------------------------------------------------------------------
	
	private void XDebugLog(string str) 
	{
	}
}

/// <summary>
/// Steps of the network queue. Most request states have a _RES partner that a coroutine or callback
/// moves to.
/// </summary>
public enum NET_STATE
{
	/// <summary>
	/// Idle: Update takes the next step from the head of the list.
	/// </summary>
	NS_NONE,
	/// <summary>
	/// Waiting for a coroutine, SDK callback, store callback or popup button to set the next state.
	/// </summary>
	NS_ING,
	NS_CLIENT_CONFIG, NS_CLIENT_CONFIG_RES,
	NS_SEVER_DB_CREATE, NS_SEVER_DB_CREATE_RES,
	NS_LOGIN , NS_LOGIN_RES,

	NS_DATA_CASHSHOP, NS_DATA_CASHSHOP_RES,
	NS_DATA_EXP, NS_DATA_EXP_RES,
	NS_DATA_GAMELIST, NS_DATA_GAMELIST_RES,
	NS_DATA_BET, NS_DATA_BET_RES,

	NS_GAMECHANGE_SERVER, 
	NS_GAMECHANGE_SERVER_RES,
	NS_GAMECHANGE_DONE,

	NS_LOGIN_DONE,

	NS_FACEBOOK_INIT, NS_FACEBOOK_INIT_RES,
	NS_FACEBOOK_LOGIN, NS_FACEBOOK_LOGIN_RES,
	NS_FACEBOOK_ME_INFO, NS_FACEBOOK_ME_INFO_RES,
	NS_FACEBOOK_ME_FRIENDS, NS_FACEBOOK_ME_FRIENDS_RES,
	NS_SERVER_SEND_FRIENDS, NS_SERVER_SEND_FRIENDS_RES,
	NS_FACEBOOK_INVITE, NS_FACEBOOK_INVITE_RES,
	NS_FACEBOOK_INVITE_BONUS, NS_FACEBOOK_INVITE_BONUS_RES,
	
	NS_BOUNS, NS_BOUNS_RES,
	NS_GAME_SPIN, NS_GAME_SPIN_RES,
	
	NS_CASH_SHOP_BUY, NS_CASH_SHOP_BUY_RES,
	NS_CASH_SHOP_BUY_GAMESERVER_REQ,

	NS_ERROR,
	
	NS_UPDATE_CLIENT,
	NS_USER_DELETE, NS_USER_DELETE_RES,
	
	NS_JACKPOT_PING, NS_JACKPOT_PING_RES
}
