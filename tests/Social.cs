/*
 * Tests the options popup, Facebook login and invites, the server message box, the top menu, the
 * exit key, push registration, sound, the cheat buttons and the Android billing bridge. Out
 * captures what an action prints, NetIdle reads NetworkManager's private state to tell when all
 * requests have finished, and LoggedInAs waits on both the uid and that idle state. Some tests
 * open a second Play with the same prefs file or the same Device to check what was saved, or what
 * the server kept, across a restart.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// Options, Facebook, friends, server message, top menu, exit, push, sound, cheats, Android bridge (jobs 21-29, 34).
public class Social
{
	static GameManager GM { get { return GameManager.instance; } }
	/// <summary>
	/// Read on each use because each Play builds a new scene.
	/// </summary>
	static Popup_Option Opt { get { return GM.goOption.GetComponent<Popup_Option>(); } }
	static SaveInfo Saved { get { return DataManager.Instance.saveInfo; } }
	static string Uid { get { return NetworkManager.instance.loginRES.tbl_user.at_uid; } }
	static string Do(string c) { return Play.Do(c); }
	static bool Shown(string n) { return Play.Shown(n); }

	// What the action prints (OpenURL, toasts, logs).
	static string Out(Action a)
	{
		TextWriter old = Console.Out;
		StringWriter w = new StringWriter();
		// Synchronized because the in-process server and the client may both write to Console.Out.
		// Console.Out is restored in finally even if the action throws.
		Console.SetOut(TextWriter.Synchronized(w));
		try { a(); } finally { Console.SetOut(old); }
		return w.ToString();
	}

	// The network manager has nothing queued or pending.
	static bool NetIdle()
	{
		// Reads private fields by name. Idle means the state is NS_NONE and the queue is empty,
		// and renaming either field makes GetField return null, so GetValue throws.
		BindingFlags f = BindingFlags.NonPublic | BindingFlags.Instance;
		NetworkManager n = NetworkManager.instance;
		return (NET_STATE)typeof(NetworkManager).GetField("netState", f).GetValue(n) == NET_STATE.NS_NONE
			&& ((List<NET_STATE>)typeof(NetworkManager).GetField("list", f).GetValue(n)).Count == 0;
	}

	/// <summary>
	/// Waiting for idle as well as the uid means the next click does not meet a request still in
	/// progress.
	/// </summary>
	static void LoggedInAs(string uid) { Assert.True(Play.Until(() => Uid == uid && NetIdle()), "login " + uid); }

	[Fact]
	public void Options_TabsLinksToggles_RestoredAtNextStart()
	{
		// The same prefs file is passed to both Plays, so the second one loads what the first
		// saved.
		string prefs = Play.NewPrefs();
		using(Play p = new Play(prefs: prefs))
		{
			Do("click cbButtonOption");
			Assert.True(Shown("goOption/goSetting"));
			Assert.False(Shown("goOption/goAbout"));
			Assert.Equal("Login", Opt.textFacebook.text);
			// The guest uid is "DV:" followed by the device id from the settings.
			Assert.Equal("UID(DV:" + p.Settings.Device + ")", Opt.textUserID.text);
			Do("click cdButtonAbout");
			Assert.True(Shown("goOption/goAbout"));
			Assert.False(Shown("goOption/goSetting"));
			string urls = Out(() => { Do("click cdButtonTerms"); Do("click cbButtonPolicy"); Do("click cbButtonLikeUS"); });
			Assert.Contains("OpenURL: http://terms.example/base/terms/terms.php", urls);
			Assert.Contains("OpenURL: http://terms.example/base/terms/policy.php", urls);
			Assert.Contains("OpenURL: " + NetworkManager.instance.clientConfig.server_info.redirection_android, urls);
			Do("click cbButtonSettings");
			Assert.True(Shown("goOption/goSetting"));
			// Each toggle is clicked once from its default of on. The second Play expects all
			// three off and their marks playing the Off animation.
			Do("click cdButtonChangeBGM");
			Do("click cdButtonChangeSound");
			Do("click cdButtonChangeNoti");
			Do("click cbButtonExit");
			Assert.True(Play.Until(() => !Shown("goOption")));
		}
		using(new Play(prefs: prefs))
		{
			Assert.False(Saved.bNotification || Saved.bBGM || Saved.bSE);
			Do("click cbButtonOption");
			foreach(GameObject mark in new[] { Opt.goNotiCheckMark, Opt.goBgmCheckMark, Opt.goSndCheckMark })
				Assert.True(mark.GetComponent<Animation>().IsPlaying("UI_BT_OnOff_Off"));
		}
	}

	[Fact]
	public void Facebook_LoginFromEachPopup_SendsFriends_LogoutBackToGuest()
	{
		using(Play p = new Play())
		{
			string fb = "FB:" + FacebookStandIn.UserId;
			// Opens all three popups first so each login button in the loop can be reached by its
			// path.
			Do("click cbButtonOption");
			Do("click cbButtonFriend");
			Do("click cbButtonBonus");
			foreach(string login in new[] { "goSetting/cdButtonFacebook", "goFriend/cbButtonFriendFacebook", "goBonus/cbButtonFriendFacebook" })
			{
				Do("click " + login);
				LoggedInAs(fb);
				// A few frames so the option text catches up with the new login.
				Play.Wait(0.05f);
				Assert.Equal("Logout", Opt.textFacebook.text);
				Assert.Equal(FacebookStandIn.UserId, Saved.strFacebookID);
				// The friends bonus is 100 per friend, so three friends give 300.
				Assert.Equal(100 * FacebookStandIn.Friends.Length, Popup_BonusRewards.instance.cBonusRewards.iFriendsBonus);
				// The option popup's button logs out, and the client goes back to the device's
				// guest uid.
				Do("click cdButtonFacebook");
				LoggedInAs("DV:" + p.Settings.Device);
				Play.Wait(0.05f);
				Assert.Equal("Login", Opt.textFacebook.text);
				Assert.Equal("", Saved.strFacebookID);
			}
		}
	}

	[Fact]
	public void InviteFriends_FacebookGivesBonusAndMessage_SmsOpensLink()
	{
		using(new Play())
		{
			Do("click cbButtonFriend");
			Assert.Contains("(" + NetworkManager.instance.clientConfig.setting.sns_invite_bonus + " credits)", GM.textSnsInviteTitle.text);
			Do("click cbButtonFriendFacebook");
			LoggedInAs("FB:" + FacebookStandIn.UserId);
			decimal credit = GM.dmCredit;
			// The first click only logged in; this second click sends the invites.
			Do("click cbButtonFriendFacebook");
			Assert.True(Play.Until(() => Shown("goServerMessage")));
			// The bonus is the friend count times sns_invite_bonus from the client config.
			int n = FacebookStandIn.Friends.Length, bonus = n * NetworkManager.instance.clientConfig.setting.sns_invite_bonus;
			Assert.Equal(credit + bonus, GM.dmCredit);
			Assert.Equal("You invited " + n + " friend(s): " + bonus + " credits added.", GM.textServerMessage.text);
			string sms = Out(() => Do("click cbButtonFriendSMS"));
			Assert.Contains("OpenURL: sms:?body=" + NetworkManager.instance.clientConfig.server_info.SMS_ANDROID, sms);
		}
	}

	[Fact]
	public void ServerMessage_OpensOnReply_Closes()
	{
		using(new Play())
		{
			// Waits for idle so the cheat request is not queued behind login traffic.
			Assert.True(Play.Until(NetIdle));
			Do("click cbButtonCheatAddCredit");
			Assert.True(Play.Until(() => Shown("goServerMessage")));
			Assert.StartsWith("Thank you for your purchase", GM.textServerMessage.text);
			Do("click cbButtonServerMessageClose");
			// The close click does not hide the box in the same call; it goes away over the frames
			// that follow.
			Assert.True(Shown("goServerMessage"));
			Assert.True(Play.Until(() => !Shown("goServerMessage")));
		}
	}

	[Fact]
	public void TopMenu_OpenClose_MovesBonusBadge()
	{
		using(new Play())
		{
			Assert.True(Play.Until(() => Shown("goTopMenuNoti")));
			Do("click cbButtonMenu");
			// Opening the menu moves the bonus badge: the outside badge hides at once and the
			// inside one shows after the animation. Closing reverses this.
			Assert.True(GM.aniMenu.IsPlaying("Top_Menu_Open"));
			Assert.False(Shown("goTopMenuNoti"));
			Play.Wait(0.25f);
			Assert.True(Shown("goTopMenuNotiBonus"));
			Do("click cbButtonMenu");
			Assert.True(GM.aniMenu.IsPlaying("Top_Menu_Close"));
			Assert.False(Shown("goTopMenuNotiBonus"));
			Play.Wait(0.25f);
			Assert.True(Shown("goTopMenuNoti"));
		}
	}

	[Fact]
	public void Exit_BackKeyAsks_NoOrBackAgainStays_YesQuits()
	{
		using(new Play())
		{
			Assert.True(Play.Until(NetIdle));
			Do("key Escape");
			Assert.True(Shown("goYesNo"));
			Assert.Matches("^Exit .+\\?$", GM.textYesNo.text);
			Do("click cbButtonYesNo_No");
			Assert.True(Play.Until(() => !Shown("goYesNo")));
			// A second Escape while the question is open closes it instead of quitting.
			Do("key Escape");
			Do("key Escape");
			Assert.True(Play.Until(() => !Shown("goYesNo")));
			Play.Wait(0.1f);
			Assert.False(Host.Quit);
			Do("key Escape");
			Do("click cbButtonYesNo_Yes");
			// Yes does not quit at once; the quit follows within two seconds of frames.
			Assert.False(Host.Quit);
			Assert.True(Play.Until(() => Host.Quit, 2));
		}
	}

	[Fact]
	public void Push_RegisteredBySettingAndToggle_PushShowsToast()
	{
		string prefs = Play.NewPrefs();
		using(new Play(prefs: prefs))
		{
			Assert.NotNull(Pushwoosh.Instance.PushToken);
			int registered = 0;
			// Counts registrations so the test can show that turning notifications off fires none.
			Pushwoosh.Instance.OnRegisteredForPushNotifications += t => registered++;
			Do("click cbButtonOption");
			Do("click cdButtonChangeNoti");
			Play.Wait(0.1f);
			Assert.Null(Pushwoosh.Instance.PushToken);
			Assert.Equal(0, registered);
			Do("click cdButtonChangeNoti");
			Play.Wait(0.1f);
			Assert.NotNull(Pushwoosh.Instance.PushToken);
			// The third click leaves notifications off, and that is what the second Play reloads,
			// so it starts with no token.
			Do("click cdButtonChangeNoti");
			Do("click cbButtonOption");
			Assert.Contains("Toast: Your bonus is ready", Out(() => Do("push Your bonus is ready")));
		}
		using(new Play(prefs: prefs))
		{
			Play.Wait(0.1f);
			Assert.Null(Pushwoosh.Instance.PushToken);
		}
	}

	[Fact]
	public void Sound_BgmAndEffectsFollowSettings()
	{
		using(new Play())
		{
			SoundManager s = SoundManager.Instance;
			Func<bool> se = () => Array.Exists(s.asSE, a => a.isPlaying);
			Assert.True(s.IsSoundPlayBGM("b_bgm01"));
			Do("click cbButtonOption");
			// Opening the options popup plays a button effect.
			Assert.True(se());
			Do("click cdButtonChangeBGM");
			Assert.False(s.asBGM[0].isPlaying);
			Do("click cdButtonChangeSound");
			Assert.False(se());
			Do("click cbButtonMenu");
			// With sound off, a menu click plays no effect either.
			Assert.False(se());
			Do("click cdButtonChangeBGM");
			Assert.True(s.IsSoundPlayBGM("b_bgm01"));
			Do("click cdButtonChangeSound");
			// Turning sound back on makes the toggle's own click play its button effect.
			Assert.Contains(s.asSE, a => a.isPlaying && a.clip.name == "c_btn_normal");
		}
	}

	[Fact]
	public void SoundManager_PlayAndStop_ByTypeAndIndex()
	{
		using(new Play(login: false))
		{
			Host.Step();
			SoundManager s = SoundManager.Instance;
			AudioSource[] se = s.asSE;
			// The last source is reserved for plays that name an index, and the others rotate.
			// Playing pool + 1 clips fills slots 0 to pool - 1, then the last clip wraps to slot 0
			// and the reserved slot stays empty.
			int pool = se.Length - 1;
			for(int i = 0; i <= pool; i++) s.SoundPlaySE("se" + i);
			Assert.Equal("se" + pool, se[0].clip.name);
			Assert.Null(se[pool].clip);
			se[3].time = 0.2f;
			// A clip already in a slot restarts there from time 0 instead of taking the next slot,
			// and the other slots keep their clips.
			s.SoundPlaySE("se3");
			Assert.Equal(0f, se[3].time);
			Assert.Equal("se1", se[1].clip.name);
			s.SoundPlaySE("last", pool);
			// Stopping effects without an index clears the rotating slots but leaves the reserved
			// one playing. Passing its index stops that one.
			s.SoundStop(SOUND.SE);
			Assert.Null(se[3].clip);
			Assert.True(se[pool].isPlaying);
			s.SoundStop(SOUND.SE, pool);
			Assert.False(se[pool].isPlaying);
			s.SoundPlaySE("last", pool);
			Assert.True(se[pool].isPlaying);
			se[pool].time = 0.2f;
			// A replay of the clip already playing on the reserved slot leaves it running: its
			// time stays 0.2.
			s.SoundPlaySE("last", pool);
			Assert.Equal(0.2f, se[pool].time);
			s.SoundPlayBGM("b_bgm02", 1);
			s.SoundStop(SOUND.BGM, 1);
			Assert.False(s.IsSoundPlayBGM("b_bgm02"));
			// Stopping BGM by index can be resumed. Stopping without an index clears every BGM
			// clip.
			s.SoundResumeBGM();
			Assert.True(s.IsSoundPlayBGM("b_bgm02"));
			s.SoundStop(SOUND.BGM);
			Assert.True(Array.TrueForAll(s.asBGM, a => a.clip == null));
		}
	}

	[Fact]
	public void Cheats_AddCredit_DeleteUserRecreatedAtNextLogin()
	{
		using(Play p = new Play())
		{
			Assert.True(Play.Until(NetIdle));
			// The credit right after login is the new user's starting credit.
			decimal credit = GM.dmCredit;
			Do("click cbButtonCheatAddCredit");
			Assert.True(Play.Until(() => GM.dmCredit == credit + 800000));
			Do("click cbButtonCheatUserDelete");
			Assert.True(Play.Until(NetIdle));
			// The server is kept and only the client restarts. After the delete, login on the same
			// device makes a new user with the starting credit again, not the cheated one.
			using(new Play(server: null, set: s => s.Device = p.Settings.Device))
				Assert.Equal(credit, GM.dmCredit);
		}
	}

	[Fact]
	public void AndroidBridge_BuyItemAnsweredUnpaid_TestShowsMessageBox()
	{
		using(new Play())
		{
			string log = Out(() =>
			{
				// The Android bridge's buy is answered with an empty result, and the Test button
				// prints a toast.
				Do("click IAP_android/buyItem");
				Play.Wait(0.1f);
				Do("click IAP_android/Test");
			});
			Assert.Contains("AndroidBuyItem called : credit_01", log);
			Assert.Contains("onIabPurchaseFinished  :" + Environment.NewLine, log);
			Assert.DoesNotContain("in unity item", log);
			Assert.Contains("Toast: msg test 1234", log);
		}
	}

	[Fact]
	public void AndroidPurchaseFinished_EmptyOrErrorLogEndsPurchaseOnce()
	{
		using(new Play())
		{
			AndroidManager a = AndroidManager.Instance;
			List<string> got = new List<string>();
			// The first buy is answered "" by itself. The onIabPurchaseFinished that follows adds
			// no second answer.
			a.AndroidBuyItemCB("Credit_Pack_01", got.Add);
			Assert.True(Play.Until(() => got.Count > 0));
			a.SendMessage("onIabPurchaseFinished", "");
			Assert.Equal(new[] { "" }, got);
			foreach(string line in new[] { "**** Error: billing unavailable", "User canceled." })
			{
				got.Clear();
				a.AndroidBuyItemCB("credit_pack_01", got.Add);
				// A log line that is not an error leaves the purchase open. An error line or "User
				// canceled." ends it with "", and the frames after that add no second answer.
				a.SendMessage("Log", "billing ready");
				Assert.Empty(got);
				a.SendMessage("Log", line);
				Assert.Equal(new[] { "" }, got);
				Play.Wait(0.1f);
				Assert.Single(got);
			}
		}
	}
}
