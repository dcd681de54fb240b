using UnityEngine;
using UnityEngine.UI;

// The prefab assets the scripts load with Resources.Load (the engine's Resources folder held them).
public static class Prefabs
{
	class Parts
	{
		public GameObject root, icon, payTable, popup;
		public Animation aniPayTable, aniLine;
		public Animation[] aniLineWin, aniIcon;
		public Text[] txt;
	}

	public static void Register()
	{
		Parts p = Game("N001", new[] { "R_SPACE", "R_BAR1", "R_BAR2", "R_BAR3", "R_SEVEN", "R_WILDx" }, 5, 6, 1, 0);
		N001 g1 = p.root.AddComponent<N001>();
		g1.reelControl = Reel<N001ReelControl>(p);
		g1.reelControl.goReelIcon = p.icon;
		p.icon.AddComponent<N001ReelIcon>().aniIcon = p.aniIcon;
		g1.aniPayTable = p.aniPayTable; g1.aniLine = p.aniLine; g1.aniLineWin = p.aniLineWin;
		g1.goPayTable = p.payTable; g1.goPayTablePopup = p.popup;
		Buttons(p, g1.cbButtonPayTablePopup, g1.cbButtonPayTablePopupClose);

		p = Game("N002", new[] { "R_SPACE", "R_CHERRY", "R_BAR1", "R_BAR2", "R_BAR3", "R_SEVEN", "WildRespin5", "R_WILDx" }, 7, 9, 1, 7);
		N002 g2 = p.root.AddComponent<N002>();
		g2.reelControl = Reel<N002ReelControl>(p);
		g2.reelControl.goReelIcon = p.icon;
		p.icon.AddComponent<N002ReelIcon>().aniIcon = p.aniIcon;
		g2.aniPayTable = p.aniPayTable; g2.aniLine = p.aniLine; g2.aniLineWin = p.aniLineWin;
		g2.goPayTable = p.payTable; g2.goPayTablePopup = p.popup; g2.txtPayTableBetMeney = p.txt;
		g2.goReSpinBg = Ui.Image("goReSpinBg", p.root).gameObject;
		g2.goReSpinBg.SetActive(false);
		g2.goReSpinIcon = new GameObject[3];
		for(int i = 0; i < g2.goReSpinIcon.Length; i++)
		{
			g2.goReSpinIcon[i] = Ui.Image("goReSpinIcon_" + (i + 1), p.root, "WildRespin5").gameObject;
			Ui.Text("txt", g2.goReSpinIcon[i]);
			g2.goReSpinIcon[i].SetActive(false);
		}
		Buttons(p, g2.cbButtonPayTablePopup, g2.cbButtonPayTablePopupClose);

		p = Game("N003", new[] { "R_SPACE", "R_ORANGE", "R_BAR1", "R_BAR2", "R_BAR3", "R_SEVEN", "R_JACKPOT", "R_WXP" }, -1, 10, 5, 8);
		N003 g3 = p.root.AddComponent<N003>();
		g3.reelControl = Reel<N003ReelControl>(p);
		g3.reelControl.goReelIcon = p.icon;
		p.icon.AddComponent<N003ReelIcon>().aniIcon = p.aniIcon;
		g3.aniPayTable = p.aniPayTable; g3.aniLine = p.aniLine; g3.aniLineWin = p.aniLineWin;
		g3.goPayTable = p.payTable; g3.goPayTablePopup = p.popup; g3.txtPayTableBetMeney = p.txt;
		Buttons(p, g3.cbButtonPayTablePopup, g3.cbButtonPayTablePopupClose);

		// More Slots tile: GameManager sets the title sprite and wires the root's Button.
		GameObject go = Host.Prefab("Prefab/Item_MoreSlots");
		go.AddComponent<Image>().sprite = Ui.Blank("Item_MoreSlots");
		go.AddComponent<Button>();
		go.AddComponent<Item_MoreSlots>().imageIcon = Ui.Image("imageIcon", go);

		// Offer rows of the cash shop and the deal popups (Item_Hotdeal2: the bonus deal's row).
		foreach(string n in new[] { "Item_Hotdeal", "Item_Hotdeal2" })
		{
			go = Host.Prefab("Prefab/" + n);
			go.AddComponent<Image>().sprite = Ui.Blank(n);
			Item_Hotdeal0 item = go.AddComponent<Item_Hotdeal0>();
			item.textSale = Ui.Text("textSale", go);
			item.imageStrike = Ui.Image("imageStrike", item.textSale.gameObject);
			item.textReward = Ui.Text("textReward", go);
			item.btnBuy = Ui.Button("btnBuy", go);
			item.textBuy = Ui.Text("textBuy", item.btnBuy.gameObject);
		}

		// Bet button: its Text's Gradient takes the colours of Gradient_1 (high), _2 (mid) or _3 (low).
		go = Host.Prefab("Prefab/Button_Bet");
		go.AddComponent<Image>().sprite = Ui.Blank("Button_Bet");
		go.AddComponent<Button>();
		GameObject text = Ui.Text("Text", go).gameObject;
		text.AddComponent<Gradient>();
		Color32[] colors = { new Color32(255, 230, 90, 255), new Color32(200, 120, 0, 255), new Color32(230, 230, 230, 255), new Color32(120, 120, 140, 255), new Color32(140, 230, 255, 255), new Color32(0, 110, 200, 255) };
		for(int i = 0; i < 3; i++)
			Ui.Add<Gradient>("Gradient_" + (i + 1), text, false).SetColor(colors[i * 2], colors[i * 2 + 1]);

		// Score effect EffectManager places over the reels: "+N" in its Text while "Effect_Score" plays.
		go = Host.Prefab("Prefab/Effect_Score");
		Ui.Anim(go, "Effect_Score");
		Ui.Text("Text", go);
	}

	// A game prefab without its controller: reel icon prefab (one aniIcon child per symbol id, the wild's with
	// a "txt" multiplier), pay table with Pay_01.. cells, pay-table popup with its amount texts, line animations.
	static Parts Game(string id, string[] icons, int wild, int pays, int lines, int texts)
	{
		Parts p = new Parts();
		p.root = Host.Prefab("Prefab/" + id);

		p.icon = Host.Prefab(null);
		p.icon.name = id + "ReelIcon";
		p.aniIcon = new Animation[icons.Length];
		for(int i = 0; i < icons.Length; i++)
		{
			GameObject c = Ui.Image(icons[i], p.icon).gameObject;
			p.aniIcon[i] = Ui.Anim(c, "R_Idle", "R_Win", "R_NoWin");
			if(i == wild) Ui.Text("txt", c, "2X");
			c.SetActive(false);
		}

		p.payTable = Ui.Image("goPayTable", p.root).gameObject;
		p.aniPayTable = Ui.Anim(p.payTable, id + "_PT_Stay", id + "_PT_Spin_01", id + "_PT_Spin_02", id + "_PT_Spin_03");
		for(int i = 1; i <= pays; i++)
			Ui.Anim(Ui.Image("Pay_" + i.ToString("D2"), p.payTable).gameObject, "Pay_On", "Pay_Off");

		p.aniLine = Ui.Anim(Ui.Go("aniLine", p.root), "Line_Idle", "Line_On_0" + lines);
		p.aniLineWin = new Animation[lines];
		for(int i = 0; i < lines; i++)
			p.aniLineWin[i] = Ui.Anim(Ui.Image("aniLineWin_" + (i + 1), p.aniLine.gameObject).gameObject, "Line_Win", "Line_NoWin");

		p.popup = Ui.Image("goPayTablePopup", p.root).gameObject;
		p.popup.AddComponent<Animator>();
		p.txt = new Text[texts];
		for(int i = 0; i < texts; i++)
			p.txt[i] = Ui.Text("txtPayTableBetMeney_" + (i + 1), p.popup);
		p.popup.SetActive(false);
		return p;
	}

	// The reel control sits under the game object (N002 reaches the game through its parent); ReelInit adds the reel columns.
	static T Reel<T>(Parts p) where T : Component
	{
		T r = Ui.Add<T>("reelControl", p.root);
		r.transform.SetAsFirstSibling();
		return r;
	}

	static void Buttons(Parts p, UnityEngine.Events.UnityAction open, UnityEngine.Events.UnityAction close)
	{
		Ui.Button("cbButtonPayTablePopup", p.root, open);
		Ui.Button("cbButtonPayTablePopupClose", p.popup, close);
	}
}
