using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Jobs 12-19: bet, short credit, switch game, cash shop, bonus, jackpot ping and announcement, tournament; and their rules.
public class Economy
{
	static GameManager G { get { return GameManager.instance; } }
	static NetworkManager N { get { return NetworkManager.instance; } }
	static TournamentScript T { get { return TournamentScript.instance; } }
	static readonly HttpClient http = new HttpClient();

	// After login: the default game's bet table is in and the overlay is gone.
	static void Ready() { Assert.True(Play.Until(() => !N.goBlack.activeSelf), "ready"); }

	static string Kids(Transform t, Func<Transform, string> f)
	{
		var l = new List<string>();
		for (int i = 0; i < t.childCount; i++) l.Add(f(t.GetChild(i)));
		return string.Join(" ", l);
	}

	// Another client's request to the server stand-in.
	static JObject Post(string cmd, string uid, params string[] kv)
	{
		var form = new List<KeyValuePair<string, string>> { new("at_uid", uid) };
		for (int i = 0; i + 1 < kv.Length; i += 2) form.Add(new(kv[i], kv[i + 1]));
		return JObject.Parse(http.PostAsync(Play.Url + "/" + cmd, new FormUrlEncodedContent(form)).Result.Content.ReadAsStringAsync().Result);
	}

	static JObject Spin(string uid, string game, int bet, int times = 1)
	{
		Post("eCREATE_USER", uid);
		JObject r = null;
		for (int i = 0; i < times; i++) r = Post("eGAME_SPIN", uid, "game_type", game, "bet", bet.ToString());
		return r;
	}

	// The digit the tournament timetable's slot i (1-4) is playing, or -1.
	static int Digit(int i)
	{
		Animation a = T.transform.FindChild("Timetable").FindChild("Number_0" + i).GetComponent<Animation>();
		for (int d = 0; d < 10; d++) if (a.IsPlaying("Timetable_0" + d)) return d;
		return -1;
	}

	static GameObject Child(GameObject g, string n) { return g.transform.FindChild(n).gameObject; }

	[Fact]
	public void ChangeBet()
	{
		using (new Play())
		{
			Ready();
			Play.Do("click cbButtonPopupBet");
			GameObject[] b = G.goPopupBet.GetComponent<Popup_Bet>().goBtn_Bet;
			Assert.Equal("100 200 500 1,000 2,000 5,000 10,000 20,000 50,000", string.Join(" ", b.Select(x => Child(x, "Text").GetComponent<Text>().text)));
			Assert.Equal("0 1 1 1 1 1 1 1 1", string.Join(" ", b.Select(x => x.GetComponent<Button>().interactable ? 1 : 0)));
			Play.Do("click Button_Bet(Clone)#5");
			Host.Step();
			Assert.False(G.goPopupBet.activeSelf);
			Assert.Equal("2000", G.textTotalBet.text);
			Assert.Equal("TourFont_Mid", G.imgTourFont.sprite.name);
			Assert.Equal(new Color(189 / 255f, 253 / 255f, 0), G.textJackpot.color);
			Assert.InRange(long.Parse(G.textJackpot.text), 997000, 1000000);
			Play.Do("click cbButtonSpin");
			Assert.True(Play.Until(() => G.textCredit.text == "98000"), "the spin's bet");
		}
	}

	[Fact]
	public void JackpotTierIsTheFirstWhoseLimitCoversTheBet()
	{
		using (new Play())
		{
			Ready();
			// bet_limit 500 / 5,000 / 50,000 with jackpots 100,000 / 1,000,000 / 10,000,000; the ticker starts 3,000 below
			foreach (var (bet, jackpot) in new[] { (500, 100000), (501, 1000000), (5000, 1000000), (60000, 1000000), (50000, 10000000) })
			{
				G.ChangeBetMoney(bet);
				Host.Step();
				Assert.InRange(long.Parse(G.textJackpot.text), jackpot - 3000, jackpot);
			}
		}
	}

	[Theory]
	[InlineData(1500, "1000", false)]   // the largest bet the credit covers
	[InlineData(50, "2000", true)]      // none: the cash shop
	public void ShortCredit(int credit, string bet, bool shop)
	{
		using (new Play("--credit " + credit))
		{
			Ready();
			Play.Do("click cbButtonPopupBet");
			Play.Do("click Button_Bet(Clone)#5");
			Play.Do("click cbButtonSpin");
			Play.Wait(0.5f);
			Assert.Equal(bet, G.textTotalBet.text);
			Assert.Equal(shop, G.goCashShop.activeSelf);
			Assert.Equal(credit.ToString(), G.textCredit.text);
		}
	}

	[Fact]
	public void SwitchGame()
	{
		using (new Play())
		{
			Ready();
			using (var log = new ServerLog())
			{
				Play.Do("click cbButtonMoreSlots");
				Assert.Equal("0 1 1 1", Kids(G.tfMoreSlotsGrid, k => k.GetComponent<Button>().interactable ? "1" : "0"));
				Play.Do("click Item_MoreSlots(Clone)#2");
				Ready();
				Assert.False(G.goMoreSlots.activeSelf);
				Assert.NotNull(G.goGame.GetComponent<N002>());
				Assert.Null(UnityEngine.Object.FindObjectOfType(typeof(N001)));
				Assert.True(log.Has("POST /eCHANGE_GAME") && log.Has("GET /data/bet_game_2.json"), "server told, bet table fetched");
				Assert.Equal(250, N.gameBetRES.betInfo[1].bet);
			}
		}
	}

	[Fact]
	public void CashShop()
	{
		using (new Play())
		{
			Ready();
			using (var log = new ServerLog())
			{
				Play.Do("click cbButtonPopupCashShop");
				Assert.True(G.goCashShop.activeSelf);
				Assert.Equal("$0.99 $2.99 $4.99 $9.99 $19.99 $29.99 $49.99", Kids(G.tfCashShopGrid, k => k.GetComponent<Item_Hotdeal0>().textBuy.text));
				string buy = "click goCashShop/Grid/Item_Hotdeal(Clone)/btnBuy";
				// billing answers unpaid: the overlay comes and goes, nothing is sent, the credit stays
				Play.Do(buy);
				Assert.True(Play.Until(() => N.goBlack.activeSelf));
				Assert.True(Play.Until(() => !N.goBlack.activeSelf));
				Play.Wait(0.5f);
				Assert.Equal("100000", G.textCredit.text);
				Assert.False(log.Has("eSHOP"));
				AndroidActivityStandIn.PayNextPurchase();
				Play.Do(buy);
				Assert.True(Play.Until(() => G.textCredit.text == "110000"));
				Assert.Equal("Thank you for your purchase ($0.99): 10000 credits added.", G.textServerMessage.text);
			}
		}
	}

	[Fact]
	public void DealRowsByTypeAndBonusDealAtHotdealPrice()
	{
		using (new Play())
		{
			Ready();
			Func<Hotdeal, string> rows = h => Kids(h.tfGrid, k => k.GetComponent<Item_Hotdeal0>().textReward.text + "@" + k.GetComponent<Item_Hotdeal0>().textBuy.text);
			Assert.Equal("50,000@$0.99 250,000@$4.99", rows(N.hotdeal0));
			Assert.Equal("120,000@$4.99 300,000@$9.99", rows(N.hotdeal1));
			Assert.Equal("280,000@$9.99", rows(N.hotdeal2));
			Play.Do("click hotdeal0/rtRoot/cbButtonClose");
			Assert.True(Play.Until(() => N.hotdeal1.rtRoot.gameObject.activeSelf));
			Play.Do("click hotdeal1/rtRoot/cbButtonClose");
			Assert.True(Play.Until(() => N.hotdeal2.rtRoot.gameObject.activeSelf));
			AndroidActivityStandIn.PayNextPurchase();
			Play.Do("click Item_Hotdeal2(Clone)/btnBuy");
			Assert.True(Play.Until(() => G.textCredit.text == "380000"));
			Assert.Equal("Thank you for your purchase ($9.99): 280000 credits added.", G.textServerMessage.text);
		}
	}

	static int Secs(string remain)
	{
		string[] p = remain.Substring(remain.Length - 8).Split(':');
		return int.Parse(p[0]) * 3600 + int.Parse(p[1]) * 60 + int.Parse(p[2]);
	}

	[Fact]
	public void Bonus()
	{
		while (DateTime.Now.Minute == 59 && DateTime.Now.Second > 50) Thread.Sleep(500);   // the hourly bonus comes back on the hour
		using (new Play())
		{
			Ready();
			Popup_BonusRewards b = Popup_BonusRewards.instance;
			GameObject badge = Child(G.goBonusNoti, "Event");
			Assert.True(badge.activeSelf && G.goTopMenuNoti.activeSelf);
			Play.Do("click cbButtonBonus");
			Assert.Equal("Bonus 2000\nx (1days continue)", b.txtDailyBonus.text);
			Assert.Equal("Bonus 1000", b.txtHourlyBonus.text);
			Assert.Equal("3,000", b.txtTotal.text);
			Play.Do("click cbButtonCollectNow");
			Assert.True(Play.Until(() => G.textCredit.text == "103000"));
			Assert.False(badge.activeSelf || G.goTopMenuNoti.activeSelf, "badge");
			// the next ping brings the waiting times
			Assert.True(Play.Until(() => b.txtHourlyBonus.text.StartsWith("Remain") && !N.goBlack.activeSelf));
			int left = 3600 - DateTime.Now.Minute * 60 - DateTime.Now.Second;
			Assert.InRange(Secs(b.txtHourlyBonus.text), left - 1, left + 1);
			int day = 86400 - (int)DateTime.Now.TimeOfDay.TotalSeconds;   // the daily one: to the server's midnight
			Assert.InRange(Secs(b.txtDailyBonus.text), day - 1, day + 1);
			Assert.Matches(@"^Remain Time : \d\d:\d\d:\d\d$", b.txtHourlyBonus.text);
			Assert.Matches(@"^Remain Time : \d\d:\d\d:\d\d$", b.txtDailyBonus.text);
			// between pings (every 5 s) it counts down by itself: frames at their real pace
			int now = Secs(b.txtHourlyBonus.text);
			for (int i = 0; i < 150 && Secs(b.txtHourlyBonus.text) == now; i++) { Host.Step(); Thread.Sleep(16); }
			Assert.Equal(now - 1, Secs(b.txtHourlyBonus.text));
		}
	}

	[Fact]
	public void JackpotPing()
	{
		using (new Play("--jackpot-ping 1"))
		{
			Ready();
			GameObject badge = Child(G.goBonusNoti, "Event");
			Assert.True(badge.activeSelf);
			// changed on the server behind the client's back: another player's bets feed the jackpot, the bonus is collected
			Spin("DV:other", "game_1", 500, 160);
			Post("eBONUS_COLLECT_NOW", N.loginRES.tbl_user.at_uid);
			Assert.True(Play.Until(() => !badge.activeSelf && T.txtTourna1Money.text == "50,000"), "bonus and tournament renewed");
			bool up = false;
			for (int i = 0; i < 4000 && !up; i++) { Host.Step(); up = long.Parse(G.textJackpot.text) > 100000; }
			Assert.True(up, "jackpot ticker renewed");
		}
	}

	[Fact]
	public void JackpotAnnouncement()
	{
		using (var log = new ServerLog())
		using (new Play("--seed 28"))
		{
			Ready();
			Assert.True(Play.Until(() => log.Has("socket.io event [\"SlotClient\"]")), "socket joined");
			// jackpot wins of two other players (game 3's first spin with seed 28), the second while the first slides in
			Assert.Contains("R_JACKPOT", Spin("DV:a", "game_3", 100)["result"]["line"].Select(l => (string)l["type"]));
			Assert.True(Play.Until(() => G.goJackpotPopup.activeSelf));
			Assert.Equal("100,025", G.txtJackpotPoint.text);
			float y = G.goJackpotPopup.transform.localPosition.y;
			Play.Wait(0.5f);
			Assert.True(G.goJackpotPopup.transform.localPosition.y < y, "slides in");
			Assert.Contains("R_JACKPOT", Spin("DV:b", "game_3", 1000)["result"]["line"].Select(l => (string)l["type"]));
			Play.Wait(1);
			Assert.Equal("100,025", G.txtJackpotPoint.text);
			Assert.True(Play.Until(() => G.txtJackpotPoint.text == "1,000,250"), "the next one");
			Play.Wait(1.5f);
			Assert.True(G.goJackpotPopup.activeSelf, "shown in full");
			Assert.True(Play.Until(() => !G.goJackpotPopup.activeSelf));
		}
	}

	[Fact]
	public void Tournament()
	{
		using (new Play("--seed 1 --round 20 --jackpot-ping 1"))
		{
			Ready();
			// 20 s rounds: wins count in the first 10 s; start with 3 s of them left
			Assert.True(Play.Until(() => DateTimeOffset.Now.ToUnixTimeSeconds() % 20 < 7, 25));
			string fb = "FB:200000000000009";
			Spin(fb, "game_1", 500);          // wins 1,000
			Spin("DV:other", "game_1", 200);  // 400
			Play.Do("click cbButtonSpin");    // 200
			Assert.True(Play.Until(() => T.txtTourna1Money.text == "50,000" && T.txtTourna3Money.text == "10,000"
				&& T.txtRankingScore[0].text == "1,000" && T.txtRankingScore[2].text == "200" && T.goMeBox[2].activeSelf
				&& T.dicPicture.ContainsKey(fb) && T.imgPhoto[0].sprite == T.dicPicture[fb]
				&& T.imgPhoto[1].sprite.name == "sample_photo_1" && T.imgPhoto[2].sprite.name == "icon_profile_00"), Play.Show("TournamentScript"));
			Assert.True(Play.Until(() => Digit(4) >= 0, 3), "countdown");
			Assert.True(Play.Until(() => G.btnDisable[0].interactable));
			Play.Do("click cbButtonPopupBet");
			Play.Do("click Button_Bet(Clone)#4");   // 1,000: big win in the Mid list
			Play.Do("click cbButtonSpin");
			// the round ends: a record per ranked list, the prize counting up; close shows the next
			Text money = Child(G.goEvtTourRecord, "Text_Money").GetComponent<Text>();
			Assert.True(Play.Until(() => G.goEvtTourRecord.activeSelf, 25), "record");
			var seen = new HashSet<string>();
			Assert.True(Play.Until(() => { seen.Add(money.text); return money.text == "10,000"; }));
			Assert.Contains(seen, s => s != "0" && s != "10,000");
			Assert.True(Child(G.goEvtTourRecord, "3").activeSelf);
			Assert.Equal("1st", T.txtWaitMyRank.text);
			Play.Do("click cbButtonCloseTourRecord");
			Assert.True(Play.Until(() => money.text == "500,000" && Child(G.goEvtTourRecord, "1").activeSelf && !Child(G.goEvtTourRecord, "3").activeSelf));
			Play.Do("click cbButtonCloseTourRecord");
			Assert.True(Play.Until(() => !G.goEvtTourRecord.activeSelf));
		}
	}

	static void Renew(string json)
	{
		TournamentRES r = JsonFx.Json.JsonReader.Deserialize<TournamentRES>(json);
		T.TournamentInfoRenew(r);
		T.TournamentInfoRenew(r);   // the view shows the snapshot before the newest
		Host.Step();
	}

	[Fact]
	public void TournamentRemainingTimeAndWaitRank()
	{
		using (new Play("--jackpot-ping 1000"))
		{
			Ready();
			string me = N.loginRES.tbl_user.at_uid;
			Func<bool, int, int, string> tour = (online, curr, end) => "{'time':{'is_online':" + (online ? "true" : "false") + ",'curr':" + curr + ",'end':" + end + "},'list':["
				+ "{'bet_limit':500,'rank':[],'user_score':[{'at_uid':'DV:x','score':'9','rank':1},{'at_uid':'" + me + "','score':'0','rank':2}]},"
				+ "{'bet_limit':5000,'rank':[],'user_score':[{'at_uid':'" + me + "','score':'0','rank':11}]},{'bet_limit':50000,'rank':[],'user_score':[]}]}";
			Renew(tour(true, 58, 5));
			Renew(tour(false, 0, 0));   // the round ends: the wait area shows my rank in the first list covering the bet (none: the first)
			foreach (var (bet, rank) in new[] { (100, "2nd"), (5000, "11th"), (50000, "###th"), (60000, "2nd") })
			{
				G.ChangeBetMoney(bet);
				Assert.Equal(rank, T.txtWaitMyRank.text);
			}
			// remaining time from the minutes curr to end (end before curr: the next hour's), less this minute's seconds
			foreach (var (curr, end, min) in new[] { (58, 5, 7), (18, 20, 2) })
			{
				int left = min * 60 - DateTime.Now.Second;
				Renew(tour(true, curr, end));
				Assert.InRange((Digit(1) * 10 + Digit(2)) * 60 + Digit(3) * 10 + Digit(4), left - 1, left);
				Renew(tour(false, 0, 0));
			}
			// the last sync ends in this minute: the countdown passes zero, then the offline round ends
			Renew(tour(true, DateTime.Now.Minute, DateTime.Now.Minute));
			Assert.False(T.goWaitTour.activeSelf);
			Renew(tour(false, 0, 0));
			Assert.True(Play.Until(() => T.goWaitTour.activeSelf, 3), "round ended");
			// a photo already cached (the first ranker's) does not stop the pass: the second one's is downloaded
			Func<string, string> photos = uids => "{'time':{'is_online':false,'curr':0,'end':0},'list':[{'bet_limit':100000000,'rank':[],'user_score':["
				+ string.Join(",", uids.Split(' ').Select((u, i) => "{'at_uid':'FB:" + u + "','score':'9','rank':" + (i + 1) + "}")) + "]}]}";
			Renew(photos("1"));
			Assert.True(Play.Until(() => T.dicPicture.ContainsKey("FB:1")));
			Renew(photos("1 2"));
			Assert.True(Play.Until(() => T.dicPicture.ContainsKey("FB:2") && T.imgPhoto[1].sprite == T.dicPicture["FB:2"], 5), "second photo");
		}
	}
}

// Records what the in-process server stand-in prints (its request and socket log) while installed.
sealed class ServerLog : TextWriter
{
	readonly TextWriter old = Console.Out;
	readonly StringBuilder sb = new StringBuilder();
	public ServerLog() { Console.SetOut(this); }
	public override Encoding Encoding { get { return Encoding.UTF8; } }
	public override void Write(char c) { lock (sb) sb.Append(c); }
	public override void Write(string s) { lock (sb) sb.Append(s); }
	public bool Has(string s) { lock (sb) return sb.ToString().Contains(s); }
	protected override void Dispose(bool disposing) { Console.SetOut(old); base.Dispose(disposing); }
}
