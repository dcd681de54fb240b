/*
 * Checks spins of three slot games in the running game by driving it through Play and Host. It
 * asserts that the reels stop on the symbols the server sent, which cells, lines and pay-table
 * entries light, and how credit, win, level and the exp bar change, including the popups. Cells
 * and Id read reel icons into symbol ids, and Sent maps the server's reel_9 names into the same
 * ids through Symbols, so the two strings compare directly. Watch polls every step and counts
 * answers by a change in the gameSpinRES reference; Lit then picks out one answer's lights.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Spins of the three games (jobs 5-11, 20) and the rules they rest on.
public class Spins
{
	// Symbol ids by name as each game's reel icons number them ("R_WXP+N" shows as R_WXP).
	static readonly string[][] Symbols = {
		new[] { "R_SPACE", "R_BAR1", "R_BAR2", "R_BAR3", "R_SEVEN", "R_WILDx2", "R_WILDx3", "R_WILDx4", "R_WILDx5" },
		new[] { "R_SPACE", "R_CHERRY", "R_BAR1", "R_BAR2", "R_BAR3", "R_SEVEN", "R_RE-SPIN+5", "R_WILDx2", "R_WILDx3" },
		new[] { "R_SPACE", "R_ORANGE", "R_BAR1", "R_BAR2", "R_BAR3", "R_SEVEN", "R_JACKPOT", "R_WXP" } };

	static GameManager Gm { get { return GameManager.instance; } }
	/// <summary>
	/// Read afresh on each call, so a new answer object replacing the old one is how Watch and the
	/// autoplay test detect each answer.
	/// </summary>
	static GameSpinRES Res { get { return NetworkManager.instance.gameSpinRES; } }
	static string Credit { get { return Gm.textCredit.text; } }
	/// <summary>
	/// The exp bar's fill as a fraction, compared to three decimals in the tests.
	/// </summary>
	static float Bar { get { return Gm.goLvSlider.GetComponent<Slider>().value; } }
	// The lever control is off from a spin's start until the game takes input again.
	static bool Idle() { return Gm.goSpinLeverControl.activeSelf; }

	/// <summary>
	/// Waits until the black overlay is gone and the total bet shows the expected amount, so a spin
	/// is not clicked while the table is still loading.
	/// </summary>
	static void Ready(string totalBet) { Assert.True(Play.Until(() => !NetworkManager.instance.goBlack.activeSelf && Gm.textTotalBet.text == totalBet), "bet table"); }

	static void Game(int n, string totalBet)
	{
		Play.Do("click cbButtonMoreSlots");
		Play.Do("click Item_MoreSlots(Clone)#" + n);
		Ready(totalBet);
	}

	/// <summary>
	/// Credit must drop by the bet after one host step; starting from 100000, a bet of 100 shows
	/// 99900.
	/// </summary>
	static void Spin(string expectCredit)
	{
		Play.Do("click cbButtonSpin");
		Host.Step();
		Assert.Equal(expectCredit, Credit);
	}

	// A reel's visible icons, bottom row first (reel_9's row order).
	static Transform[] Cells(int reel)
	{
		Transform col = Gm.goGame.transform.Find("reelControl/ReelVertical" + reel);
		// Sorts the reel's children by height, drops the lowest one and keeps the next three, so
		// only three rows per reel are compared.
		return col.Cast<Transform>().OrderBy(t => t.localPosition.y).Skip(1).Take(3).ToArray();
	}

	/// <summary>
	/// Null when no face is active; Id turns that into 0, the R_SPACE index.
	/// </summary>
	static Transform Face(Transform icon) { return icon.Cast<Transform>().FirstOrDefault(t => t.gameObject.activeSelf); }

	// The shown symbol id: the active face's index, a wild's multiplier text "NX" adding N-2.
	static int Id(Transform icon)
	{
		// In game 1, an active face at index 5 (R_WILDx2) whose txt reads "3X" gives 5 + 3 - 2 =
		// 6, R_WILDx3, which is how Sent numbers it.
		Transform f = Face(icon);
		if(f == null) return 0;
		int id = icon.Cast<Transform>().ToList().IndexOf(f);
		Transform x = f.Find("txt");
		return x == null ? id : id + int.Parse(x.GetComponent<Text>().text.TrimEnd('X')) - 2;
	}

	/// <summary>
	/// Reels are joined with "|" and rows with ",", the same shape Sent builds.
	/// </summary>
	static string Shown() { return string.Join("|", Enumerable.Range(0, 3).Select(i => string.Join(",", Cells(i).Select(Id)))); }

	static string Sent(int game)
	{
		// Any R_WXP+N name collapses to R_WXP before lookup; a name not in the table yields -1, so
		// the comparison with Shown fails.
		return string.Join("|", Res.reel_9.Select(r => string.Join(",", r.Select(s => Array.IndexOf(Symbols[game - 1], s.StartsWith("R_WXP") ? "R_WXP" : s)))));
	}

	// Steps until done, noting what lit per answer (0 = the first new one, or the current): win cells "c<reel><row>", win lines,
	// pay-table cells, score effects "fx<text>@<cell>"; and the info texts in order ("info <text>").
	static List<string> Watch(Func<bool> done, bool current = false)
	{
		var seen = new List<string>();
		object last = Res;
		// Starting at -1 records nothing until the first new answer arrives; with current set, the
		// answer already present is numbered 0.
		int n = current ? 0 : -1;
		// Each light is kept once per answer, however many frames it plays.
		Action<string> add = s => { if(!seen.Contains(s)) seen.Add(s); };
		Assert.True(Play.Until(() =>
		{
			if(Res != last) { last = Res; n++; }
			// Info texts are logged whenever they differ from the last logged one, even before any
			// answer, so repeats further back are kept in order.
			if(seen.LastOrDefault(s => s.StartsWith("info ")) != "info " + Gm.textInfo.text) seen.Add("info " + Gm.textInfo.text);
			if(n >= 0)
			{
				Transform g = Gm.goGame.transform;
				for(int i = 0; i < 3; i++)
					for(int j = 0; j < 3; j++)
					{
						Transform f = Face(Cells(i)[j]);
						if(f != null && f.GetComponent<Animation>().IsPlaying("R_Win")) add(n + " c" + i + j);
					}
				foreach(Transform t in g.Find("aniLine"))
					if(t.GetComponent<Animation>().IsPlaying("Line_Win")) add(n + " line" + t.name.Substring(11));
				foreach(Transform t in g.Find("goPayTable"))
					if(t.GetComponent<Animation>().IsPlaying("Pay_On")) add(n + " " + t.name);
				foreach(Transform t in EffectManager.Instance.transform)
					add(n + " fx" + t.Find("Text").GetComponent<Text>().text + "@" + At(t.localPosition));
			}
			return done();
		}), "spin done");
		return seen;
	}

	static string At(Vector3 p)
	{
		for(int i = 0; i < 3; i++)
			for(int j = 0; j < 3; j++)
				if(Cells(i)[j].localPosition.ToString() == p.ToString()) return "c" + i + j;
		return p.ToString();
	}

	static string Lit(List<string> seen, int n)
	{
		// Sorting ordinally makes the result independent of lighting order; uppercase sorts first,
		// so "Pay_06" precedes "c01".
		return string.Join(" ", seen.Where(s => s.StartsWith(n + " ")).Select(s => s.Substring(s.IndexOf(' ') + 1)).OrderBy(s => s, StringComparer.Ordinal));
	}

	// Frame at which a spin began (the lever control turned off).
	class SpinWatch : MonoBehaviour
	{
		public int frame = -1;
		/// <summary>
		/// Keeps the first frame the lever control went inactive; the lever test resets it to -1
		/// between drags.
		/// </summary>
		void Update() { if(frame < 0 && !Idle()) frame = Time.frameCount; }
	}

	[Fact]
	public void Game1SpinStopsOnServerReelsAndShowsWin()
	{
		using(new Play("--seed 1"))
		{
			Ready("100");
			Spin("99900");
			List<string> seen = Watch(Idle);
			Assert.Equal(Sent(1), Shown());
			Assert.Equal("Pay_06 c01 c11 c21 line1", Lit(seen, 0));
			Assert.Contains("info WIN : 200", seen);
			Assert.Equal("200", Gm.textWin.text);
			Assert.Equal(Res.result.new_credit, Credit);
			// 99900 after the bet plus the 200 win gives 100100.
			Assert.Equal("100100", Credit);
			Assert.Equal(0.6f, Bar, 3);
		}
	}

	[Fact]
	public void Game2ReSpinsAreFreeAndCountDown()
	{
		using(new Play("--seed 5"))
		{
			Game(2, "100");
			Spin("99900");
			N002 game = Gm.goGame.GetComponent<N002>();
			// Stops once the re-spin background appears, which ends the paid spin's watch.
			List<string> seen = Watch(() => game.goReSpinBg.activeSelf);
			Assert.Equal(Sent(2), Shown());
			Assert.Equal("Pay_09 c01 c11 c21 line1", Lit(seen, 0));
			Assert.Equal(5, Res.result.re_spin_count);
			// The spin button's left and right number faces show the re-spin count.
			Assert.Equal("Free_L_00 Free_L_05", string.Join(" ", new[] { "Number_Left", "Number_Right" }.Select(s => Face(Gm.goButtonSpin[2].transform.Find(s)).name)));
			// the re-spin icons sit over the re-spin symbols, showing the count
			Func<IEnumerable<Transform>, string> at = ts => string.Join(" ", ts.Select(t => t.localPosition.ToString()).OrderBy(s => s));
			// Id 6 is R_RE-SPIN+5 in game 2's table; positions are sorted strings, so each active
			// icon must sit on such a cell.
			Assert.Equal(at(Enumerable.Range(0, 3).SelectMany(Cells).Where(c => Id(c) == 6)), at(game.goReSpinIcon.Where(g => g.activeSelf).Select(g => g.transform)));
			Assert.All(game.goReSpinIcon.Where(g => g.activeSelf), g => Assert.Equal("5", g.transform.Find("txt").GetComponent<Text>().text));
			string paid = Credit;
			long low = long.MaxValue;
			// The first icon's text is polled as the remaining count.
			Text count = game.goReSpinIcon[0].transform.Find("txt").GetComponent<Text>();
			var counts = new List<string>();
			seen = Watch(() =>
			{
				// The lowest credit shown during the re-spins must never fall below the credit
				// after the paid spin.
				low = Math.Min(low, long.Parse(Credit));
				if(counts.LastOrDefault() != count.text) counts.Add(count.text);
				return Idle();
			});
			Assert.Equal("5 4 3 2 1 0", string.Join(" ", counts));
			Assert.Equal(new[] { 4, 3, 2, 1, 0 }.Select(i => "info SPIN+ LEFT " + i), seen.Where(s => s.StartsWith("info SPIN+")));
			Assert.True(low >= long.Parse(paid), "a re-spin took credit");
			Assert.Equal("c11 line1", Lit(seen, 0)); // 1st re-spin, R_CHERRY_any1: only the cherry's cell, no pay-table cell
			Assert.Equal("", Lit(seen, 5));
			Assert.Equal(Res.result.new_credit, Credit);
			// Afterwards the normal spin button returns and the re-spin button goes away.
			Assert.True(Play.Until(() => Gm.goButtonSpin[0].activeSelf && !Gm.goButtonSpin[2].activeSelf));
		}
	}

	[Fact]
	public void Game3XpSymbolsShowScoreEffects()
	{
		using(new Play("--seed 1"))
		{
			Game(3, "500");
			Spin("99500");
			List<string> seen = Watch(Idle);
			Assert.Equal(Sent(3), Shown());
			// line 3 (bottom row, R_ORANGE_any1: the orange only), line 5 (diagonal anybar), the R_WXP+50 cell
			Assert.Equal("Pay_04 Pay_09 Pay_10 c00 c10 c11 c12 c22 fx+50@c12 line3 line5", Lit(seen, 0));
			// The effect object must be destroyed once it has played.
			Assert.True(Play.Until(() => EffectManager.Instance.transform.childCount == 0), "score effect destroyed");
			Assert.Equal("300", Gm.textWin.text);
			Assert.Equal(Res.result.new_credit, Credit);
			Assert.Equal("3", Gm.textLevel.text);
			Assert.Equal(10 / 300f, Bar, 3); // exp 10 + 500/2 + 50 (XP) = 310: level 3
		}
	}

	[Fact]
	public void SpinPressedAgainStopsReelsOnceAnswered()
	{
		using(new Play("--seed 3"))
		{
			Ready("100");
			Play.Do("click cbButtonSpin");
			Play.Do("click cbButtonSpin"); // no answer yet: ignored
			// Waits for the answer before pressing again.
			Assert.True(Play.Until(() => Res != null));
			Play.Do("click cbButtonSpin");
			// The third press stops the reels, so one step later they already show the sent
			// symbols.
			Host.Step();
			Assert.Equal(Sent(1), Shown());
			Assert.True(Play.Until(Idle));
			Assert.Equal(Res.result.new_credit, Credit);
		}
	}

	[Fact]
	public void LeverSpinsOnReleaseOrPastThreshold()
	{
		using(new Play("--seed 3"))
		{
			Ready("100");
			// A new object hosts SpinWatch so its Update runs every frame during the drags.
			SpinWatch w = new GameObject("watch").AddComponent<SpinWatch>();
			// 20 px a step, the lever (600 high) shrinking 40: a drag spins once it has shrunk 600/1.8
			Play.Do("drag goSpinLeverControl 160"); // shrinks 320: spins on release
			Assert.Equal("99900", Credit);
			// Either no spin was seen yet, or it began no earlier than the last frame, meaning the
			// spin came at release.
			Assert.True(w.frame < 0 || w.frame >= Time.frameCount - 1, "spun before release");
			Assert.True(Play.Until(Idle));
			w.frame = -1;
			Play.Do("drag goSpinLeverControl 120"); // past it at the 2nd of 6 steps: spins while dragging
			Assert.Equal("99800", Credit);
			// The spin began more than three frames before the drag ended, so it came while
			// dragging.
			Assert.True(w.frame >= 0 && w.frame < Time.frameCount - 3, "no spin before release");
		}
	}

	[Fact]
	public void AutoplayRepeatsUntilPressed()
	{
		using(new Play("--seed 3"))
		{
			Ready("100");
			Play.Do("hold cbButtonSpin");
			// Holding switches to the autoplay button.
			Assert.True(Gm.goButtonSpin[1].activeSelf);
			int spins = 0;
			object last = null;
			// Counts one spin per new answer and always returns false, so it only ticks inside the
			// waits.
			Func<bool> count = () => { if(Res != last) { last = Res; spins++; } return false; };
			Assert.True(Play.Until(() => count() || spins >= 3), "repeated spins");
			Play.Do("click cbButtonSpin");
			// A click during autoplay restores the normal button.
			Assert.True(Gm.goButtonSpin[0].activeSelf);
			Assert.True(Play.Until(() => count() || Idle()));
			int n = spins;
			// With the shorter wait, Until must give false: no further answer arrives.
			Assert.False(Play.Until(() => count() || spins > n, 1), "spun after stop");
		}
	}

	static List<string> Counting(Text text, Func<bool> done)
	{
		var shown = new List<string>();
		Assert.True(Play.Until(() =>
		{
			// Records each distinct value only while the text is visible.
			if(text.gameObject.activeInHierarchy && shown.LastOrDefault() != text.text) shown.Add(text.text);
			return done();
		}));
		long[] v = shown.Select(s => long.Parse(s, NumberStyles.AllowThousands, CultureInfo.InvariantCulture)).ToArray();
		// The values must number more than two, start at 0 and strictly rise; "0", "1,250",
		// "10,000" parse to 0, 1250, 10000 and pass.
		Assert.True(v.Length > 2 && v[0] == 0 && v.Zip(v.Skip(1), (a, b) => a < b).All(x => x), string.Join(" ", shown));
		return shown;
	}

	[Fact]
	public void BigWinCountsUpAndCloses()
	{
		using(new Play("--seed 6"))
		{
			Ready("100");
			Spin("99900");
			List<string> shown = Counting(Gm.textEventBigWin, Idle);
			Assert.True(Res.is_bigwin);
			Assert.Equal("10,000", shown.Last());
			Assert.False(Gm.aniEventBigWin.gameObject.activeSelf);
			Assert.Equal(Res.result.new_credit, Credit);
		}
	}

	[Fact]
	public void JackpotPopupCountsUpUntilClosed()
	{
		using(new Play("--seed 28"))
		{
			Game(3, "500");
			Spin("99500");
			string sum = null;
			// Done once the popup shows the jackpot line's win with commas; the assignment keeps
			// that string for the check below.
			Counting(Gm.textEventJackpot, () => Res != null && Gm.textEventJackpot.text == (sum = Gm.SetComma(Res.result.line.First(l => l.type == "R_JACKPOT").win)));
			Assert.Equal("100,025", sum);
			Play.Wait(2);
			Assert.True(Gm.aniEventJackpot.gameObject.activeSelf);
			// The popup stays open and the game is not idle until it is closed.
			Assert.False(Idle());
			Play.Do("click cbButtonJackpotPopupClose");
			// Current is set because this spin's answer arrived before the close, so its lights
			// count as answer 0.
			List<string> seen = Watch(() => !Gm.aniEventJackpot.gameObject.activeSelf && Idle(), true);
			// then the lines: 1 (R_JACKPOT), 2 (top row, R_ORANGE_any2: orange and R_WXP, not the bar), 4 (R_ORANGE_any1)
			Assert.Equal("c01 c02 c11 c21 c22 line1 line2 line4", Lit(seen, 0));
			Assert.Equal(Res.result.new_credit, Credit);
		}
	}

	[Fact]
	public void LevelUpPopupShowsBonus()
	{
		using(new Play("--seed 3"))
		{
			Ready("100");
			Spin("99900");
			Assert.True(Play.Until(Idle));
			// The first spin does not level up; the second reaches level 2.
			Assert.False(Gm.goLvUpGuest.activeSelf);
			Spin("99800");
			Assert.True(Play.Until(() => Gm.goLvUpGuest.activeSelf));
			Assert.Equal("2", Gm.goLvUpGuest.transform.Find("star_big/Level").GetComponent<Text>().text);
			Assert.Equal("50,000", Gm.goLvUpGuest.transform.Find("Text_Money").GetComponent<Text>().text);
			Assert.Equal("2", Gm.textLevel.text);
			Assert.Equal(0.1f, Bar, 3); // level 2: (120 - 100) / 200
			Play.Do("click CloseLvUp");
			Assert.True(Play.Until(() => !Gm.goLvUpGuest.activeSelf));
		}
	}

	[Fact]
	public void NumberFormatting()
	{
		// No seed and no login, since only formatting helpers are called.
		using(new Play(null, login: false))
		{
			Assert.Equal("1234567890", Gm.GetNumChange(10, 1234567890m)); // fits: as is
			Assert.Equal("12345678k", Gm.GetNumChange(10, 12345678901m)); // 1-3 digits over: thousands
			Assert.Equal("9999k", Gm.GetNumChange(6, 9999999m)); // cut, not rounded
			Assert.Equal("1234m", Gm.GetNumChange(6, 1234567890m)); // 4-6 over: millions
			Assert.Equal("1,234m", Gm.GetNumChangeEx(6, 1234567890m));
			Assert.Equal("123,456", Gm.GetNumChangeEx(6, 123456m));
			Assert.Equal("1,234,567", Gm.SetComma("1234567"));
			Assert.Equal("0", Gm.SetComma(0));
			Assert.Equal("-1500", Gm.SetComma(-1500)); // zero and below: plain
			Assert.Equal("", Gm.SetComma("12.5"));
		}
	}

	[Fact]
	public void ExpSliderPercentages()
	{
		using(new Play())
		{
			Gm.UpdateExpSlider("1", "50");
			Assert.Equal(0.5f, Bar, 3); // level 1: 50 / 100
			Gm.UpdateExpSlider("3", "450");
			Assert.Equal(0.5f, Bar, 3); // (450 - level 2's total 300) / level 3's 300
			Gm.UpdateExpSlider("1", "0");
			Gm.UpdateExpSliderBeforehand(25);
			Assert.Equal(0.22f, Bar, 3); // 10 + 25/2 (12)
		}
	}
}
