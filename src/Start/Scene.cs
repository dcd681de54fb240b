/*
 * Builds every manager as a child of one Canvas object through the short helpers, setting
 * inspector-style fields directly and binding buttons to handler delegates. The parts are built in
 * order: GameManager's screen and popups, then the bonus, tournament, deal, message, screen-fit,
 * debug and loading panels. NetworkManager is given URLs built from the server setting, plus
 * references to panels made after it: the option popup, the three deals and the loading overlays.
 * The activated root is returned.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

// The scene: creates the managers, panels and UI objects the scripts find or reference, under an
// inactive root, wires them, then activates the root (Awake runs then, as after a scene load).
// Names: objects a field points at carry the field's name, buttons the handler they call, and
// children the scripts look up the name they look up.
public static class Scene
{
	/// <summary>
	/// Adds a Text child named n with starting text s.
	/// </summary>
	static Text T(GameObject p, string n, string s = "") { return Ui.Text(n, p, s); }
	static GameObject B(GameObject p, string n, UnityAction a) { return Ui.Button(n, p, a).gameObject; }
	static GameObject G(GameObject p, string n, bool active = true) { return Ui.Go(n, p, active); }
	/// <summary>
	/// The child is created inactive, so effect animations start hidden until a script activates
	/// them.
	/// </summary>
	static Animation A(GameObject p, string n, params string[] clips) { return Ui.Anim(G(p, n, false), clips); }
	/// <summary>
	/// An inactive child with an Animator, for popups that play open and close clips.
	/// </summary>
	static GameObject Popup(GameObject p, string n) { GameObject g = G(p, n, false); g.AddComponent<Animator>(); return g; }
	/// <summary>
	/// One sprite per name, taken from Ui.Blank.
	/// </summary>
	static Sprite[] Sprites(params string[] n) { Sprite[] s = new Sprite[n.Length]; for(int i = 0; i < n.Length; i++) s[i] = Ui.Blank(n[i]); return s; }
	static AudioSource[] Sources(GameObject g, int n) { AudioSource[] a = new AudioSource[n]; for(int i = 0; i < n; i++) a[i] = g.AddComponent<AudioSource>(); return a; }
	/// <summary>
	/// Rewrites the given array in place and returns it; for example, Clips("Ani_Jackpot_",
	/// "start", "loop", "end") gives "Ani_Jackpot_start", "Ani_Jackpot_loop" and "Ani_Jackpot_end".
	/// </summary>
	static string[] Clips(string pre, params string[] n) { for(int i = 0; i < n.Length; i++) n[i] = pre + n[i]; return n; }

	public static GameObject Build(Settings s)
	{
		GameObject root = G(null, "Canvas", false);

		Ui.Add<DataManager>("DataManager", root);
		Ui.Add<AndroidManager>("AndroidManager", root);
		Ui.Add<Pushwoosh>("PushNotifications", root);
		Ui.Add<iOSManager>("iOSManager", root);
		SoundManager sm = Ui.Add<SoundManager>("SoundManager", root);
		sm.asBGM = Sources(sm.gameObject, 2);
		foreach(AudioSource a in sm.asBGM) a.loop = true; // background music loops
		// Twelve sound-effect sources sit beside the two looping music sources.
		sm.asSE = Sources(sm.gameObject, 12);
		SocketManager sock = Ui.Add<SocketManager>("SocketManager", root);
		sock.socket = sock.gameObject.AddComponent<SocketIO.SocketIOComponent>();

		NetworkManager nm = Ui.Add<NetworkManager>("NetworkManager", root);
		// Settings.Parse trimmed any trailing '/' from the server, so the paths join with a single
		// slash. {USER_ID} is left in the string as written.
		nm.strClientConfigURL = s.Server + "/client/client_config.json";
		nm.strFacebookPictureLink = s.Server + "/picture/{USER_ID}";

		// Game controller and its screen
		GameManager gm = Ui.Add<GameManager>("GameManager", root);
		GameObject gmo = gm.gameObject;
		GameObject lay = gm.goLayout = G(gmo, "goLayout");
		GameObject top = G(lay, "Top");
		gm.textCreditTop = T(top, "textCreditTop", "0");
		gm.textLevel = T(top, "textLevel", "1");
		gm.goLvSlider = Ui.Add<Slider>("goLvSlider", top).gameObject;
		gm.textJackpot = T(top, "textJackpot", "0");
		gm.imgTourFont = Ui.Image("imgTourFont", top);
		gm.sprTourFont = Sprites("TourFont_Low", "TourFont_Mid", "TourFont_High");
		// Kept so the menu button can also join btnDisable below.
		GameObject menuBtn = B(top, "cbButtonMenu", gm.cbButtonMenu);
		gm.goTopMenuNoti = G(menuBtn, "goTopMenuNoti", false);
		gm.aniMenu = Ui.Anim(G(top, "aniMenu"), "Top_Menu_Idle", "Top_Menu_Open", "Top_Menu_Close");
		GameObject menu = gm.aniMenu.gameObject;
		B(menu, "cbButtonOption", gm.cbButtonOption);
		B(menu, "cbButtonPopupCashShop", gm.cbButtonPopupCashShop);
		gm.goBonusNoti = B(menu, "cbButtonBonus", gm.cbButtonBonus);
		G(gm.goBonusNoti, "Event", false);
		gm.goTopMenuNotiBonus = G(menu, "goTopMenuNotiBonus", false);
		B(menu, "cbButtonFriend", gm.cbButtonFriend);
		GameObject cheat = G(menu, "Cheat");
		B(cheat, "cbButtonCheatUserDelete", gm.cbButtonCheatUserDelete);
		B(cheat, "cbButtonCheatAddCredit", gm.cbButtonCheatAddCredit);
		B(cheat, "Test", nm.Test);
		IAP_android iap = Ui.Add<IAP_android>("IAP_android", cheat);
		B(iap.gameObject, "buyItem", () => iap.buyItem("credit_01"));
		B(iap.gameObject, "Test", iap.Test);

		GameObject bot = G(lay, "Bottom");
		gm.textVersion = T(bot, "textVersion", "VER. " + DataManager.strGameVer);
		gm.textInfo = T(bot, "textInfo");
		gm.textWin = T(bot, "textWin", "0");
		gm.textTotalBet = T(bot, "textTotalBet", "0");
		gm.textCredit = T(bot, "textCredit", "0");
		// All three spin buttons call cbButtonSpin. Only the first starts visible, which matches
		// what N001.Start sets, and N001 shows the second during auto play.
		gm.goButtonSpin = new GameObject[3];
		for(int i = 0; i < 3; i++) gm.goButtonSpin[i] = B(bot, "cbButtonSpin", gm.cbButtonSpin);
		gm.goButtonSpin[1].SetActive(false);
		gm.goButtonSpin[2].SetActive(false);
		foreach(string side in new[] { "Number_Left", "Number_Right" })
		{
			GameObject num = G(gm.goButtonSpin[2], side);
			// Each side gets ten hidden digit images, Free_L_00 to Free_L_09.
			for(int d = 0; d < 10; d++) Ui.Image("Free_L_0" + d, num).gameObject.SetActive(false);
		}
		// The long press is attached only to the first spin button.
		Host.SetLongPress(gm.goButtonSpin[0], gm.cbButtonSpinLongPress);
		// Collects the bet, More Slots and menu buttons as GameManager.btnDisable.
		gm.btnDisable = new[] { B(bot, "cbButtonPopupBet", gm.cbButtonPopupBet).GetComponent<Button>(), B(bot, "cbButtonMoreSlots", gm.cbButtonMoreSlots).GetComponent<Button>(), menuBtn.GetComponent<Button>() };
		gm.goSpinLever = Ui.Image("goSpinLever", bot).gameObject;
		gm.goSpinLever.GetComponent<RectTransform>().sizeDelta = new Vector2(120, 600);
		Ui.Anim(gm.goSpinLever, "Lever_ Pull");
		gm.goSpinLeverControl = Ui.Add<DragEventTrigger>("goSpinLeverControl", bot).gameObject;

		// N001 activates these objects and plays clips by name, so the clip names given here must
		// match the strings it uses.
		gm.aniEffectRight_Jackpot = A(lay, "aniEffectRight_Jackpot", "Effect_LED_Jackpot");
		gm.aniEffectRight_Tournament = A(lay, "aniEffectRight_Tournament", "Effect_LED_Tournament_Start", "Effect_LED_Tournament_End");
		gm.aniEffectRight_Reel = A(lay, "aniEffectRight_Reel", "Effect_LED_Reel");
		gm.aniEffectRight_Win = A(lay, "aniEffectRight_Win", "Effect_LED_Win_Big", "Effect_LED_Win_Small");
		gm.aniEventJackpot = A(lay, "aniEventJackpot", Clips("Ani_Jackpot_", "start", "loop", "end"));
		gm.textEventJackpot = T(gm.aniEventJackpot.gameObject, "textEventJackpot", "0");
		// N001 leaves its jackpot hold only through cbButtonJackpotPopupClose; this button is
		// bound to GameManager's method of that name.
		B(gm.aniEventJackpot.gameObject, "cbButtonJackpotPopupClose", gm.cbButtonJackpotPopupClose);
		gm.aniEventBigWin = A(lay, "aniEventBigWin", Clips("Ani_Bigwin_", "start", "loop", "end"));
		gm.textEventBigWin = T(gm.aniEventBigWin.gameObject, "textEventBigWin", "0");
		gm.goEvtTourRecord = A(lay, "goEvtTourRecord", Clips("Ani_Record_", "start", "loof", "end")).gameObject;
		T(gm.goEvtTourRecord, "Text_Money", "0");
		// Adds hidden children named "1", "2" and "3".
		for(int i = 1; i <= 3; i++) G(gm.goEvtTourRecord, i.ToString(), false);
		B(gm.goEvtTourRecord, "cbButtonCloseTourRecord", gm.cbButtonCloseTourRecord);
		// Builds one level-up panel for each player type, each with a level text, a money text and
		// a close button.
		foreach(string who in new[] { "Guest", "Friend" })
		{
			GameObject lv = A(lay, "goLvUp" + who, Clips("Ani_Levelup_" + who + "_", "start", "loop", "end")).gameObject;
			T(G(lv, "star_big"), "Level");
			T(lv, "Text_Money");
			B(lv, "CloseLvUp", gm.CloseLvUp);
			if(who == "Guest") gm.goLvUpGuest = lv; else gm.goLvUpFriend = lv;
		}

		// Popups of the game screen
		gm.goMoreSlots = Popup(gmo, "goMoreSlots");
		gm.tfMoreSlotsGrid = G(gm.goMoreSlots, "Grid").transform;
		gm.sprMoreGamesTitle = Sprites("MoreSlots_Title_1", "MoreSlots_Title_2", "MoreSlots_Title_3", "MoreSlots_Title_Soon");
		B(gm.goMoreSlots, "cbButtonMoreSlotsClose", gm.cbButtonMoreSlotsClose);
		gm.goCashShop = Popup(gmo, "goCashShop");
		gm.tfCashShopGrid = Ui.Add<GridLayoutGroup>("Grid", gm.goCashShop).transform;
		B(gm.goCashShop, "cbButtonCashShopClose", gm.cbButtonCashShopClose);
		gm.goOption = Popup(gmo, "goOption");
		// The same Popup_Option is also given to NetworkManager.
		Popup_Option opt = nm.popupOption = gm.goOption.AddComponent<Popup_Option>();
		GameObject tabs = G(gm.goOption, "Tabs");
		opt.goBtnSetting = B(tabs, "cbButtonSettings", opt.cbButtonSettings);
		opt.goBtnAbout = B(tabs, "cdButtonAbout", opt.cdButtonAbout);
		foreach(GameObject tab in new[] { opt.goBtnSetting, opt.goBtnAbout })
		{
			Ui.Anim(tab, "UI_TapButton_On", "UI_TapButton_Off");
			G(G(tab, "Text"), "Text_On");
		}
		opt.goSetting = G(gm.goOption, "goSetting");
		// Each toggle keeps its check mark, not the button, in Popup_Option.
		opt.goNotiCheckMark = CheckMark(B(opt.goSetting, "cdButtonChangeNoti", opt.cdButtonChangeNoti));
		opt.goBgmCheckMark = CheckMark(B(opt.goSetting, "cdButtonChangeBGM", opt.cdButtonChangeBGM));
		opt.goSndCheckMark = CheckMark(B(opt.goSetting, "cdButtonChangeSound", opt.cdButtonChangeSound));
		// The Facebook label sits inside its button and starts as "Login".
		opt.textFacebook = T(B(opt.goSetting, "cdButtonFacebook", opt.cdButtonFacebook), "textFacebook", "Login");
		opt.textUserID = T(opt.goSetting, "textUserID");
		opt.goAbout = G(gm.goOption, "goAbout", false);
		opt.textVer = T(opt.goAbout, "textVer");
		B(opt.goAbout, "cdButtonTerms", opt.cdButtonTerms);
		B(opt.goAbout, "cbButtonPolicy", opt.cbButtonPolicy);
		B(opt.goAbout, "cbButtonLikeUS", opt.cbButtonLikeUS);
		B(gm.goOption, "cbButtonExit", opt.cbButtonExit);
		gm.goPopupBet = G(gmo, "goPopupBet", false);
		Popup_Bet bet = gm.goPopupBet.AddComponent<Popup_Bet>();
		// The bet popup starts with no bet buttons.
		bet.goBtn_Bet = new GameObject[0];
		// Closing always passes 0 to CloseBetPopup.
		B(gm.goPopupBet, "CloseBetPopup", () => bet.CloseBetPopup(0));
		G(G(gm.goPopupBet, "OffSet"), "Frame");
		gm.goFriend = Popup(gmo, "goFriend");
		gm.textSnsInviteTitle = T(gm.goFriend, "textSnsInviteTitle");
		B(gm.goFriend, "cbButtonFriendFacebook", gm.cbButtonFriendFacebook);
		B(gm.goFriend, "cbButtonFriendSMS", gm.cbButtonFriendSMS);
		B(gm.goFriend, "cbButtonFriendClose", gm.cbButtonFriendClose);
		gm.goServerMessage = Popup(gmo, "goServerMessage");
		gm.textServerMessage = T(gm.goServerMessage, "textServerMessage");
		B(gm.goServerMessage, "cbButtonServerMessageClose", gm.cbButtonServerMessageClose);
		gm.goYesNo = Popup(gmo, "goYesNo");
		gm.textYesNo = T(gm.goYesNo, "textYesNo");
		B(gm.goYesNo, "cbButtonYesNo_Yes", gm.cbButtonYesNo_Yes);
		B(gm.goYesNo, "cbButtonYesNo_No", gm.cbButtonYesNo_No);
		gm.goNetworkDelay = G(gmo, "goNetworkDelay", false);
		T(gm.goNetworkDelay, "Text", "Network delay...");
		gm.goJackpotPopup = G(gmo, "goJackpotPopup", false);
		gm.txtJackpotName = T(gm.goJackpotPopup, "txtJackpotName");
		gm.txtJackpotPoint = T(gm.goJackpotPopup, "txtJackpotPoint");

		// Since this instance exists once the root is active, EffectManager.Instance finds it
		// rather than creating a parentless one.
		Ui.Add<EffectManager>("EffectManager", gmo); // over the reels: game and effects share the controller's origin

		// Bonus popup: the script sits on the parent of GameManager.goBonus
		Popup_BonusRewards bonus = Ui.Add<Popup_BonusRewards>("Popup_BonusRewards", root);
		// One object serves as both bonus.goBonusPopup and gm.goBonus, placed under the
		// Popup_BonusRewards object.
		GameObject bo = bonus.goBonusPopup = gm.goBonus = Popup(bonus.gameObject, "goBonus");
		bonus.txtDailyBonus = T(bo, "txtDailyBonus");
		bonus.txtHourlyBonus = T(bo, "txtHourlyBonus");
		bonus.txtTotal = T(bo, "txtTotal");
		bonus.goCollectBtn = B(bo, "cbButtonCollectNow", bonus.cbButtonCollectNow);
		bonus.textFacebookTitle = T(bo, "textFacebookTitle");
		bonus.textFacebook = T(bo, "textFacebook");
		// The label is created inside the button, which calls GameManager's Facebook handler.
		bonus.textFacebookBtn = T(B(bo, "cbButtonFriendFacebook", gm.cbButtonFriendFacebook), "textFacebookBtn");
		B(bo, "CloseBonusRewardsPopup", bonus.CloseBonusRewardsPopup);
		B(bo, "cbButtonBonusClose", gm.cbButtonBonusClose);

		// Tournament panel
		TournamentScript tour = Ui.Add<TournamentScript>("TournamentScript", root);
		GameObject to = tour.gameObject;
		GameObject table = G(to, "Timetable");
		// Eleven clip names, digits 0 to 9 and then the bar, are given to each of the four
		// Number_0 objects.
		string[] digits = new string[11];
		for(int d = 0; d < 10; d++) digits[d] = "Timetable_0" + d;
		digits[10] = "Timetable_Bar";
		for(int i = 1; i <= 4; i++) Ui.Anim(G(table, "Number_0" + i), digits);
		tour.txtTourna1Money = T(to, "txtTourna1Money", "0");
		tour.txtTourna2Money = T(to, "txtTourna2Money", "0");
		tour.txtTourna3Money = T(to, "txtTourna3Money", "0");
		tour.sprSamplePhoto = Sprites("sample_photo_0", "sample_photo_1", "icon_profile_00");
		// Three slots each, one per ranker built below.
		tour.imgPhoto = new Image[3]; tour.txtRanking = new Text[3]; tour.txtRankingScore = new Text[3]; tour.goMeBox = new GameObject[3];
		for(int i = 0; i < 3; i++)
		{
			GameObject r = G(to, "Ranker_" + (i + 1));
			tour.imgPhoto[i] = Ui.Image("imgPhoto", r, "icon_profile_00");
			tour.txtRanking[i] = T(r, "txtRanking");
			tour.txtRankingScore[i] = T(r, "txtRankingScore");
			tour.goMeBox[i] = G(r, "goMeBox", false);
		}
		tour.goWaitTour = G(to, "goWaitTour");
		tour.txtWaitMyRank = T(tour.goWaitTour, "txtWaitMyRank");
		tour.imgWaitPhoto = Ui.Image("imgWaitPhoto", tour.goWaitTour, "icon_profile_00");

		// Deal popups after login: first purchase, hot deal, bonus deal
		Hotdeal[] deals = new Hotdeal[3];
		for(int i = 0; i < 3; i++)
		{
			Hotdeal h = deals[i] = Ui.Add<Hotdeal>("hotdeal" + i, root);
			// Index 0, 1 and 2 is cast to HOTDEAL_TYPE, so the enum's order decides which deal
			// each object shows.
			h.eHotdeal = (Hotdeal.HOTDEAL_TYPE)i;
			h.goBlack = G(h.gameObject, "goBlack", false);
			GameObject rt = Popup(h.gameObject, "rtRoot");
			h.rtRoot = rt.GetComponent<RectTransform>();
			h.animator = rt.GetComponent<Animator>();
			GridLayoutGroup grid = Ui.Add<GridLayoutGroup>("tfGrid", rt);
			// Offer rows are laid out in 560×120 cells.
			grid.cellSize = new Vector2(560, 120);
			h.tfGrid = grid.transform;
			B(rt, "cbButtonClose", h.cbButtonClose);
		}
		// NetworkManager holds the three deals in creation order.
		nm.hotdeal0 = deals[0]; nm.hotdeal1 = deals[1]; nm.hotdeal2 = deals[2];

		// Message popup
		PopupManager pm = Ui.Add<PopupManager>("PopupManager", root);
		// The message popup starts hidden.
		GameObject po = G(pm.gameObject, "rtPopup", false);
		pm.rtPopup = po.GetComponent<RectTransform>();
		pm.textTitle = T(po, "textTitle");
		pm.textMessage = T(po, "textMessage");
		pm.goButtonYES = B(po, "cbButtonYes", pm.cbButtonYes);
		pm.textButtonYES = T(pm.goButtonYES, "Text");
		pm.goButtonNO = B(po, "cbButtonNo", pm.cbButtonNo);
		pm.textButtonNO = T(pm.goButtonNO, "Text");
		pm.goButtonOK = B(po, "cbButtonOk", pm.cbButtonOk);
		pm.textButtonOK = T(pm.goButtonOK, "Text");

		// Screen fit, debug log
		UISizeManager ui = Ui.Add<UISizeManager>("UISizeManager", root);
		// Screen fitting uses a fixed 1280×720 whatever --screen is set to.
		ui.fixedWidth = 1280; ui.fixedHeight = 720;
		ui.Blind = new[] { G(ui.gameObject, "Blind_0").GetComponent<RectTransform>(), G(ui.gameObject, "Blind_1").GetComponent<RectTransform>() };
		// Five debug text rows are placed under DebugV/ScrollList/Grid Layout Group.
		GameObject rows = G(G(Ui.Add<DebugV>("DebugV", root).gameObject, "ScrollList"), "Grid Layout Group");
		rows.AddComponent<GridLayoutGroup>();
		for(int i = 0; i < 5; i++) T(rows, "Text_" + i);
		// DebugPanel starts with an empty text array.
		Ui.Add<DebugPanel>("DebugPanel", root).text = new Text[0];

		// Loading screen and the overlays the network manager shows
		nm.goBlack = G(root, "goBlack", false);
		nm.goBlackText = G(root, "goBlackText", false);
		T(nm.goBlackText, "Text", "Loading...");
		LoadingScript load = Ui.Add<LoadingScript>("panelLoading", root);
		nm.panelLoading = load.gameObject;
		load.textLoading = T(load.gameObject, "textLoading");
		load.aniLoad = new[] { Ui.Anim(G(load.gameObject, "title"), "title"), Ui.Anim(G(load.gameObject, "Machine"), "Machine"), Ui.Anim(G(load.gameObject, "Light"), "Light") };

		root.SetActive(true);
		return root;
	}

	/// <summary>
	/// Adds a "CheckMark" child with on and off clips to a toggle button and returns that child.
	/// </summary>
	static GameObject CheckMark(GameObject button)
	{
		GameObject g = G(button, "CheckMark");
		Ui.Anim(g, "UI_BT_OnOff_On", "UI_BT_OnOff_Off");
		return g;
	}
}
