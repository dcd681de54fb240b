using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Jobs 1-4 and 30-33: start and login, deal popups, update/maintenance, network errors, saved data,
// screen fit, debug log, text gradient.
public class Login
{
	/// <summary>
	/// Read on each use, not cached, because every Play builds a new scene.
	/// </summary>
	static PopupManager Pm { get { return PopupManager.Instance; } }
	/// <summary>
	/// A method group with no arguments, so it can be passed straight to Play.Until as the
	/// condition.
	/// </summary>
	static bool PopupShown() { return Play.Shown("rtPopup"); }
	/// <summary>
	/// This is the same test Play's constructor uses to decide that login has finished: a
	/// LoadingScript still in the scene means login is not done.
	/// </summary>
	static bool Loading() { return UnityEngine.Object.FindObjectOfType(typeof(LoadingScript)) != null; }

	// One spin of the current game, until the buttons it disabled come back.
	static void Spin()
	{
		// The first button a spin disables is the signal for the spin. Waiting for it to go off
		// and then come back on means the next Spin call never clicks while the last one is still
		// running.
		Button b = GameManager.instance.btnDisable[0];
		Play.Do("click cbButtonSpin");
		Assert.True(Play.Until(() => !b.interactable), "spin started");
		Assert.True(Play.Until(() => b.interactable), "spin ended");
	}

	/// <summary>
	/// A new device gets a guest user with the server's --credit value. Restarting the client on
	/// the same device must show what the server saved for that user.
	/// </summary>
	[Fact]
	public void Job01_StartAndLogin()
	{
		using(var p = new Play("--credit 54321"))
		{
			// A new device: login answers "[not exist user]", the guest user is created, login again.
			NetworkManager nm = NetworkManager.instance;
			GameManager gm = GameManager.instance;
			Assert.Equal("N001(Clone)", gm.goGame.name);
			Assert.True(Play.Until(() => nm.gameBetRES != null), "bet table");
			Assert.Equal(200, nm.gameBetRES.betInfo[1].bet);
			Assert.Equal("54321", gm.textCredit.text);

			TBL_User u = null;
			// Spins at most five times and stops once the level is no longer "1", keeping the user
			// row from the last spin. If the level never changes, u stays at level "1" and the
			// later check for "2" fails.
			for(int i = 0; i < 5 && (u == null || u.level == "1"); i++) { Spin(); u = nm.gameSpinRES.tbl_user; }
			// Reads the first jackpot entry from the last spin, which is the one the restart is
			// checked against.
			string jackpot = nm.gameSpinRES.jackpot_info[0].jackpot_credit;

			// The same device starts again: the screen shows the server's credit, level, exp and jackpot.
			using(new Play(null, set: s => s.Device = p.Settings.Device))
			{
				// Read again because the nested Play built a new scene with its own GameManager.
				gm = GameManager.instance;
				Assert.Equal(u.credit, gm.textCredit.text);
				Assert.Equal("2", gm.textLevel.text);
				// The slider is (exp - 100) / 200 checked to four decimal places. For example, exp
				// 250 gives 0.75.
				Assert.Equal((long.Parse(u.exp) - 100) / 200f, gm.goLvSlider.GetComponent<Slider>().value, 4);
				// The ticker counts up the last 3000 to the server's jackpot (well before the first ping).
				for(int i = 0; i < 10; i++) Host.Step();
				// A few frames only: the ticker starts 3000 below the server's value and counts
				// up, so any value in that range passes.
				Assert.InRange(long.Parse(gm.textJackpot.text), long.Parse(jackpot) - 3000, long.Parse(jackpot));
			}
		}
	}

	/// <summary>
	/// The three deals open one after another, each only once the previous one is closed. A buy
	/// that billing answers as unpaid leaves the credit unchanged.
	/// </summary>
	[Fact]
	public void Job02_DealPopupsAfterLogin()
	{
		using(new Play())
		{
			NetworkManager nm = NetworkManager.instance;
			string credit = GameManager.instance.textCredit.text;
			// These three arrays are read by the same index i: the deal, the name of its row
			// object, and how many rows it holds. The third deal uses a different row prefab.
			Hotdeal[] deals = { nm.hotdeal0, nm.hotdeal1, nm.hotdeal2 };
			string[] rows = { "Item_Hotdeal(Clone)", "Item_Hotdeal(Clone)", "Item_Hotdeal2(Clone)" };
			int[] count = { 2, 2, 1 };
			for(int i = 0; i < 3; i++)
			{
				string name = "hotdeal" + i;
				Assert.True(Play.Until(() => Play.Shown(name + "/rtRoot")), name);
				Assert.Equal(count[i], deals[i].tfGrid.childCount);
				// Only the first two deals have a next one to check for.
				if(i < 2) Assert.False(Play.Shown("hotdeal" + (i + 1) + "/rtRoot"));
				// Buy: billing answers unpaid, the overlay clears, credit stays.
				Play.Do("click " + name + "/rtRoot/tfGrid/" + rows[i] + "/btnBuy");
				Assert.True(Play.Until(() => nm.goBlack.activeSelf), "billing asked");
				Assert.True(Play.Until(() => !nm.goBlack.activeSelf), "billing answered");
				Assert.Equal(credit, GameManager.instance.textCredit.text);
				Play.Do("click " + name + "/rtRoot/cbButtonClose");
			}
			// After the last close nothing else opens.
			Assert.True(Play.Until(() => !Play.Shown("hotdeal2")));
		}
	}

	/// <summary>
	/// Paying for a row of the first deal raises the starting credit from 100000 to 150000. The
	/// restart on the same device must then skip that deal and open with the second one.
	/// </summary>
	[Fact]
	public void FirstPurchaseDealOnlyBeforeAPurchase()
	{
		using(var p = new Play())
		{
			AndroidActivityStandIn.PayNextPurchase();
			Play.Do("click hotdeal0/rtRoot/tfGrid/Item_Hotdeal(Clone)/btnBuy");
			Assert.True(Play.Until(() => GameManager.instance.textCredit.text == "150000"), "paid");
			using(new Play(null, set: s => s.Device = p.Settings.Device))
			{
				Assert.True(Play.Shown("hotdeal1/rtRoot"));
				Assert.False(Play.Shown("hotdeal0"));
			}
		}
	}

	/// <summary>
	/// First case: a newer server version blocks login behind an update popup. Second case:
	/// maintenance mode gives a network error whose RETRY succeeds once the server is restarted
	/// without that mode.
	/// </summary>
	[Fact]
	public void Job03_UpdateRequiredAndMaintenance()
	{
		using(new Play("--version 1.1.0", login: false))
		{
			Assert.True(Play.Until(PopupShown));
			Assert.Equal("Update Required", Pm.textTitle.text);
			Assert.Equal("UPDATE", Pm.textButtonOK.text);
			TextWriter old = Console.Out;
			StringWriter sw = new StringWriter();
			// Console is swapped only around the click and restored in finally, so a failing click
			// cannot leave later tests writing into this buffer.
			Console.SetOut(TextWriter.Synchronized(sw));
			try { Play.Do("click cbButtonOk"); }
			finally { Console.SetOut(old); }
			Assert.Contains("OpenURL: market://details?id=com.example.slots", sw.ToString());
			// Three seconds of frames with the loading screen still present shows that OK on the
			// update popup does not go on to login.
			Play.Wait(3);
			Assert.True(Loading(), "no login after the update popup");
		}
		using(var p = new Play("--mode MAINTENANCE", login: false))
		{
			Assert.True(Play.Until(PopupShown));
			Assert.Equal("Network Error!!", Pm.textTitle.text);
			Assert.Equal("RETRY", Pm.textButtonOK.text);
			// Restarts the server with no flags while the popup is still open, so the retry finds
			// it running.
			p.Server("");
			Play.Do("click cbButtonOk");
			Assert.True(Play.Until(() => !Loading()), "login once running");
		}
	}

	/// <summary>
	/// Only a newer major version asks for an update. A newer patch, or a newer minor with an older
	/// major, logs in. The wait ends on whichever comes first, the popup or a login answer.
	/// </summary>
	[Theory]
	[InlineData("2.0.0", true)]   // major newer
	[InlineData("1.0.18", false)] // patch newer
	[InlineData("0.99.0", false)] // minor newer, major older
	public void VersionCheck(string version, bool update)
	{
		using(new Play("--version " + version, login: false))
		{
			Assert.True(Play.Until(() => PopupShown() || NetworkManager.instance.loginRES != null));
			Assert.Equal(update, PopupShown());
			if(update) Assert.Equal("Update Required", Pm.textTitle.text);
		}
	}

	/// <summary>
	/// The client talks only to the gate, so Cut makes the server unreachable while the server
	/// keeps its users, and Open restores the link.
	/// </summary>
	[Fact]
	public void Job04_NetworkErrorAndRetry()
	{
		// Gate is created first so it is listening before the client's first request, and it is
		// disposed after the Play.
		using(var gate = new Gate())
		using(new Play(set: s => s.Server = Gate.Url, login: false))
		{
			// Unreachable from the start: the client config fails, the popup keeps its width, RETRY goes on.
			gate.Cut();
			// Sets a width before the popup appears, so the next assert shows the popup does not
			// resize itself.
			Pm.rtPopup.sizeDelta = new Vector2(600, 0);
			Assert.True(Play.Until(PopupShown), "error popup at the start");
			Assert.Equal(600, Pm.rtPopup.sizeDelta.x);
			gate.Open();
			Play.Do("click cbButtonOk");
			Assert.True(Play.Until(() => !Loading()), "login once reachable");
			gate.Cut();
			Play.Do("click cbButtonSpin");
			Assert.True(Play.Until(PopupShown), "error popup");
			Assert.Equal("Network Error!!", Pm.textTitle.text);
			Assert.Equal("Can not connect to the server.\nPlease check internet connection and then retry again.", Pm.textMessage.text);
			Assert.Equal("RETRY", Pm.textButtonOK.text);
			// RETRY while still cut closes the popup at once, then the failed retry brings it
			// back.
			Play.Do("click cbButtonOk");
			Assert.False(PopupShown());
			Assert.True(Play.Until(PopupShown), "still unreachable");
			gate.Open();
			Play.Do("click cbButtonOk");
			Assert.True(Play.Until(() => NetworkManager.instance.gameSpinRES != null), "spin answered");
			Assert.True(Play.Until(() => GameManager.instance.btnDisable[0].interactable), "spin ended");
			Assert.False(PopupShown());
			// After the retry the screen shows the credit from the server's spin answer.
			Assert.Equal(NetworkManager.instance.gameSpinRES.tbl_user.credit, GameManager.instance.textCredit.text);
		}
	}

	/// <summary>
	/// Play.Until with dt 0.25 advances 0.25 s of game time per frame while sleeping only about 1
	/// ms of real time. So the 10 s notice and 20 s error are reached long before the 2500 ms
	/// server delay ends. The ranges allow one step of slack.
	/// </summary>
	[Fact]
	public void LateSpinAnswer_DelayNoticeAfter10s_ErrorAfter20s()
	{
		using(new Play("--spin-delay-ms 2500"))
		{
			GameObject notice = GameManager.instance.goNetworkDelay;
			Play.Do("click cbButtonSpin");
			float t0 = Time.time;
			Assert.True(Play.Until(() => notice.activeSelf, dt: 0.25f), "delay notice");
			Assert.InRange(Time.time - t0, 10f, 11f);
			Assert.False(PopupShown());
			Assert.True(Play.Until(PopupShown, dt: 0.25f), "error popup");
			Assert.InRange(Time.time - t0, 20f, 21f);
			Assert.Equal("Network Error!!.", Pm.textTitle.text);
			// No spin answer has arrived yet when the error shows. The client keeps waiting and
			// closes both notice and popup once the late answer comes.
			Assert.Null(NetworkManager.instance.gameSpinRES);
			// The answer comes: notice and popup close.
			Assert.True(Play.Until(() => NetworkManager.instance.gameSpinRES != null && !notice.activeSelf && !PopupShown()));
		}
	}

	/// <summary>
	/// Only version 3 saves are used as they are. No file, or any other iVer, falls back to
	/// defaults (music and notifications on), and the file is rewritten at version 3.
	/// </summary>
	[Theory]
	[InlineData(null, true, true)]                                                  // first start: defaults
	[InlineData("{\"iVer\":2,\"bBGM\":false,\"bNotification\":false}", true, true)] // other version: defaults
	[InlineData("{\"iVer\":3,\"bBGM\":false,\"bNotification\":false}", false, false)]
	public void Job30_SavedData_AndNotificationAtStart(string saved, bool bgm, bool registered)
	{
		string prefs = Play.NewPrefs();
		// SaveData holds the saved object as a JSON string inside the prefs object, which is why
		// it is parsed twice below.
		if(saved != null) File.WriteAllText(prefs, new JObject { ["SaveData"] = saved }.ToString());
		try
		{
			using(new Play(null, login: false, prefs: prefs))
			{
				Play.Wait(0.1f);
				JObject data = JObject.Parse((string)JObject.Parse(File.ReadAllText(prefs))["SaveData"]);
				Assert.Equal(3, (int)data["iVer"]);
				Assert.Equal(bgm, (bool)data["bBGM"]);
				Assert.Equal(bgm, DataManager.Instance.saveInfo.bBGM);
				Assert.Equal(registered, (bool)data["bNotification"]);
				// A push token exists only when notifications were registered at start.
				Assert.Equal(registered, Pushwoosh.Instance.PushToken != null);
			}
		}
		finally { File.Delete(prefs); }
	}

	[Theory]
	[InlineData(1280, 960, 1280, 121, 0, -360)] // taller: bars above and below
	[InlineData(2560, 1080, 214, 720, -640, 0)] // wider: bars left and right
	public void Job31_ScreenFit(int w, int h, float bw, float bh, float x, float y)
	{
		using(new Play(null, login: false, set: s => { s.Width = w; s.Height = h; }))
		{
			Host.Step();
			RectTransform[] b = UnityEngine.Object.FindObjectOfType<UISizeManager>().Blind;
			// Blind 0 is expected at (x, y) and blind 1 at the mirrored (-x, -y), both the same
			// size.
			for(int i = 0; i < 2; i++)
			{
				Assert.Equal(new Vector2(bw, bh), b[i].sizeDelta);
				Vector3 pos = b[i].transform.localPosition;
				Assert.Equal(new Vector2(i == 0 ? x : -x, i == 0 ? y : -y), new Vector2(pos.x, pos.y));
			}
		}
	}

	[Fact]
	public void Job32_DebugLog()
	{
		using(new Play(null, login: false))
		{
			Host.Step();
			Assert.False(Play.Shown("ScrollList"));
			// Six lines are logged, but the list keeps the five newest with the newest first, so
			// "a" drops out and the rows read "fedcb".
			foreach(string s in new[] { "a", "b", "c", "d", "e", "f" }) DebugV.Log(s);
			Assert.True(Play.Shown("ScrollList"));
			string rows = "";
			for(int i = 0; i < DebugV.tf2.childCount; i++) rows += DebugV.tf2.GetChild(i).GetComponent<Text>().text;
			Assert.Equal("fedcb", rows);
		}
	}

	[Fact]
	public void Job33_TextGradient()
	{
		using(new Play())
		{
			Assert.True(Play.Until(() => NetworkManager.instance.gameBetRES != null));
			// An empty reply from the command means the click went through.
			Assert.Equal("", Play.Do("click cbButtonPopupBet"));
			GameObject[] btn = GameManager.instance.goPopupBet.GetComponent<Popup_Bet>().goBtn_Bet;
			// Bet 200 ("Low": Gradient_3's colours); the current bet's gradient is off.
			List<UIVertex> v = Quad();
			btn[1].transform.FindChild("Text").GetComponent<Gradient>().ModifyVertices(v);
			Assert.Equal(new[] { "35,140,213", "0,110,200", "140,230,255" }, Colours(v));
			v = Quad();
			btn[0].transform.FindChild("Text").GetComponent<Gradient>().ModifyVertices(v);
			// btn[0] is the current bet, so its gradient leaves the vertices at their marker
			// colour.
			Assert.Equal(new[] { "1,2,3", "1,2,3", "1,2,3" }, Colours(v));
			// An empty label has no vertices.
			btn[1].transform.FindChild("Text").GetComponent<Gradient>().ModifyVertices(new List<UIVertex>());
		}
	}

	/// <summary>
	/// Three vertices whose y spans -4 to 12, all coloured 1,2,3, so any vertex the gradient did
	/// not touch still shows that marker.
	/// </summary>
	static List<UIVertex> Quad()
	{
		List<UIVertex> v = new List<UIVertex>();
		foreach(float y in new[] { 0f, -4f, 12f }) v.Add(new UIVertex { position = new Vector3(0, y, 0), color = new Color32(1, 2, 3, 255) });
		return v;
	}

	/// <summary>
	/// Only r, g and b are compared; alpha is left out.
	/// </summary>
	static string[] Colours(List<UIVertex> v) { return v.ConvertAll(x => x.color.r + "," + x.color.g + "," + x.color.b).ToArray(); }

	// A TCP gate in front of the server stand-in: Cut makes the server unreachable (its users stay), Open lets through again.
	sealed class Gate : IDisposable
	{
		public const string Url = "http://127.0.0.1:9103";
		/// <summary>
		/// Replaced on each Open. Cut stops whichever listener is current.
		/// </summary>
		TcpListener listener;
		/// <summary>
		/// Both ends of every proxied connection, so Cut can close live connections as well as stop
		/// accepting new ones.
		/// </summary>
		readonly List<TcpClient> open = new List<TcpClient>();

		public Gate() { Open(); }

		public void Open()
		{
			TcpListener l = listener = new TcpListener(IPAddress.Loopback, 9103);
			l.Start();
			// The loop uses its own listener l, so stopping that listener makes the accept throw
			// and the loop end. A later Open starts a fresh loop.
			Task.Run(async () =>
			{
				while(true)
				{
					// The server-side client is made before the accept. If the accept or the
					// connect to the server on port 9101 fails, the loop returns.
					TcpClient c, s = new TcpClient();
					try { c = await l.AcceptTcpClientAsync(); await s.ConnectAsync("127.0.0.1", 9101); }
					catch { return; }
					lock(open) { open.Add(c); open.Add(s); }
					// One pipe per direction. Only the server-to-client pipe rewrites.
					Pipe(c, s, false); Pipe(s, c, true);
				}
			});
		}

		// Server to client: the server's own address (as its config names it) becomes the gate's.
		static async void Pipe(TcpClient a, TcpClient b, bool rewrite)
		{
			byte[] buf = new byte[65536];
			try
			{
				for(int n; (n = await a.GetStream().ReadAsync(buf, 0, buf.Length)) > 0; )
				{
					// Copies the n bytes read, so the rewrite never changes the shared buffer.
					byte[] d = buf[..n];
					if(rewrite) d = Encoding.Latin1.GetBytes(Encoding.Latin1.GetString(d).Replace(Play.Url.Substring(7), Url.Substring(7)));
					await b.GetStream().WriteAsync(d, 0, d.Length);
				}
			}
			catch { }
			// When either direction ends or fails, both sockets are closed, which also ends the
			// opposite pipe's read.
			a.Close(); b.Close();
		}

		public void Cut()
		{
			// Stopping the listener ends the accept loop, and closing every recorded connection
			// cuts requests already in flight.
			listener.Stop();
			lock(open) { foreach(TcpClient c in open) c.Close(); open.Clear(); }
		}

		public void Dispose() { Cut(); }
	}
}
