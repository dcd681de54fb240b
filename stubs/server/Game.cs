// Stands in for the game server's rules: users in memory by at_uid, spins, bonuses, jackpots, tournament rounds, shop.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace ServerStandIn
{
	class User
	{
		public string Uid, Nic;
		public Dictionary<string, string> Info = new Dictionary<string, string>();
		public long Credit, Exp;
		public int Level = 1, DailyCount, Spins, Respin;
		public DateTime Created, Login;
		public DateTime? LastDaily, LastHourly;
		public string[] Friends = new string[0];
		public bool Purchased;
	}

	public class Game
	{
		// Symbol names per game (the keys of the client's dicReel; "R_WXP" is sent as "R_WXP+N"), pay lines (rows per reel, no = index+1) and the fruit of the "_any" lines.
		class Def { public string[] Symbols; public int[][] Lines; public string Fruit; }
		static readonly Dictionary<string, Def> Games = new Dictionary<string, Def>
		{
			["game_1"] = new Def { Symbols = new[] { "R_SPACE", "R_BAR1", "R_BAR2", "R_BAR3", "R_SEVEN", "R_WILDx2", "R_WILDx3", "R_WILDx4", "R_WILDx5" }, Lines = new[] { new[] { 1, 1, 1 } } },
			["game_2"] = new Def { Symbols = new[] { "R_SPACE", "R_CHERRY", "R_BAR1", "R_BAR2", "R_BAR3", "R_SEVEN", "R_RE-SPIN+5", "R_WILDx2", "R_WILDx3" }, Lines = new[] { new[] { 1, 1, 1 } }, Fruit = "R_CHERRY" },
			["game_3"] = new Def { Symbols = new[] { "R_SPACE", "R_ORANGE", "R_BAR1", "R_BAR2", "R_BAR3", "R_SEVEN", "R_JACKPOT", "R_WXP" }, Lines = new[] { new[] { 1, 1, 1 }, new[] { 2, 2, 2 }, new[] { 0, 0, 0 }, new[] { 2, 1, 0 }, new[] { 0, 1, 2 } }, Fruit = "R_ORANGE" },
		};
		// Line pay in line bets; R_JACKPOT pays the jackpot of the bet's tier.
		static readonly Dictionary<string, int> Pays = new Dictionary<string, int>
		{
			["R_WILDx"] = 100, ["R_RE-SPIN+5"] = 100, ["R_SEVEN"] = 50, ["R_BAR3"] = 20, ["R_CHERRY"] = 15, ["R_ORANGE"] = 15,
			["R_BAR2"] = 10, ["R_BAR1"] = 5, ["R_CHERRY_any2"] = 3, ["R_ORANGE_any2"] = 3, ["anybar"] = 2, ["R_CHERRY_any1"] = 1, ["R_ORANGE_any1"] = 1,
		};
		// Tiers by bet per line (the bet tables' Low/Mid/High): jackpot and tournament bet_limit, jackpot seed, prizes.
		static readonly int[] Limits = { 500, 5000, 50000 };
		static readonly string[] Grades = { "Low", "Mid", "High" };
		static readonly string[] InfoKeys = { "at_region", "tz", "lang", "device", "login_type", "bv", "hwid", "gcm" };
		static readonly int[] PrizeRate = { 100, 50, 20 };
		public const int BigWinRate = 20, HourlyBonus = 1000, DailyBonus = 2000, FriendBonus = 100, FacebookBonus = 20000, InviteBonus = 1000, LevelBonus = 25000, ReSpins = 5;

		readonly Settings settings;
		readonly Action<JObject> announce;
		readonly JArray exp, shop;
		readonly string defaultBet;
		readonly Dictionary<string, User> users = new Dictionary<string, User>();
		readonly long[] jackpot = Limits.Select(l => (long)l * 200).ToArray();
		readonly Dictionary<long, Dictionary<string, long>[]> scores = new Dictionary<long, Dictionary<string, long>[]>();
		readonly HashSet<long> paid = new HashSet<long>();
		int nextId;

		public Game(Settings s, string dataDir, Action<JObject> announce)
		{
			settings = s;
			this.announce = announce;
			exp = (JArray)JObject.Parse(File.ReadAllText(Path.Combine(dataDir, "exp.json")))["data"];
			shop = (JArray)JObject.Parse(File.ReadAllText(Path.Combine(dataDir, "cash_shop.json")))["data"];
			defaultBet = (string)JObject.Parse(File.ReadAllText(Path.Combine(dataDir, "bet_game_1.json")))["betInfo"][0]["bet"];
		}

		public JObject Config(string baseUrl)
		{
			return new JObject
			{
				["server_info"] = new JObject
				{
					["SERVER_MODE"] = settings.Mode, ["ServerVersion"] = settings.Version, ["node_app"] = baseUrl,
					["ClientConfig"] = baseUrl + "client/client_config.json", ["client_resouce_url"] = baseUrl,
					["redirection_android"] = "market://details?id=com.example.slots", ["redirection_ios"] = "itms-apps://itunes.apple.com/app/id000000000",
					["baseURL"] = baseUrl, ["dataCashShop"] = "data/cash_shop.json", ["dataExp"] = "data/exp.json", ["dataGameList"] = "data/game_list.json",
					["SMS_ANDROID"] = "Come and spin with me! " + baseUrl, ["SMS_IOS"] = "Come and spin with me! " + baseUrl,
				},
				["setting"] = new JObject { ["jackpot_ping"] = settings.JackpotPing, ["socket_reconnect_delay"] = 5, ["sns_invite_bonus"] = InviteBonus },
				["SERVER_VAR"] = new JObject { ["DEFAULT_GAME"] = "game_1", ["DEFAULT_BET"] = defaultBet },
			};
		}

		// The 3x3 window reel_9[reel][row] of a user's n-th spin (counting from 0): the same for every user, given the seed.
		public static string[][] Reels(int seed, int spin, string gameType)
		{
			var rng = new Random(unchecked(seed * 1000003 + spin));
			string[] sym = Games[gameType].Symbols;
			return Enumerable.Range(0, 3).Select(r => Enumerable.Range(0, 3).Select(row =>
			{
				string s = sym[rng.Next(sym.Length)];
				return s == "R_WXP" ? s + "+" + 10 * rng.Next(1, 6) : s;
			}).ToArray()).ToArray();
		}

		static bool Wild(string s) { return s.StartsWith("R_WILD") || s == "R_RE-SPIN+5" || s.StartsWith("R_WXP"); }

		// Line type of three cells, as the client's dicPaytableAni names them (null: no win). Wilds stand for any symbol but space and jackpot.
		public static string LineType(string[] c, string fruit)
		{
			if (c.All(Wild)) return c.All(x => x == "R_RE-SPIN+5") ? "R_RE-SPIN+5" : "R_WILDx";
			if (c.All(x => x == "R_JACKPOT")) return "R_JACKPOT";
			var real = c.Where(x => !Wild(x)).Distinct().ToList();
			if (real.Count == 1 && real[0] != "R_SPACE" && real[0] != "R_JACKPOT") return real[0];
			if (real.All(x => x.StartsWith("R_BAR"))) return "anybar";
			if (fruit == null) return null;
			int f = c.Count(x => x == fruit), w = c.Count(Wild);
			if (f > 0 && f + w == 2) return fruit + "_any2";
			if (f == 1 && w == 0) return fruit + "_any1";
			return null;
		}

		static int Tier(int bet)
		{
			int i = Array.FindIndex(Limits, l => l >= bet);
			return i < 0 ? Limits.Length - 1 : i;
		}

		public JObject Request(string cmd, NameValueCollection f, string host)
		{
			lock (users)
			{
				var res = new JObject { ["eCmd"] = cmd, ["si"] = int.TryParse(f["si"], out int si) ? si : 0 };
				string uid = f["at_uid"] ?? "";
				users.TryGetValue(uid, out User u);
				if (u != null) foreach (string k in InfoKeys) if (f[k] != null) u.Info[k] = f[k];
				DateTime now = DateTime.Now;
				switch (cmd)
				{
					case "eCREATE_USER":
						res["is_create"] = u == null;
						if (u == null) u = Create(uid, f, now);
						break;
					case "eADMIN_delete_user":
						res["deleted"] = users.Remove(uid);
						return res;
					case "eLOGIN":
						if (u == null) break;
						u.Login = now;
						res["jackpot_info"] = JackpotInfo();
						res["server_time"] = now.ToString("yyyy-MM-dd HH:mm:ss");
						res["socket_io"] = host;
						break;
					case "eCHANGE_GAME":
						if (u == null) break;
						if (!Games.ContainsKey(f["game_type"] ?? "")) return Error(res, "[unknown game]");
						u.Respin = 0;
						break;
					case "eGAME_SPIN":
						if (u == null) break;
						return Spin(res, u, f["game_type"] ?? "", int.Parse(f["bet"] ?? "0"), now);
					case "eJACKPOT_INFO":
						if (u == null) break;
						res["jackpot_info"] = JackpotInfo();
						res["tournament"] = Tournament();
						break;
					case "eBONUS_COLLECT_NOW":
						if (u == null) break;
						return Collect(u, cmd, f["si"], now);
					case "eSEND_FRIENDS":
						// The client sends a new Facebook user's friends before it creates that user.
						if (u == null) u = Create(uid, f, now);
						u.Friends = (f["friends"] ?? "").Split(new[] { "FB:" }, StringSplitOptions.RemoveEmptyEntries).Select(x => x.Trim(':')).Where(x => x.Length > 0).Distinct().ToArray();
						break;
					case "eFRENDS_INVITE_BONUS":
						if (u == null) break;
						int n = 0;
						try { n = ((JArray)JObject.Parse(f["info"] ?? "{}")["to"] ?? new JArray()).Count; } catch { }
						res["invite_friend"] = n;
						res["bonus_credit"] = n * InviteBonus;
						res["prev_credit"] = u.Credit.ToString();
						u.Credit += n * InviteBonus;
						res["credit"] = u.Credit.ToString();
						res["server_msg"] = n > 0 ? "You invited " + n + " friend(s): " + n * InviteBonus + " credits added." : "No friend was invited.";
						break;
					case "eSHOP":
						if (u == null) break;
						JToken item = shop.FirstOrDefault(x => (string)x["sid"] == f["sid"]);
						if (item == null) return Error(res, "[unknown item]");
						u.Credit += long.Parse((string)item["credit"]);
						u.Purchased = true;
						res["server_msg"] = "Thank you for your purchase ($" + f["price"] + "): " + (string)item["credit"] + " credits added.";
						break;
					default:
						return null;
				}
				if (u == null) return Error(res, "[not exist user] " + uid);
				res["tbl_user"] = UserJson(u, now);
				return res;
			}
		}

		User Create(string uid, NameValueCollection f, DateTime now)
		{
			User u = users[uid] = new User { Uid = uid, Nic = f["nic"] ?? "guest", Created = now, Login = now, Credit = settings.Credit + (uid.StartsWith("FB:") ? FacebookBonus : 0) };
			foreach (string k in InfoKeys) if (f[k] != null) u.Info[k] = f[k];
			u.Info["_id"] = (++nextId).ToString();
			return u;
		}

		static JObject Error(JObject res, string error) { res["error"] = error; return res; }

		JArray JackpotInfo()
		{
			return new JArray(Limits.Select((l, i) => new JObject { ["kind"] = (i + 1).ToString(), ["jackpot_credit"] = jackpot[i].ToString(), ["bet_limit"] = l }));
		}

		// A spin: bet x lines taken (a game_2 re-spin is free), window drawn, lines paid, exp and level, jackpot and tournament score.
		JObject Spin(JObject res, User u, string gameType, int bet, DateTime now)
		{
			if (!Games.TryGetValue(gameType, out Def def)) return Error(res, "[unknown game]");
			int lines = def.Lines.Length, totalBet = bet * lines, tier = Tier(bet);
			bool free = gameType == "game_2" && u.Respin > 0;
			if (!free && u.Credit < totalBet) return Error(res, "[not enough credit]");
			long oldCredit = u.Credit;
			if (free) u.Respin--;
			else
			{
				u.Credit -= totalBet;
				jackpot[tier] += totalBet / 20;
			}
			string[][] reel = Reels(settings.Seed, u.Spins++, gameType);
			var lineRes = new JArray();
			int totalWin = 0;
			for (int i = 0; i < lines; i++)
			{
				string[] cells = Enumerable.Range(0, 3).Select(r => reel[r][def.Lines[i][r]]).ToArray();
				string type = LineType(cells, def.Fruit);
				if (type == null) continue;
				var line = new JObject { ["type"] = type, ["reels"] = new JArray(cells), ["no"] = i + 1 };
				int win;
				if (type == "R_JACKPOT")
				{
					win = (int)jackpot[tier];
					jackpot[tier] = (long)Limits[tier] * 200;
					line["jackpot_user_credit"] = win.ToString();
					announce(new JObject { ["cmd"] = "R_JACKPOT", ["data"] = new JObject { ["cmd"] = "R_JACKPOT", ["at_uid"] = u.Uid, ["jackpot_user_credit"] = win.ToString() } });
				}
				else win = Pays[type] * bet;
				line["win"] = win;
				totalWin += win;
				lineRes.Add(line);
			}
			int reSpin = 0;
			if (gameType == "game_2" && !free && reel.Any(r => r[1] == "R_RE-SPIN+5")) u.Respin = reSpin = ReSpins;
			int xp = reel.SelectMany(r => r).Where(s => s.StartsWith("R_WXP+")).Sum(s => int.Parse(s.Substring(6)));
			u.Credit += totalWin;
			u.Exp += 10 + totalBet / 2 + xp;
			int oldLevel = u.Level;
			long bonus = 0;
			while (u.Level < exp.Count && u.Exp >= (long)exp[u.Level - 1]["exp_total"])
			{
				u.Level++;
				bonus += (long)LevelBonus * u.Level;
			}
			u.Credit += bonus;
			long k = RoundOf(now, out bool online);
			if (online && totalWin > 0)
			{
				var grade = Scores(k)[tier];
				grade[u.Uid] = (grade.TryGetValue(u.Uid, out long sc) ? sc : 0) + totalWin;
			}
			res["jackpot_info"] = JackpotInfo();
			res["tournament"] = Tournament();
			res["level_up"] = u.Level == oldLevel ? null : new JObject
			{
				["level"] = u.Level - 1, ["exp_total"] = (int)exp[u.Level - 2]["exp_total"],
				["exp_for_level_up"] = (int)exp[u.Level - 1]["exp_for_level_up"], ["credit_bonus"] = (int)bonus,
			};
			res["is_bigwin"] = totalWin >= BigWinRate * totalBet;
			res["result"] = new JObject
			{
				["line"] = lineRes, ["re_spin_count"] = reSpin, ["xp_add"] = xp, ["total_win"] = totalWin, ["bet"] = bet.ToString(),
				["free_spin_count_add"] = 0, ["free_spin_count"] = "0", ["new_credit"] = u.Credit.ToString(), ["old_credit"] = oldCredit.ToString(),
			};
			res["reel_selected"] = new JArray(reel.Select(r => r[1]));
			res["reel_9"] = JArray.FromObject(reel);
			res["tbl_user"] = UserJson(u, now);
			return res;
		}

		// Bonuses: the daily one waits from the next day on (amount grows with the days in a row, up to 5), the hourly one and the friends one (per friend) from the next hour on.
		bool DailyWaiting(User u, DateTime now) { return u.LastDaily == null || u.LastDaily.Value.Date < now.Date; }
		bool HourlyWaiting(User u, DateTime now) { return u.LastHourly == null || Hour(u.LastHourly.Value) < Hour(now); }
		static DateTime Hour(DateTime t) { return t.Date.AddHours(t.Hour); }
		int DailyCount(User u, DateTime now)
		{
			if (!DailyWaiting(u, now)) return u.DailyCount;
			return u.LastDaily != null && u.LastDaily.Value.Date == now.Date.AddDays(-1) ? u.DailyCount + 1 : 1;
		}
		int Daily(User u, DateTime now) { return DailyWaiting(u, now) ? DailyBonus * Math.Min(DailyCount(u, now), 5) : 0; }
		int Hourly(User u, DateTime now) { return HourlyWaiting(u, now) ? HourlyBonus : 0; }
		int Friends(User u, DateTime now) { return HourlyWaiting(u, now) ? FriendBonus * u.Friends.Length : 0; }

		JObject Collect(User u, string cmd, string si, DateTime now)
		{
			long prev = u.Credit;
			u.Credit += Daily(u, now) + Hourly(u, now) + Friends(u, now);
			if (DailyWaiting(u, now)) { u.DailyCount = DailyCount(u, now); u.LastDaily = now; }
			if (HourlyWaiting(u, now)) u.LastHourly = now;
			return new JObject { ["eCmd"] = cmd, ["si"] = si, ["prev_credit"] = prev.ToString(), ["credit"] = u.Credit.ToString() };
		}

		JObject UserJson(User u, DateTime now)
		{
			var o = new JObject { ["_id"] = u.Info.TryGetValue("_id", out string id) ? id : "0" };
			foreach (string k in new[] { "at_region", "tz", "lang", "device" }) o[k] = u.Info.TryGetValue(k, out string v) ? v : "";
			o["at_uid"] = u.Uid;
			foreach (string k in new[] { "login_type", "bv", "hwid", "gcm" }) o[k] = u.Info.TryGetValue(k, out string v) ? v : "";
			o["nic"] = u.Nic;
			o["level"] = u.Level.ToString();
			o["exp"] = u.Exp.ToString();
			o["free_spin_count"] = "0";
			o["credit"] = u.Credit.ToString();
			o["at_login"] = new DateTimeOffset(u.Login).ToUnixTimeSeconds().ToString();
			o["continue_daily_count"] = DailyCount(u, now).ToString();
			o["next_bonus_day"] = (DailyWaiting(u, now) ? now : u.LastDaily.Value.AddDays(1)).ToString("yyyyMMdd");
			o["next_bonus_hour"] = (HourlyWaiting(u, now) ? now : u.LastHourly.Value.AddHours(1)).ToString("yyyyMMddHH");
			o["at_create_timestamp"] = new DateTimeOffset(u.Created).ToUnixTimeSeconds().ToString();
			o["daily_bonus"] = Daily(u, now).ToString();
			o["hourly_bonus"] = Hourly(u, now).ToString();
			o["friends_bonus"] = Friends(u, now).ToString();
			o["free_spin_last_bet"] = "0";
			o["is_perchase"] = u.Purchased;
			return o;
		}

		// Tournament rounds of settings.Round seconds counted from the epoch: scores (spin wins) count while online; the last
		// Wait seconds are offline and show the round's result. The round's top three get the prizes when it goes offline.
		int Wait { get { return Math.Min(30, settings.Round / 2); } }

		long RoundOf(DateTime now, out bool online)
		{
			long t = new DateTimeOffset(now).ToUnixTimeSeconds();
			online = t % settings.Round < settings.Round - Wait;
			return t / settings.Round;
		}

		Dictionary<string, long>[] Scores(long k)
		{
			if (!scores.TryGetValue(k, out var s)) scores[k] = s = Limits.Select(l => new Dictionary<string, long>()).ToArray();
			return s;
		}

		static List<KeyValuePair<string, long>> Ranked(Dictionary<string, long> grade)
		{
			return grade.Where(p => p.Value > 0).OrderByDescending(p => p.Value).ThenBy(p => p.Key, StringComparer.Ordinal).ToList();
		}

		JObject Tournament()
		{
			DateTime now = DateTime.Now;
			long k = RoundOf(now, out bool online), t = new DateTimeOffset(now).ToUnixTimeSeconds(), start = k * settings.Round;
			foreach (long r in scores.Keys.ToList())
			{
				if (r < k - 1) { scores.Remove(r); paid.Remove(r); continue; }
				if ((r < k || !online) && paid.Add(r))
					for (int g = 0; g < Limits.Length; g++)
					{
						var top = Ranked(scores[r][g]);
						for (int i = 0; i < top.Count && i < 3; i++)
							if (users.TryGetValue(top[i].Key, out User w)) w.Credit += (long)Limits[g] * PrizeRate[i];
					}
			}
			Func<long, int> minute = s => DateTimeOffset.FromUnixTimeSeconds(s).ToLocalTime().Minute;
			long end = (start + settings.Round + 59) / 60 * 60;
			var list = new JArray(Limits.Select((l, g) => new JObject
			{
				["grade"] = Grades[g], ["bet_limit"] = l,
				["rank"] = new JArray(PrizeRate.Select((p, i) => new JObject { ["rank"] = i + 1, ["prize"] = l * p })),
				["user_score"] = new JArray(Ranked(Scores(k)[g]).Select((p, i) => new JObject { ["at_uid"] = p.Key, ["score"] = p.Value.ToString(), ["rank"] = i + 1 })),
			}));
			return new JObject
			{
				["time"] = new JObject
				{
					["wait_time"] = Wait, ["run_time"] = settings.Round - Wait, ["curr"] = now.Minute, ["period"] = settings.Round,
					["remain"] = (int)(online ? start + settings.Round - Wait - t : start + settings.Round - t), ["tag"] = k.ToString(),
					["start"] = minute(start), ["end"] = minute(end), ["is_online"] = online,
				},
				["list"] = list,
			};
		}
	}
}
