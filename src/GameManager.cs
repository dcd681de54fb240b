/*
 * Runs the slot machine's shared screen as a single scene component. It holds the credit, win,
 * jackpot and level displays, opens and closes popups, swaps the loaded game prefab, and passes
 * button presses to handlers a game installs through SetMethod. Server data held by NetworkManager
 * arrives through setters such as SetCredit, SetJackpotInfo, ChangeBetMoney and SetTourRecord.
 * Update then does the per-frame work: the jackpot ticker, the tournament prize count-up, the
 * spin-response watchdog and the level-up loop switch. Most popups close by playing "Popup_Close"
 * and are deactivated by an Invoke half a second later.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms.GameCenter;
using UnityEngine.UI;
using System.Text;
using System.Linq;
using JsonFx.Json;
using UnityEngine.Events;

public class GameManager : MonoBehaviour 
{
	private static GameManager _instance = null;

	/// <summary>
	/// Returns the cached instance. If there is none, it uses the first GameManager found in the
	/// scene, and failing that adds one to a new GameObject named "GameManager". A created one has
	/// every inspector reference left unset.
	/// </summary>
	public static GameManager instance 
	{
		get 
		{
			if(_instance == null)
			{
				_instance = FindObjectOfType(typeof(GameManager)) as GameManager;
				if(_instance  == null)
				{
					_instance  = new GameObject("GameManager").AddComponent<GameManager>();
				}
			}
			return _instance;
		}
	}

	/// <summary>
	/// These are set by SetMethod and invoked by the button handlers without a null check, so
	/// SetMethod has to run before a matching button is pressed. actYesNo is set separately by
	/// cbButtonYesNo.
	/// </summary>
	private event Action 				actChangeBet;
	private event Action 				actButtonSpin;
	private event Action 				actButtonSpinLongPress;
	private event Action 				actButtonLvUpStart;
	private event Action 				actButtonJackpotPopupClose;
	private event Action 				actYesNo;

	/// <summary>
	/// Queue of jackpot announcements. Index 0 is the one on screen, and it is removed only when
	/// its slide-out finishes.
	/// </summary>
	private List<JackpotSocketData>		arrJackpotPopup = new List<JackpotSocketData>();
	/// <summary>
	/// Maps game keys to game indices for SetGame(string). Start adds "game_1" to "game_3" as 0 to
	/// 2, so "game_2" loads "Prefab/N002". Any other key throws KeyNotFoundException.
	/// </summary>
	public Dictionary<string, int>		dicGames = new Dictionary<string, int>();

	public Text							textVersion;
	public Text 						textJackpot;
	public Text 						textWin;
	public Text 						textTotalBet;
	public Text 						textCreditTop;
	public Text 						textCredit;
	public Text 						textLevel;
	public Text 						textSnsInviteTitle;
	public Text 						textServerMessage;
	public GameObject 					goLvSlider;

	public Text 						textInfo;
	private decimal						_dmCredit = 0;
	/// <summary>
	/// Each assignment refreshes both credit texts through UpdateTextCredit.
	/// </summary>
	public decimal dmCredit 
	{
		get
		{
			return _dmCredit;
		}
		set 
		{
			_dmCredit = value; 
			UpdateTextCredit();
		}
	}

	public GameObject 					goLayout;
	public GameObject 					goGame;
	private GameObject 					goGameLoad;
	public GameObject[] 				goButtonSpin;
	public GameObject 					goMoreSlots;
	public Transform 					tfMoreSlotsGrid;
	public GameObject 					goCashShop;
	public Transform 					tfCashShopGrid;
	public GameObject 					goOption;
	public GameObject 					goPopupBet;
	public GameObject 					goBonus;
	public GameObject 					goFriend;
	public GameObject 					goServerMessage;
	public GameObject 					goBonusNoti;
	public GameObject 					goNetworkDelay;

	//JACKPOT
	public bool							bJackpotEff = false;		// JACKPOT 이벤트
	public Animation 					aniEventJackpot;
	public Text 						textEventJackpot;
	public float 						fJackpotSum = 0;
	//
	public Animation 					aniEventBigWin;
	public Text 						textEventBigWin;
	//
	public GameObject 					goEvtTourRecord;
	//
	public GameObject					goJackpotPopup;				// JACKPOT POPUP
	public Text							txtJackpotName;
	public Text							txtJackpotPoint;
	//
	public GameObject 					goLvUpGuest;
	public GameObject 					goLvUpFriend;
	/// <summary>
	/// Set once the level-up loop clip has started, so LoopLvUp starts it only once per display.
	/// ShowLvUp and CloseLvUpReal clear it.
	/// </summary>
	private bool 						bLvUpLoop = false;
	//
	public Animation 					aniMenu;
	/// <summary>
	/// True while the top menu is open. Popups that open over it call cbButtonMenu to close it
	/// first.
	/// </summary>
	private bool 						bAniMenu = false;
	//
	private decimal						dmJackpot = 0;
	/// <summary>
	/// Target for the displayed jackpot dmJackpot, which UpdateTextJackpot raises by 1 per frame
	/// until it reaches this value.
	/// </summary>
	private decimal						dmJackpotMax = 0;
	public int							iCurBetMoeny = 0;
	public int							iCurrentGameIndex;
	public GameObject 					goSpinLever;
	public GameObject 					goSpinLeverControl;
	//
	private int							iCurrentJackpotInfo;
	private JackpotInfo[]				jackpotInfo;
	// EFFECT
	public Animation 					aniEffectRight_Jackpot;	
	public Animation 					aniEffectRight_Tournament;
	public Animation 					aniEffectRight_Reel;
	public Animation 					aniEffectRight_Win;
	//
	public Sprite[] 					sprMoreGamesTitle;
	//
	public GameObject					goTopMenuNoti;
	public GameObject					goTopMenuNotiBonus;
	private bool 						bMenuNoti = false;

	//TOUR
	private int 						iTourWinPopupIdx = 0;
	public Image						imgTourFont;
	public Sprite[]						sprTourFont;
	private int							iRatingNum = 0;
	/// <summary>
	/// Rank and prize of each tournament win to announce, keyed 0..n-1 in the order SetTourRecord
	/// found them. iTourWinPopupIdx selects the one on screen.
	/// </summary>
	Dictionary<int, int> 				dicRecordRank = new Dictionary<int, int>();
	Dictionary<int, int> 				dicRecordScore = new Dictionary<int, int>();
	//
	private int 						iGameMax = 4;

	public Button[]						btnDisable;

	private bool 						bJackpotpopupAni = false;
	private bool 						bAniShowTourRecord = false;
	/// <summary>
	/// 10 means idle. ShowTourRecord sets it to 0, and Update then uses it as the count-up
	/// fraction.
	/// </summary>
	private float						fTourTimeDelay = 10.0f;
	/// <summary>
	/// 100 means the spin watchdog is parked. CheckSpinTime(true) sets it to 0 to start timing.
	/// </summary>
	private float						fCheckSpinDelay = 100.0f;
	/// <summary>
	/// Jackpot text colors for iRatingNum 0, 1 and 2 (Low, Mid, anything else).
	/// </summary>
	private Color 						textColorLow = new Color(0 / 255f, 232 / 255f, 254 / 255f);
	private Color						textColorMid = new Color(189 / 255f, 253 / 255f, 0 / 255f);
	private Color 						textColorHigh = new Color(253 / 255f, 142 / 255f, 0 / 255f);

	public Text							textYesNo;
	public GameObject					goYesNo;

	/// <summary>
	/// True while the network error popup raised by UpdateSpinTime is showing, so CheckSpinTime
	/// hides it when a response arrives.
	/// </summary>
	private bool						_bDelaySpinCheck = false;

	private long						lScore = 0;

	private string 						strLv = string.Empty;
	private string 						strMyExp = string.Empty;

	/// <summary>
	/// Scratch values shared by GetNumChange and GetNumChangeEx.
	/// </summary>
	private decimal						dmNumShort = 0;
	private int 						iNumUnitIdx = 0;

	private StringBuilder				sb = new StringBuilder();
	/// <summary>
	/// Unit suffix per dropped digit group. Index 0 means thousands.
	/// </summary>
	private string[] 					strNumUnit = new string[4]{"k", "m", "b", "t"};


	/// <summary>
	/// Runs before any Start. It initialises IAP, hides goLayout, sets the Pushwoosh codes and
	/// subscribes the three push callbacks below.
	/// </summary>
	void Awake()
	{
		AndroidManager.Instance.initIAP_Unity();

		goLayout.SetActive(false);

		Pushwoosh.ApplicationCode = "YOUR_PUSHWOOSH_APP_CODE";
		Pushwoosh.GcmProjectNumber = "YOUR_GCM_PROJECT_NUMBER";

		Pushwoosh.Instance.OnRegisteredForPushNotifications += OnRegisteredForPushNotifications;
		Pushwoosh.Instance.OnFailedToRegisteredForPushNotifications += OnFailedToRegisteredForPushNotifications;
		Pushwoosh.Instance.OnPushNotificationsReceived += OnPushNotificationsReceived;
	}


	void Start () 
	{
		// Builds iGameMax (4) entries, so sprMoreGamesTitle needs at least four sprites.
		SetMoreGames();
		//
		bJackpotEff = false;
		bMenuNoti = false;
		fTourTimeDelay = 10.0f;
		iTourWinPopupIdx = 0;
		bLvUpLoop = false;
		goOption.SetActive(false);
		goPopupBet.SetActive(false);
		//
		dicGames.Add("game_1", 0);
		dicGames.Add("game_2", 1);
		dicGames.Add("game_3", 2);
		//
		aniMenu.Play("Top_Menu_Idle");
	}


	/// <summary>
	/// Every frame it advances the tournament count-up, the jackpot ticker and the spin watchdog,
	/// and switches the level-up panel to its loop.
	/// </summary>
	void Update () 
	{
		//TOUR
		if(fTourTimeDelay < 1.2f && fTourTimeDelay != 10.0f) 
		{
			// Runs while a record count-up is active; 10 is excluded as the idle value. The shown
			// prize is Lerp(0, prize, t) floored with commas, and t is clamped to 1 so it settles
			// on the full prize. For example, prize 5000 at t 0.5 shows "2,500".
			if(fTourTimeDelay > 1.0f) fTourTimeDelay = 1.0f;
			if(dicRecordScore.Count > iTourWinPopupIdx) {
				goEvtTourRecord.transform.FindChild("Text_Money").gameObject.GetComponent<Text>().text = SetComma(Mathf.Floor(Mathf.Lerp(0, dicRecordScore[iTourWinPopupIdx],fTourTimeDelay)).ToString());
			}
			fTourTimeDelay += Time.deltaTime;
		}
		// After the start clip ends, the looping clip plays once. The flag keeps it from being
		// restarted each frame.
		if(bAniShowTourRecord && !goEvtTourRecord.GetComponent<Animation>().isPlaying) 
		{
			bAniShowTourRecord = false;
			goEvtTourRecord.GetComponent<Animation>().Play("Ani_Record_loof");
		}

		UpdateTextJackpot();

		UpdateSpinTime();

		// LoopLvUp is only needed while a level-up panel is visible.
		if(goLvUpFriend.activeInHierarchy || goLvUpGuest.activeInHierarchy) 
		{
			LoopLvUp();
		}
	}

	/// <summary>
	/// Needs saveInfo to be loaded. Otherwise it logs an error and leaves push registration as it
	/// was.
	/// </summary>
	public void SetNotification() 
	{
		if(DataManager.Instance.saveInfo == null) 
		{
			Debug.LogError("SetNotification DataManager.Instance.saveInfo==null");
			return;
		}

		if(!DataManager.Instance.saveInfo.bNotification ) 
		{
			Pushwoosh.Instance.UnregisterForPushNotifications();
		}
		else 
		{
			Pushwoosh.Instance.RegisterForPushNotifications();
		}
	}

	/// <summary>
	/// Raises the displayed jackpot by 1 per frame until it reaches dmJackpotMax, so the 3000 gap
	/// that SetJackpotIndex leaves takes 3000 frames. A target below the shown value leaves the
	/// shown value where it is. The color follows iRatingNum and stays unchanged for other values.
	/// </summary>
	private void UpdateTextJackpot() 
	{
		if(dmJackpot < dmJackpotMax) dmJackpot += 1;
		textJackpot.text = dmJackpot.ToString();

		if(iRatingNum == 0) 
		{
			textJackpot.color = textColorLow;
		}
		else if(iRatingNum == 1) 
		{
			textJackpot.color = textColorMid;
		}
		else if(iRatingNum == 2) 
		{
			textJackpot.color = textColorHigh;
		}
	}

	/// <summary>
	/// decimal.Parse throws FormatException on text that isn't a number.
	/// </summary>
	public void SetCredit(string _credit)
	{
		dmCredit = decimal.Parse(_credit);
	}

	/// <summary>
	/// Shortens the win to fit 10 characters through GetNumChange.
	/// </summary>
	public void UpdateTextWin(decimal iWin) 
	{
		textWin.text =  GetNumChange(10, iWin);
	}

	/// <summary>
	/// The top bar allows 15 characters and the other credit text 11, so the same credit can show
	/// shortened in one and in full in the other.
	/// </summary>
	public void UpdateTextCredit() 
	{
		textCreditTop.text =  GetNumChange(15, dmCredit);
		textCredit.text = GetNumChange(11,dmCredit);
	}

	public void UpdateTextLevel(string lv) 
	{
		textLevel.text = lv;
	}

	/// <summary>
	/// Stores lv and myExp so UpdateExpSliderBeforehand can add to them later. The slider shows
	/// progress within the current level. At level 1 it is exp / data[0].exp_total. Otherwise it is
	/// (exp − data[lv−2].exp_total) / data[lv−1].exp_for_level_up. Example: level 3, exp 250,
	/// data[1].exp_total 200 and data[2].exp_for_level_up 100 give 0.5. Nothing moves while expRES
	/// is null.
	/// </summary>
	public void UpdateExpSlider(string lv, string myExp) 
	{
		strLv = lv;
		strMyExp = myExp;

		if(NetworkManager.instance.expRES != null) {
			decimal lvNum = Convert.ToDecimal(Convert.ToInt64(lv))-1;
			decimal myExpNum = Convert.ToDecimal(Convert.ToInt64(myExp));
			decimal myExpPercent = 0;
			if(lvNum == 0) myExpPercent = myExpNum / NetworkManager.instance.expRES.data[(int)lvNum].exp_total;
			else {
				decimal nowExp = myExpNum - NetworkManager.instance.expRES.data[(int)lvNum-1].exp_total;
				decimal nextExp = NetworkManager.instance.expRES.data[(int)lvNum].exp_for_level_up;
				myExpPercent = nowExp / nextExp;
			}
		goLvSlider.GetComponent<Slider>().value = (float)Convert.ToDouble(myExpPercent);
		}
	}

	/// <summary>
	/// Predicts a spin's exp before the server replies as 10 + totalbet/2, using integer division,
	/// so a bet of 25 adds 22. strMyExp starts empty, and Convert.ToDecimal throws on it, so
	/// UpdateExpSlider must have run first.
	/// </summary>
	public void UpdateExpSliderBeforehand(int _totalbet) 
	{
		decimal expBeforehand = 10 + (_totalbet / 2);
		UpdateExpSlider(strLv, Convert.ToString(Convert.ToDecimal(strMyExp) + expBeforehand));
	}

	// BONUS
	public void SetDailyBonusInfo(TBL_User _tblUser) 
	{
		Popup_BonusRewards.instance.SetBonusRewardsInfo(_tblUser);
	}

	public void GetServerTime(string _strServerTime) 
	{
		Popup_BonusRewards.instance.SetServerTime(_strServerTime);
	}
	//


	//JACKPOP
	public void SetJackpotInfo(JackpotInfo[] ji) 
	{
		// Resets the ping timer to its maximum, stores the tiers and retargets the ticker from the
		// current tier. dmJackpot is left alone, so the display keeps counting from where it is.
		NetworkManager.instance.fPingTimeDelay = NetworkManager.instance.fPingTimeDelayMax;
		jackpotInfo = ji;
		dmJackpotMax = decimal.Parse(this.jackpotInfo[iCurrentJackpotInfo].jackpot_credit);
	}

	/// <summary>
	/// Picks the first tier in array order whose bet_limit is at least the current bet. For
	/// example, limits 100, 500 and 1000 with a bet of 300 give index 1. If no tier matches, the
	/// previous index and target stay. When the target exceeds 3000, the display jumps to 3000
	/// below it so the ticker has a short run to count.
	/// </summary>
	public void SetJackpotIndex() 
	{
		if(jackpotInfo == null) return;
		for (int i = 0; i < this.jackpotInfo.Length; i++) 
		{
			if(this.jackpotInfo[i].bet_limit >= this.iCurBetMoeny) 
			{
				this.iCurrentJackpotInfo = i;
				dmJackpotMax = decimal.Parse(this.jackpotInfo[i].jackpot_credit);
				if(dmJackpotMax - 3000 > 0) dmJackpot = dmJackpotMax - 3000;
				break;
			}
		}
	}

	/// <summary>
	/// Queues the announcement. If one is already animating, StartAniJackpotPopup returns and the
	/// new one waits for CompleteJackpotPopup.
	/// </summary>
	public void SetJackpotPopup(JackpotSocketData _data) 
	{
		arrJackpotPopup.Add(_data);
		StartAniJackpotPopup();
	}

	/// <summary>
	/// Shows the head of the queue and sets the flag so no second animation starts meanwhile. It
	/// resets the popup to local y 760 and slides it down over 1 s. iTween then calls
	/// CompleteJackpotPopupDown on this GameObject.
	/// </summary>
	void StartAniJackpotPopup() 
	{
		if(arrJackpotPopup.Count == 0) return;

		if(bJackpotpopupAni) return;

		SoundManager.Instance.SoundPlaySE("c_newsfeed_normal");

		bJackpotpopupAni = true;

		JackpotSocketData _data = arrJackpotPopup[0];
		goJackpotPopup.transform.localPosition = new Vector3(0, 760, 0);
		goJackpotPopup.transform.localScale = Vector3.one;
		txtJackpotName.text = "NameName";
		txtJackpotPoint.text = SetComma(_data.jackpot_user_credit);

		iTween.MoveBy(goJackpotPopup, iTween.Hash("y", -1.85f, "easeType", "easeInOutExpo", "time", 1f, "isLocal", true, "onComplete", "CompleteJackpotPopupDown", "onCompleteTarget", gameObject));
		goJackpotPopup.SetActive(true);
	}

	/// <summary>
	/// Second leg: after a 1 s pause it moves back up by 2 over 1 s, a little further than the 1.85
	/// descent, and then calls CompleteJackpotPopup.
	/// </summary>
	void CompleteJackpotPopupDown()
	{
		iTween.MoveBy(goJackpotPopup, iTween.Hash("y", 2, "easeType", "easeInOutExpo", "delay", 1, "time", 1f, "isLocal", true, "onComplete", "CompleteJackpotPopup", "onCompleteTarget", gameObject));
	}


	/// <summary>
	/// Clears the flag before removing the finished entry so that StartAniJackpotPopup is not
	/// blocked when it starts the next one.
	/// </summary>
	void CompleteJackpotPopup() 
	{
		goJackpotPopup.SetActive(false);
		bJackpotpopupAni = false;
		if(arrJackpotPopup.Count != 0) 
		{
			arrJackpotPopup.RemoveAt(0);
			if(arrJackpotPopup.Count != 0) StartAniJackpotPopup();
		}
	}
	//


	bool CheckId(string _uid) 
	{
		// The local user id is "FB:" plus the stored Facebook id when there is one, otherwise
		// "DV:" plus the device id. It is compared ordinally with the uid from the server, and
		// saveInfo must not be null.
		string id = string.Empty;
		if(DataManager.Instance.saveInfo.strFacebookID.Length > 0) id = "FB:"+DataManager.Instance.saveInfo.strFacebookID;
		else id = "DV:"+SystemInfo.deviceUniqueIdentifier;
		return id.Equals(_uid);
	}

	//TOUR
	public void SetTourRecord(TournamentRES TourRes) 
	{
		// Collects this user's entries ranked 3 or better whose score is not the text "0", across
		// every tournament, under keys 0, 1, 2 and so on. It then shows the first one. Rank and
		// prize are read from rank[j], using the same j as the matched user_score entry.
		dicRecordRank.Clear(); dicRecordScore.Clear();
		iTourWinPopupIdx = 0;
		bAniShowTourRecord = false;
		int idx = 0;
		for(int i=0; i<TourRes.list.Length; i++) 
		{
			for(int j=0; j<TourRes.list[i].user_score.Length; j++) 
			{
				if(CheckId(TourRes.list[i].user_score[j].at_uid) && TourRes.list[i].user_score[j].rank<=3 && !TourRes.list[i].user_score[j].score.Equals("0")) 
				{
					dicRecordRank.Add(idx, TourRes.list[i].rank[j].rank);
					dicRecordScore.Add(idx, TourRes.list[i].rank[j].prize);
					idx++;
				}
			}
		}
		if(idx > 0) ShowTourRecord();
	}

	/// <summary>
	/// Restarts the count-up at 0, plays the start clip and flags Update to switch to the loop. For
	/// rank 1 to 3 only the child named after the rank is shown and "e_win_tor0"+rank plays, so
	/// rank 2 shows child "2" with "e_win_tor02".
	/// </summary>
	public void ShowTourRecord() 
	{
		fTourTimeDelay = 0.0f;
		goEvtTourRecord.SetActive(true);
		goEvtTourRecord.transform.FindChild("Text_Money").gameObject.GetComponent<Text>().text = "0";
		goEvtTourRecord.GetComponent<Animation>().Play("Ani_Record_start");
		bAniShowTourRecord = true;
		if(dicRecordRank.Count < iTourWinPopupIdx) return;
		int rank = dicRecordRank[iTourWinPopupIdx];

		if(rank <= 3) 
		{
			SoundManager.Instance.SoundPlaySE("e_win_tor0"+rank);

			for(int i=0; i<3; i++) 
			{
				if((rank-1) == i) goEvtTourRecord.transform.FindChild((i+1).ToString()).gameObject.SetActive(true);
				else goEvtTourRecord.transform.FindChild((i+1).ToString()).gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Clearing bAniShowTourRecord stops Update from replacing the end clip with the loop. After 1
	/// s, CheckShowTourRecord hides the panel and moves to the next record.
	/// </summary>
	public void cbButtonCloseTourRecord() 
	{
		bAniShowTourRecord = false;
		goEvtTourRecord.GetComponent<Animation>().Play("Ani_Record_end");
		Invoke ("CheckShowTourRecord", 1);
	}

	/// <summary>
	/// Advances to the next record while any remain. After the last one the panel stays hidden.
	/// </summary>
	void CheckShowTourRecord() 
	{
		goEvtTourRecord.SetActive(false);
		iTourWinPopupIdx++;
		if(iTourWinPopupIdx < dicRecordRank.Count) ShowTourRecord();
	}
	//


	public void SetMethod(Action spin, Action longPress, Action changeBet, Action buttonLvUpStart, Action _cbButtonJackpotPopupClose) 
	{
		// Assigning replaces each handler rather than adding to it, so handlers from a previously
		// loaded game don't pile up.
		actButtonSpin = null; actButtonSpin = spin;
		actButtonSpinLongPress = null; actButtonSpinLongPress = longPress;
		actChangeBet = null; actChangeBet = changeBet;
		actButtonLvUpStart = null; actButtonLvUpStart = buttonLvUpStart;
		actButtonJackpotPopupClose = null; actButtonJackpotPopupClose = _cbButtonJackpotPopupClose;
	}

	/// <summary>
	/// The last of the iGameMax entries gets no click listener. id is copied on each pass because
	/// the lambda would otherwise capture the shared loop variable and every button would see its
	/// final value.
	/// </summary>
	private void SetMoreGames() 
	{
		for(int i = 0; i< iGameMax; i++) 
		{
			GameObject goItem = Instantiate(Resources.Load("Prefab/Item_MoreSlots")) as GameObject;
			goItem.transform.SetParent(tfMoreSlotsGrid);
			goItem.transform.localPosition = Vector3.zero;
			goItem.transform.localScale = Vector3.one;

			goItem.GetComponent<Item_MoreSlots>().imageIcon.sprite = sprMoreGamesTitle[i];

			if(i < iGameMax-1) {
			int id = i;
			goItem.GetComponent<Button>().onClick.AddListener(
				() => {cbButtonItem_MoreSlots(id);}
			);
			}
		}
	}

	/// <summary>
	/// Adds one item per entry that is active and of type "eST_NORMAL", appending to whatever the
	/// grid already holds. _shop is declared inside the loop, so each buy button keeps its own
	/// entry. Credit values that aren't integers display as empty text through SetComma.
	/// </summary>
	public void SetCashShop() 
	{
		for(int i=0; i<NetworkManager.instance.cashShopRES.data.Length; i++) 
		{
			if(NetworkManager.instance.cashShopRES.data[i].is_active.Equals("0")) continue;
			if(!NetworkManager.instance.cashShopRES.data[i].type.Equals("eST_NORMAL")) continue;

			GameObject goItem = Instantiate(Resources.Load("Prefab/Item_Hotdeal")) as GameObject;
			goItem.transform.SetParent(tfCashShopGrid);
			goItem.transform.localPosition = Vector3.zero;
			goItem.transform.localScale = Vector3.one;

			goItem.GetComponent<Item_Hotdeal0>().textBuy.text = "$"+NetworkManager.instance.cashShopRES.data[i].price;
			goItem.GetComponent<Item_Hotdeal0>().textSale.text = SetComma(NetworkManager.instance.cashShopRES.data[i].original_credit);
			goItem.GetComponent<Item_Hotdeal0>().textReward.text = SetComma(NetworkManager.instance.cashShopRES.data[i].credit);

			CashShop _shop = NetworkManager.instance.cashShopRES.data[i];
			goItem.GetComponent<Item_Hotdeal0>().btnBuy.onClick.AddListener(
				() => {cbButtonCashShopSelected(_shop);}
			);
		}
	}

	//MORE SLOTS

	public void cbButtonMoreSlots() 
	{
		// Enables every entry, then disables the current game's. This relies on grid child order
		// matching game indices, which SetMoreGames builds in that order.
		SoundManager.Instance.SoundPlaySE("c_popup_normal");
		goMoreSlots.SetActive (true);
		for(int i = 0; i < tfMoreSlotsGrid.childCount; i++) 
		{
			tfMoreSlotsGrid.GetChild(i).GetComponent<Button>().interactable = true;
		}
		tfMoreSlotsGrid.GetChild(iCurrentGameIndex).GetComponent<Button>().interactable = false;

		if(bAniMenu) cbButtonMenu();
	}
	//

	public void ChangeBet() 
	{
		// Refreshes the tournament view and then runs the current game's bet-change handler.
		TournamentScript.instance.TournamentInfoRenewView();
		actChangeBet.Invoke();
	}

	/// <summary>
	/// The rating of the betInfo entry whose bet matches maps "Low" to 0, "Mid" to 1 and anything
	/// else to 2. That value picks the jackpot color and tournament font. With no match the
	/// previous rating stays. iCurBetMoeny is set first because SetJackpotIndex reads it.
	/// </summary>
	public void ChangeBetMoney(int _betMoney) 
	{
		iCurBetMoeny = _betMoney;
		for(int i=0; i<NetworkManager.instance.gameBetRES.betInfo.Length; i++) 
		{
			if(NetworkManager.instance.gameBetRES.betInfo[i].bet == iCurBetMoeny) 
			{
				string _rating = NetworkManager.instance.gameBetRES.betInfo[i].rating;

				iRatingNum = 0;
				if(_rating.Equals("Low")) iRatingNum = 0;
				else if(_rating.Equals("Mid")) iRatingNum = 1;
				else iRatingNum = 2;

				imgTourFont.sprite = sprTourFont[iRatingNum];
			}
		}
		SetJackpotIndex();
		TournamentScript.instance.ReloadWaitArea();
		ChangeBet();
	}

	public void cbButtonJackpotPopupClose()
	{
		actButtonJackpotPopupClose.Invoke();
	}

	/// <summary>
	/// Fires only while the first spin button is interactable.
	/// </summary>
	public void cbButtonSpinLongPress() 
	{
		if(goButtonSpin[0].GetComponent<Button>().interactable) actButtonSpinLongPress.Invoke();
	}
	
	/// <summary>
	/// A normal spin needs the first spin button to be interactable. When goButtonSpin[1] is
	/// showing, the long-press handler also runs, whatever the first button's state.
	/// </summary>
	public void cbButtonSpin() 
	{
		if(goButtonSpin[0].GetComponent<Button>().interactable) 
		{
			SoundManager.Instance.SoundPlaySE("e_btn_spin");
			actButtonSpin.Invoke();
		}
		if(goButtonSpin[1].activeInHierarchy)
			actButtonSpinLongPress.Invoke();
	}

	/// <summary>
	/// true starts the watchdog at 0 and false parks it at 100. Either way it hides the delay
	/// indicator and any error popup the watchdog raised.
	/// </summary>
	public void CheckSpinTime(bool _isStartSpin) 
	{
		if(_isStartSpin) {
			fCheckSpinDelay = 0.0f;
		} else {
			fCheckSpinDelay = 100.0f;
		}

		if(goNetworkDelay.activeInHierarchy) goNetworkDelay.SetActive(false);

		if(_bDelaySpinCheck) 
		{
			PopupManager.Instance.rtPopup.gameObject.SetActive(false);
			_bDelaySpinCheck = false;
		}
	}

	/// <summary>
	/// After 10 s without a response the delay indicator appears. The else-if is reached only once
	/// the indicator is active, so past 20 s the retry popup opens, unless another popup is already
	/// up, and the timer parks at 100. Example: the indicator appears at about 10 s and the popup
	/// at about 20 s.
	/// </summary>
	void UpdateSpinTime() 
	{
		if(fCheckSpinDelay != 100.0f) 
		{
			fCheckSpinDelay += Time.deltaTime;
			if(fCheckSpinDelay > 10.0f && !goNetworkDelay.activeInHierarchy) 
			{
				goNetworkDelay.SetActive(true);	
			}
			else if(fCheckSpinDelay > 20.0f) 
			{
				if(!PopupManager.Instance.rtPopup.gameObject.activeInHierarchy) 
				{
					PopupManager.Instance.ViewPopup("Network Error!!.", "Cannot connect to game server.\nPlease check internet connection and then retry again.", "RETRY", cbErrorDelaySpinRetry);
					_bDelaySpinCheck = true;
				}
				fCheckSpinDelay = 100.0f;
			}
		}
	}

	/// <summary>
	/// Restarts timing from 0, so a further 20 s without a response raises the popup again.
	/// </summary>
	void cbErrorDelaySpinRetry() 
	{
		fCheckSpinDelay = 0.0f;
	}

	/// <summary>
	/// Closes an open menu first. The lever control is toggled inside the loop, so with an empty
	/// btnDisable it keeps its current state.
	/// </summary>
	public void DisableBtn(bool _disable) 
	{
		if(_disable) 
		{
			if(bAniMenu) {
				cbButtonMenu();
			}

			for(int i=0; i<btnDisable.Length; i++) 
			{
				btnDisable[i].animator.Play("Disabled");
				btnDisable[i].interactable = false;
				goSpinLeverControl.SetActive(false);
			}
		}
		else 
		{
			for(int i=0; i<btnDisable.Length; i++) 
			{
				btnDisable[i].animator.Play("Normal");
				btnDisable[i].interactable = true;
				goSpinLeverControl.SetActive(true);
			}
		}

	}



	///////////////////////////////////////////////////////////////////////////////////////////////////

	public void cbButtonItem_MoreSlots(int i) 
	{
		// Loads the chosen game; SetGame also hides the More Slots panel.
		SoundManager.Instance.SoundPlaySE("c_btn_normal");
		SetGame(i);
	}

	/// <summary>
	/// Deactivation waits 0.5 s so the close clip can play.
	/// </summary>
	public void cbButtonMoreSlotsClose() 
	{
		SoundManager.Instance.SoundPlaySE("c_btn_normal");
		goMoreSlots.GetComponent<Animator>().Play("Popup_Close");
		Invoke("CloseMoreSlots", 0.5f);
	}

	void CloseMoreSlots() 
	{
		goMoreSlots.SetActive (false);
	}

	/// <summary>
	/// Throws KeyNotFoundException for a key not added to dicGames.
	/// </summary>
	public void SetGame(string str) 
	{
		SetGame(dicGames[str]);
	}

	/// <summary>
	/// Loads "Prefab/N" plus index+1 as three digits, so 0 becomes "Prefab/N001". The new game is
	/// placed as the first sibling so UI siblings draw over it. It is instantiated before the old
	/// game is destroyed, and then the server is told of the change.
	/// </summary>
	public void SetGame(int i) 
	{
		goGameLoad = Instantiate(Resources.Load("Prefab/N" + (i+1).ToString("D3"))) as GameObject;
		goGameLoad.transform.SetParent(transform);
		goGameLoad.transform.localPosition = Vector3.zero;
		goGameLoad.transform.localScale = Vector3.one;
		goGameLoad.transform.SetAsFirstSibling();

		if(goGame != null) 
		{
			Destroy(goGame);
		}

		goGame = goGameLoad;
		iCurrentGameIndex = i;

		goMoreSlots.SetActive(false);

		NetworkManager.instance.NetGameChange();
	}

	//
	public void cbButtonMenu() 
	{
		// Opening hides the closed-menu badge and closing hides the open-menu badge. After 0.2 s,
		// DelayTopMenuNoti shows the badge for the new state if bMenuNoti is set.
		SoundManager.Instance.SoundPlaySE("c_btn_normal");
		if(!bAniMenu) 
		{
			//
			bAniMenu = true;
			aniMenu.Play("Top_Menu_Open");
			if(goTopMenuNoti.activeInHierarchy) goTopMenuNoti.SetActive(false);
		}
		else 
		{
			bAniMenu = false;
			aniMenu.Play("Top_Menu_Close");
			if(goTopMenuNotiBonus.activeInHierarchy) goTopMenuNotiBonus.SetActive(false);
		}

		Invoke("DelayTopMenuNoti", 0.2f);
	}

	void DelayTopMenuNoti() 
	{
		if(bAniMenu) 
		{
			if(!goTopMenuNotiBonus.activeInHierarchy && bMenuNoti) goTopMenuNotiBonus.SetActive(true);
		}
		else 
		{
			if(!goTopMenuNoti.activeInHierarchy && bMenuNoti) goTopMenuNoti.SetActive(true);
		}
	}
	//

	//OPTION
	public void cbButtonOption() 
	{
		// Closing saves the data before the close clip plays.
		if(goOption.activeInHierarchy) 
		{
			SoundManager.Instance.SoundPlaySE("c_btn_normal");
			DataManager.Instance.Save();
			goOption.GetComponent<Animator>().Play("Popup_Close");
			Invoke("CloseOption", 0.5f);
		} 
		else 
		{
			SoundManager.Instance.SoundPlaySE("c_popup_normal");
			goOption.SetActive(true);
			goOption.GetComponent<Popup_Option>().ShowOptionInit();
		}
	}

	void CloseOption() 
	{
		goOption.SetActive(false);
	}
	//

	//BET
	public void cbButtonPopupBet() 
	{
		// This popup toggles with no close animation or delay.
		if(goPopupBet.activeInHierarchy) 
		{
			SoundManager.Instance.SoundPlaySE("c_btn_normal");
			goPopupBet.SetActive(false);
		} else {
			SoundManager.Instance.SoundPlaySE("c_popup_normal");
			goPopupBet.SetActive(true);
			goPopupBet.GetComponent<Popup_Bet>().OpenBetPopup();

			if(bAniMenu) cbButtonMenu();
		}
	}
	//

	//CASH SHOP
	public void cbButtonPopupCashShop() 
	{
		// Opening closes the top menu if it is open. Closing goes through the same 0.5 s delayed
		// CloseCashShop as cbButtonCashShopClose.
		if(goCashShop.activeInHierarchy) 
		{
			SoundManager.Instance.SoundPlaySE("c_btn_normal");
			goCashShop.GetComponent<Animator>().Play("Popup_Close");
			Invoke("CloseCashShop", 0.5f);
		} else {
			SoundManager.Instance.SoundPlaySE("c_popup_normal");
			goCashShop.SetActive(true);
			if(bAniMenu) cbButtonMenu();
		}
	}

	/// <summary>
	/// Starts a purchase of the chosen entry through NetworkManager.
	/// </summary>
	public void cbButtonCashShopSelected(CashShop _shop) 
	{
		SoundManager.Instance.SoundPlaySE("c_btn_normal");
		NetworkManager.instance.NetCashShopBuy(_shop);
	}

	public void cbButtonCashShopClose() 
	{
		SoundManager.Instance.SoundPlaySE("c_btn_normal");
		goCashShop.GetComponent<Animator>().Play("Popup_Close");
		Invoke("CloseCashShop", 0.5f);
	}

	void CloseCashShop() 
	{
		goCashShop.SetActive(false);
	}
	//

	//BONUS
	public void cbButtonBonus() 
	{
		// ShowBonusRewardsPopup is called on the Popup_BonusRewards of goBonus's parent.
		if(goBonus.activeInHierarchy) 
		{
			SoundManager.Instance.SoundPlaySE("c_btn_normal");
			goBonus.SetActive(false);
		} 
		else 
		{
			SoundManager.Instance.SoundPlaySE("c_popup_normal");
			goBonus.SetActive(true);
			goBonus.transform.parent.gameObject.GetComponent<Popup_BonusRewards>().ShowBonusRewardsPopup();
		}
	}

	/// <summary>
	/// Sets the "Event" child on the bonus button and stores the flag. It shows the badge matching
	/// the menu state, goTopMenuNoti when closed and goTopMenuNotiBonus when open, or hides both.
	/// </summary>
	public void NotiBonus(bool _noti) 
	{
		if(goBonusNoti.transform.FindChild("Event").gameObject.activeInHierarchy != _noti) 
		{
			goBonusNoti.transform.FindChild("Event").gameObject.SetActive(_noti);
		}
		bMenuNoti = _noti;
		if(bMenuNoti) 
		{
			if(!goTopMenuNoti.activeInHierarchy && !bAniMenu) goTopMenuNoti.SetActive(true);
			if(!goTopMenuNotiBonus.activeInHierarchy && bAniMenu) goTopMenuNotiBonus.SetActive(true);
		}
		else 
		{
			if(goTopMenuNoti.activeInHierarchy) goTopMenuNoti.SetActive(false);
			if(goTopMenuNotiBonus.activeInHierarchy) goTopMenuNotiBonus.SetActive(false);
		}
	}

	public void cbButtonBonusClose() 
	{
		SoundManager.Instance.SoundPlaySE("c_btn_normal");
		goBonus.SetActive(false);
	}
	//

	//YESNO
	public void cbButtonYesNo(string title, Action actYes) 
	{
		// Works as a toggle. If the panel is open it closes it and drops the pending action.
		// Otherwise it stores actYes and opens the panel with the title.
		if(goYesNo.activeInHierarchy) 
		{
			actYesNo = null;
			SoundManager.Instance.SoundPlaySE("c_btn_normal");
			goYesNo.GetComponent<Animator>().Play("Popup_Close");
			Invoke("CloseYesNo", 0.5f);
		} 
		else 
		{
			actYesNo = actYes;

			textYesNo.text = title;
			SoundManager.Instance.SoundPlaySE("c_popup_normal");
			goYesNo.SetActive(true);
		}
	}

	/// <summary>
	/// actYesNo is kept, so CloseYesNo runs it 0.5 s later, after the panel is hidden.
	/// </summary>
	public void cbButtonYesNo_Yes() 
	{
		SoundManager.Instance.SoundPlaySE("c_btn_normal");
		goYesNo.GetComponent<Animator>().Play("Popup_Close");
		Invoke("CloseYesNo", 0.5f);
	}

	/// <summary>
	/// Clearing actYesNo means CloseYesNo hides the panel without running anything.
	/// </summary>
	public void cbButtonYesNo_No() 
	{
		actYesNo = null;
		SoundManager.Instance.SoundPlaySE("c_btn_normal");
		goYesNo.GetComponent<Animator>().Play("Popup_Close");
		Invoke("CloseYesNo", 0.5f);
	}

	/// <summary>
	/// The stored action runs only after the panel is inactive.
	/// </summary>
	void CloseYesNo() 
	{
		goYesNo.SetActive(false);
		if(actYesNo != null) actYesNo.Invoke();
	}
	//

	//FRIEND
	public void cbButtonFriend() 
	{
		// The title shows sns_invite_bonus from client config inside a rich-text size tag.
		if(goFriend.activeInHierarchy) 
		{
			SoundManager.Instance.SoundPlaySE("c_btn_normal");
			goFriend.GetComponent<Animator>().Play("Popup_Close");
			Invoke("CloseFriend", 0.5f);
		} 
		else 
		{
			textSnsInviteTitle.text = "Invite Friends\n<size=20>("+NetworkManager.instance.clientConfig.setting.sns_invite_bonus+" credits)</size>";
			SoundManager.Instance.SoundPlaySE("c_popup_normal");
			goFriend.SetActive(true);
		}
	}

	public void cbButtonFriendClose() 
	{
		SoundManager.Instance.SoundPlaySE("c_btn_normal");
		goFriend.GetComponent<Animator>().Play("Popup_Close");
		Invoke("CloseFriend", 0.5f);
	}

	void CloseFriend() 
	{
		goFriend.SetActive(false);
	}
	//

	//FRIEND
	public void cbButtonServerMessage(string serverMessage) 
	{
		// Opens with the given text, or closes when already open, in which case the text argument
		// is ignored.
		if(goServerMessage.activeInHierarchy) 
		{
			SoundManager.Instance.SoundPlaySE("c_btn_normal");
			goServerMessage.GetComponent<Animator>().Play("Popup_Close");
			Invoke("CloseServerMessage", 0.5f);
		} 
		else 
		{
			textServerMessage.text = serverMessage;
			SoundManager.Instance.SoundPlaySE("c_popup_normal");
			goServerMessage.SetActive(true);
		}
	}

	public void cbButtonServerMessageClose() 
	{
		SoundManager.Instance.SoundPlaySE("c_btn_normal");
		goServerMessage.GetComponent<Animator>().Play("Popup_Close");
		Invoke("CloseServerMessage", 0.5f);
	}

	void CloseServerMessage() 
	{
		goServerMessage.SetActive(false);
	}
	//

	public void cbButtonFriendFacebook() 
	{
		// When not logged in, a tap only starts the Facebook login. A later tap sends the invite.
		SoundManager.Instance.SoundPlaySE("c_btn_normal");

		if(!FB.IsLoggedIn) 
		{
			NetworkManager.instance.NetFBLogin();
		} 
		else 
		{
			NetworkManager.instance.NetFBInvite();
		}
	}

	/// <summary>
	/// Opens an sms: URI whose body is the SMS_ANDROID value from client config.
	/// </summary>
	public void cbButtonFriendSMS() 
	{
		SoundManager.Instance.SoundPlaySE("c_btn_normal");
		Application.OpenURL(string.Format("sms:?body={0}", NetworkManager.instance.clientConfig.server_info.SMS_ANDROID));
	}

	//

	//LV UP
	public void ShowLvUp() 
	{
		// Uses the friend panel when logged into Facebook and the guest panel otherwise. It shows
		// level+1 and the credit bonus from the last spin response, and clears bLvUpLoop so
		// LoopLvUp moves to the loop after the start clip.
		SoundManager.Instance.SoundPlaySE("e_popup_level");

		if(FB.IsLoggedIn) 
		{
			goLvUpGuest.SetActive(false);
			goLvUpFriend.SetActive(true);
			goLvUpFriend.GetComponent<Animation>().Play("Ani_Levelup_Friend_start");
			goLvUpFriend.transform.FindChild("star_big").gameObject.transform.FindChild("Level").gameObject.GetComponent<Text>().text = (NetworkManager.instance.gameSpinRES.level_up.level+1).ToString();

			goLvUpFriend.transform.FindChild("Text_Money").gameObject.GetComponent<Text>().text = SetComma(NetworkManager.instance.gameSpinRES.level_up.credit_bonus.ToString());
		} 
		else 
		{
			goLvUpGuest.SetActive(true);
			goLvUpFriend.SetActive(false);
			goLvUpGuest.GetComponent<Animation>().Play("Ani_Levelup_Guest_start");
			goLvUpGuest.transform.FindChild("star_big").gameObject.transform.FindChild("Level").gameObject.GetComponent<Text>().text = (NetworkManager.instance.gameSpinRES.level_up.level+1).ToString();

			goLvUpGuest.transform.FindChild("Text_Money").gameObject.GetComponent<Text>().text = SetComma(NetworkManager.instance.gameSpinRES.level_up.credit_bonus.ToString());
		}

		bLvUpLoop = false;
	}

	/// <summary>
	/// Starts the loop clip once the start clip has finished, on whichever panel is active, then
	/// stops re-checking until bLvUpLoop is cleared.
	/// </summary>
	void LoopLvUp() 
	{
		if(bLvUpLoop) return;

		if(goLvUpFriend.activeInHierarchy && !bLvUpLoop) 
		{
			if(!goLvUpFriend.GetComponent<Animation>().isPlaying) 
			{
				goLvUpFriend.GetComponent<Animation>().Play("Ani_Levelup_Friend_loop");
				bLvUpLoop = true;
			}
		}
		if(goLvUpGuest.activeInHierarchy && !bLvUpLoop) 
		{
			if(!goLvUpGuest.GetComponent<Animation>().isPlaying) 
			{
				goLvUpGuest.GetComponent<Animation>().Play("Ani_Levelup_Guest_loop");
				bLvUpLoop = true;
			}
		}
	}

	/// <summary>
	/// Plays the end clip on the visible panel. After 0.5 s, CloseLvUpReal hides both panels.
	/// </summary>
	public void CloseLvUp() 
	{
		SoundManager.Instance.SoundPlaySE("c_btn_normal");
		if(goLvUpGuest.activeInHierarchy) 
		{
			goLvUpGuest.GetComponent<Animation>().Play("Ani_Levelup_Guest_end");
		} 
		if(goLvUpFriend.activeInHierarchy) 
		{
			goLvUpFriend.GetComponent<Animation>().Play("Ani_Levelup_Friend_end");
		} 
		Invoke("CloseLvUpReal", 0.5f);
	}

	void CloseLvUpReal() 
	{
		bLvUpLoop = false;
		goLvUpGuest.SetActive(false);
		goLvUpFriend.SetActive(false);
	}
	//




	//TEST
	public void cbButtonCheatUserDelete()
	{
		// Asks the server through NetworkManager to delete the current user.
		NetworkManager.instance.NetCheatUserDelete();
	}

	public void cbButtonCheatAddCredit()
	{
		NetworkManager.instance.NetCheatAddCredit();
	}
	//

	public string GetString(params string[] strings)
	{
		// Concatenates into the shared builder, which is emptied first, so each call starts fresh.
		sb.Remove(0, sb.Length);
		for(int i = 0; i < strings.Length; i++)
		{
			sb.Append(strings[i]);
		}
		return sb.ToString();
	}

	/// <summary>
	/// Parses as a long, so text such as "12.5" or "" returns an empty string.
	/// </summary>
	public string SetComma(string v)
	{
		long num;
		if(long.TryParse(v, out num))
		{
			return SetComma(num);
		}
		else
		{
			return string.Empty;
		}
	}

	/// <summary>
	/// Under "#,###", zero would format as an empty string. Non-positive values therefore use plain
	/// ToString, which leaves negatives without separators.
	/// </summary>
	public string SetComma(long _lScore) 
	{
		if(_lScore > 0) 
		{
			return string.Format("{0:#,###}", _lScore);
		} else {
			return _lScore.ToString();
		}
	}

	/// <summary>
	/// Reads a public field by name through reflection and returns null when there is no such
	/// field.
	/// </summary>
	public object GetValue(object obj, string fieldName)
	{
		System.Reflection.FieldInfo field = obj.GetType().GetField(fieldName);
		if(field == null) return null;
		return field.GetValue(obj);
	}

	/// <summary>
	/// When the decimal's text is longer than spot, it drops (len − spot)/3 + 1 groups of three
	/// digits and appends a unit. Example with spot 10 and 12345678901 (11 characters): index 0,
	/// divided by 1000 and floored gives "12345678k". The sign and any fraction digits count toward
	/// the length.
	/// </summary>
	public string GetNumChange(int spot, decimal num)
	{
		if(num.ToString().Length>spot)
		{
			iNumUnitIdx = ((num.ToString().Length - spot)/3);
			// The divisor goes through float Mathf.Pow and an int cast, so only small iNumUnitIdx
			// values give an exact power of 1000.
			dmNumShort = num/(int)Mathf.Pow(1000, iNumUnitIdx+1);
			dmNumShort = Math.Floor(dmNumShort);
			return GetString(dmNumShort.ToString(), strNumUnit[iNumUnitIdx]);
		}
		return num.ToString();
	}

	/// <summary>
	/// Works like GetNumChange but adds thousands separators. An unshortened value with a fraction,
	/// such as 1234.5, comes back empty because SetComma parses only integers.
	/// </summary>
	public string GetNumChangeEx(int spot, decimal num)
	{
		if(num.ToString().Length>spot)
		{
			iNumUnitIdx = ((num.ToString().Length - spot)/3);
			dmNumShort = num/(int)Mathf.Pow(1000, iNumUnitIdx+1);
			dmNumShort = Math.Floor(dmNumShort);
			return GetString(SetComma(dmNumShort.ToString()), strNumUnit[iNumUnitIdx]);
		}
		return SetComma(num.ToString());
	}

	/// <summary>
	/// Logs the token, HWID and push token only.
	/// </summary>
	void OnRegisteredForPushNotifications(string token)
	{
		Debug.Log(token);
		Debug.Log("HWID: " + Pushwoosh.Instance.HWID);
		Debug.Log("PushToken: " + Pushwoosh.Instance.PushToken);

		string message = string.Format("OnRegisteredForPushNotifications token: {0}", token);
		Debug.Log(message);
	}

	/// <summary>
	/// Logs the error; registration is not retried here.
	/// </summary>
	void OnFailedToRegisteredForPushNotifications(string error)
	{
		string message = "Error ocurred while registering to push notifications: \n" + error;
		Debug.Log("OnFailedToRegisteredForPushNotifications : " + message);
	}

	/// <summary>
	/// Logs the payload and passes it to AndroidManager.Instance.토스트메세지 with 5.
	/// </summary>
	void OnPushNotificationsReceived(string payload)
	{
		Debug.Log ("OnPushNotificationsReceived : " + payload);

		AndroidManager.Instance.토스트메세지 (payload, 5);
	}
}
