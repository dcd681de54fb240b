/*
 * Runs a three-reel, one-line slot game as a state machine stepped in Update: eGameState picks the
 * phase and eGameSubState the step within it. A spin takes the total bet off the local credit,
 * asks NetworkManager for a result and waits until cbSpinRES turns the returned symbol names into
 * ids for the reel control. Once the last reel stops, CheckWinScore reads the server's line
 * results to mark winning cells, total the win and choose a jackpot, big-win or plain win display.
 * Play then returns to idle or to the auto-spin delay, and every timed step measures from the
 * fTimeDelay that SetState resets.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class N001 : MonoBehaviour {

	/// <summary>
	/// Symbol ids used in the strips and in CReelServerREQ; dicReel maps the server's symbol names
	/// onto these values.
	/// </summary>
	public struct REEL_TYPE{
		public const int R_SPACE				= 0;
		public const int R_BAR1					= 1;
		public const int R_BAR2					= 2;
		public const int R_BAR3					= 3;
		public const int R_SEVEN				= 4;
		public const int R_WILDx2				= 5;
		public const int R_WILDx3				= 6;
		public const int R_WILDx4				= 7;
		public const int R_WILDx5				= 8;
	};

	public N001ReelControl reelControl;
	public Animation aniPayTable;
	public Animation aniLine;
	public Animation[] aniLineWin;

	public GameObject goPayTable;
	public GameObject goPayTablePopup;

	// A wild at entry 2 of each strip is turned into 3X, 5X and 4X by ReelRandomMixed.
	int[][] VReel = new int[][] {
	new int[] {5,0,5,0,5,0,1,0,1,0,1,0,1,0,
		1,0,1,0,1,0,1,0,1,0,1,0,1,0,
		1,0,1,0,1,0,1,0,1,0,1,0,1,0,
		1,0,1,0,1,0,1,0,1,0,1,0,1,0,
		1,0,1,0,1,0,1,0,1,0,1,0,1,0},
	new int[] {5,0,5,0,5,0,1,0,1,0,1,0,1,0,
		1,0,1,0,1,0,1,0,1,0,1,0,1,0,
		1,0,1,0,1,0,1,0,1,0,1,0,1,0,
		1,0,1,0,1,0,1,0,1,0,1,0,1,0,
		1,0,1,0,1,0,1,0,1,0,1,0,1,0},
	new int[] {5,0,5,0,5,0,1,0,1,0,1,0,1,0,
		1,0,1,0,1,0,1,0,1,0,1,0,1,0,
		1,0,1,0,1,0,1,0,1,0,1,0,1,0,
		1,0,1,0,1,0,1,0,1,0,1,0,1,0,
		1,0,1,0,1,0,1,0,1,0,1,0,1,0}
	};

	/// <summary>
	/// Symbol ids of the latest server result, indexed [i][j] in the same way as the response's
	/// reel_9 and filled by cbSpinRES.
	/// </summary>
	int[][] CReelServerREQ = new int[][] {
	new int[3],
	new int[3],
	new int[3]
	};
	/// <summary>
	/// Per-cell win marks handed to reelControl.SetAniWin; CheckWinScore clears them each spin, and
	/// CheckWin sets the cells of winning lines to REEL_ICON_ANI.WIN.
	/// </summary>
	int[][] VReelWinCheck = new int[][] {
	new int[3],
	new int[3],
	new int[3]
	};

	/// <summary>
	/// Given to the reel control in Start; its length of 3 also sizes each WinLineInfo's winPos.
	/// </summary>
	int[] stopkey = new int[] {22,37,52};

	/// <summary>
	/// One row per pay line and one column per reel, each entry being the row index of that reel's
	/// cell on the line. The single line here uses row 1 of every reel.
	/// </summary>
	int[,] WIN_LINE = new int[,] {
		{1,1,1},
	};

	/// <summary>
	/// Number of active lines. It is multiplied into the total bet and bounds the loops over
	/// winLineInfo and aniLineWin, so it must not exceed their length of 1.
	/// </summary>
	private int iPayLines = 1;
	private int iPayLinesMax = 1;

	/// <summary>
	/// Bet per line, replaced from GameManager.iCurBetMoeny in ChangeBet; iTotalBet is this times
	/// iPayLines, for example 1 × 50 = 50.
	/// </summary>
	private int iBet = 50;
	private int iTotalBet = 0;
	private bool bWin;
	private decimal dmWin;
	private bool bAutoPlay;

	/// <summary>
	/// One entry per WIN_LINE row, created in Start and reset by CheckWinScore before each
	/// evaluation.
	/// </summary>
	WinLineInfo[] winLineInfo = new WinLineInfo[1];

	/// <summary>
	/// Seconds since the last SetState or explicit reset, advanced at the end of every Update; it
	/// times the auto-spin delay and the count-up displays.
	/// </summary>
	private float fTimeDelay = 0;
	/// <summary>
	/// Reset on entering the win display, so a Spin press can skip the display only 0.3 s after it
	/// starts.
	/// </summary>
	private float fWinSpinPressDelay = 0;

	/// <summary>
	/// Filled once by SetDicReel; cbSpinRES needs every symbol name the server sends to be present
	/// here.
	/// </summary>
	Dictionary<string,int> dicReel = new Dictionary<string,int>();
	/// <summary>
	/// Maps a winning line's type to the pay-table cell it lights. A line type lights Pay_01 only
	/// if it is exactly the text "R_WILDx".
	/// </summary>
	Dictionary<string,string> dicPaytableAni = new Dictionary<string,string>();

	private GAME_STATE eGameState = GAME_STATE.GS_NONE;
	private GAME_STATE eGameSubState = GAME_STATE.GS_NONE;
	private TEXT_STATE eTextState = TEXT_STATE.TS_NONE;

	Color textColorGreen = new Color(173/255f,254/255f,0f);
	Color textColorYellow = new Color(1,206/255f,0f);
	Color textColorRed = new Color(1,0,0);

	/// <summary>
	/// Interval in seconds between visibility toggles of flashing info text.
	/// </summary>
	private float fTextFlashesTimeMax = 1f;
	private float fTextFlashesTime = 0;

	/// <summary>
	/// Set when the player asks the spinning reels to stop early, so a second press in the same
	/// spin does nothing; cleared when the next spin starts.
	/// </summary>
	private bool bReelStop = false;

	private void Start(){
		reelControl.ReelInit(3,3,150,100,10,0,0,-90,VReel);
		reelControl.SetStopKey(stopkey);

		// SetState enters GS_LOOP0, so the next Update shows the flashing "Press Spin" prompt.
		SetState(GAME_STATE.GS_STAY);

		GameManager.instance.UpdateTextWin(dmWin);
		UpdateTextBet();
		GameManager.instance.UpdateTextCredit();

		// SetInit also resets the line count and recomputes the total bet shown a few steps
		// earlier.
		SetInit();

		SetDicReel();

		bAutoPlay = false;
		GameManager.instance.goButtonSpin[0].SetActive(true);
		GameManager.instance.goButtonSpin[1].SetActive(false);
		GameManager.instance.goButtonSpin[2].SetActive(false);

		aniPayTable.Play("N001_PT_Stay");

		// Each WinLineInfo gets room for one position per reel, taken from stopkey's length.
		for(int i = 0; i < (WIN_LINE.GetLength(0)); i++)
		{
			winLineInfo[i] = new WinLineInfo(stopkey.Length);
		}
	}

	/// <summary>
	/// Dictionary.Add throws on a repeated key, so this may run only once; Start is its only caller
	/// here.
	/// </summary>
	private void SetDicReel(){
		dicReel.Add("R_SPACE"			,REEL_TYPE.R_SPACE);
		dicReel.Add("R_BAR1"			,REEL_TYPE.R_BAR1);
		dicReel.Add("R_BAR2"			,REEL_TYPE.R_BAR2);
		dicReel.Add("R_BAR3"			,REEL_TYPE.R_BAR3);
		dicReel.Add("R_SEVEN"			,REEL_TYPE.R_SEVEN);
		dicReel.Add("R_WILDx2"			,REEL_TYPE.R_WILDx2);
		dicReel.Add("R_WILDx3"			,REEL_TYPE.R_WILDx3);
		dicReel.Add("R_WILDx4"			,REEL_TYPE.R_WILDx4);
		dicReel.Add("R_WILDx5"			,REEL_TYPE.R_WILDx5);

		dicPaytableAni.Add("R_WILDx"			,"Pay_01");
		dicPaytableAni.Add("R_SEVEN"			,"Pay_02");
		dicPaytableAni.Add("R_BAR3"			,	"Pay_03");
		dicPaytableAni.Add("R_BAR2"			,	"Pay_04");
		dicPaytableAni.Add("R_BAR1"			,	"Pay_05");
		dicPaytableAni.Add("anybar"			,	"Pay_06");
	}

	/// <summary>
	/// Hands this game's spin, long-press, bet, reel-reset and jackpot-close handlers to
	/// GameManager, so the shared buttons reach this controller. It also turns off auto play and
	/// stops sound-effect channel 10, the one the reel spin sound plays on.
	/// </summary>
	public void SetInit(){
		GameManager.instance.SetMethod(cbButtonSpin, cbButtonSpinLongPress, ChangeBet, ReelSpinInit, cbButtonJackpotPopupClose);

		bAutoPlay = false;

		iPayLines = iPayLinesMax;
		SetPayLinesAni();
		aniLine.Play("Line_Idle");

		UpdateTextBet();

		GameManager.instance.SetJackpotIndex();

		SoundManager.Instance.SoundStop(SOUND.SE,10);
	}

	private void Update(){
		switch(eGameState){
			case GAME_STATE.GS_STAY:
				switch(eGameSubState)
				{
					case GAME_STATE.GS_LOOP0:
						// GS_LOOP1 has no case, so after setting the prompt once the idle state
						// simply waits for input.
						SetTextInfo("Press Spin", TEXT_STATE.TS_FLASHES, textColorGreen);
						SetSubState(GAME_STATE.GS_LOOP1);
						break;
				}
				break;

			case GAME_STATE.GS_SPIN:
				switch(eGameSubState)
				{
					// The bet is taken off the local credit before the request; CheckWinScore
					// later overwrites the credit with the server's new_credit.
					case GAME_STATE.GS_REEL_SERVER:
						bReelStop = false;
						GameManager.instance.aniEffectRight_Reel.gameObject.SetActive(true);
						GameManager.instance.aniEffectRight_Reel.Play("Effect_LED_Reel");
						StopPayTableEff();
						SetTextInfo("GOOD LUCK!", TEXT_STATE.TS_VIEW, textColorYellow);
						SoundManager.Instance.SoundPlaySE("e_reel_spin01",10);
						GameManager.instance.dmCredit -= iTotalBet;
						bWin = false;
						dmWin = 0;
						GameManager.instance.UpdateTextWin(dmWin);

						// The reply comes back through cbSpinRES, which moves the state on to
						// GS_REEL_SERVER_END; until then GS_REEL_SERVER_ING does nothing each
						// frame.
						NetworkManager.instance.NetSpin(iBet,iTotalBet,cbSpinRES);
						GameManager.instance.DisableBtn(true);

						SetSubState(GAME_STATE.GS_REEL_SERVER_ING);
						break;
					case GAME_STATE.GS_REEL_SERVER_ING:
						break;
					case GAME_STATE.GS_REEL_SERVER_END:
						// Stopping is requested only after ReelSpinSpeedUp reports true.
						if(reelControl.ReelSpinSpeedUp()){
							SetSubState(GAME_STATE.GS_REEL_SPIN_STOP);
						}
						break;
					case GAME_STATE.GS_REEL_SPIN_STOP:
						reelControl.SetReelStop(0);
						reelControl.SetReelStop(1);
						reelControl.SetReelStop(2);
						GameManager.instance.CheckSpinTime(false);
						SetSubState(GAME_STATE.GS_REEL_SPIN_STOP_ING);
						break;
					case GAME_STATE.GS_REEL_SPIN_STOP_ING:
						// This block runs once per spin, because it deactivates the very effect
						// object its condition checks.
						if(reelControl.isReelStopEx(2) && GameManager.instance.aniEffectRight_Reel.gameObject.activeInHierarchy){
							aniPayTable.Stop();
							StopPayTableEff();
							GameManager.instance.aniEffectRight_Reel.gameObject.SetActive(false);
							SoundManager.Instance.SoundStop(SOUND.SE,10);
						}

						// Reel 2 is the last reel, so results are evaluated only after all three
						// stop requests have been made.
						if(reelControl.isReelStop(2)){
							CheckWinScore();

							// A non-null level_up in the spin response shows the level-up panel.
							if(NetworkManager.instance.gameSpinRES.level_up != null)
							{
								GameManager.instance.ShowLvUp();
							}

							if(bWin){
								SetState(GAME_STATE.GS_WIN);
							}else if(bAutoPlay){
								SetState(GAME_STATE.GS_AUTOSPIN_DELAY);
							}else{
								GameManager.instance.DisableBtn(false);
								SetState(GAME_STATE.GS_STAY);
							}
						}
						break;
				}
				break;

			case GAME_STATE.GS_WIN:
				switch(eGameSubState)
				{
					case GAME_STATE.GS_LOOP0:
						fWinSpinPressDelay = 0;
						// Priority runs from the jackpot flag set by CheckWin, to the server's
						// is_bigwin, to the plain win display.
						if(GameManager.instance.bJackpotEff){
							GameManager.instance.bJackpotEff = false;

							GameManager.instance.aniEffectRight_Win.gameObject.SetActive(true);
							GameManager.instance.aniEffectRight_Win.Play("Effect_LED_Win_Big");

							GameManager.instance.aniEffectRight_Jackpot.gameObject.SetActive(true);
							GameManager.instance.aniEffectRight_Jackpot.Play("Effect_LED_Jackpot");

							SetTextInfo("WOW! AMAZING!!", TEXT_STATE.TS_VIEW, textColorGreen);

							GameManager.instance.aniEventJackpot.gameObject.SetActive(true);
							GameManager.instance.aniEventJackpot.Play("Ani_Jackpot_start");

							GameManager.instance.textEventJackpot.text = "0";

							SoundManager.Instance.SoundPlaySE("e_win_jackpot");

							SetSubState(GAME_STATE.GS_WIN_JACKPOT_ANI_START);
						}else if(NetworkManager.instance.gameSpinRES.is_bigwin){
							GameManager.instance.aniEffectRight_Win.gameObject.SetActive(true);
							GameManager.instance.aniEffectRight_Win.Play("Effect_LED_Win_Big");

							SetTextInfo("CONGRATULATIONS!", TEXT_STATE.TS_VIEW, textColorGreen);

							GameManager.instance.aniEventBigWin.gameObject.SetActive(true);
							GameManager.instance.aniEventBigWin.Play("Ani_Bigwin_start");

							GameManager.instance.textEventBigWin.text = "0";

							SoundManager.Instance.SoundPlaySE("e_win_big");

							SetSubState(GAME_STATE.GS_WIN_BIGWIN_ANI_START);
						}else{
							GameManager.instance.aniEffectRight_Win.gameObject.SetActive(true);
							GameManager.instance.aniEffectRight_Win.Play("Effect_LED_Win_Small");

							// The win text is shown only for a positive total, so a winning line
							// with zero payout leaves the "GOOD LUCK!" text in place.
							if(dmWin > 0)
								SetTextInfo("WIN : " + dmWin, TEXT_STATE.TS_VIEW, textColorRed);

							SoundManager.Instance.SoundPlaySE("e_win_normal");
							SetSubState(GAME_STATE.GS_WIN_LINE);
						}
						break;
					case GAME_STATE.GS_WIN_JACKPOT_ANI_START:
						if(!GameManager.instance.aniEventJackpot.isPlaying)
						{
							GameManager.instance.aniEventJackpot.Play("Ani_Jackpot_loop");

							fTimeDelay = 0f;
							SetSubState(GAME_STATE.GS_WIN_JACKPOT_ANI_LOOP);
						}
						break;
					case GAME_STATE.GS_WIN_JACKPOT_ANI_LOOP:
						// Counts up for one second, then holds until cbButtonJackpotPopupClose.
						if(fTimeDelay < 1f)
						{
							// As fTimeDelay goes from 0 to 1 the shown value rises linearly, for
							// example 5,000 at 0.5 s for a sum of 10,000.
							GameManager.instance.textEventJackpot.text = GameManager.instance.SetComma((long)Mathf.Lerp(0,GameManager.instance.fJackpotSum,fTimeDelay));
						}
						else
						{
							GameManager.instance.textEventJackpot.text = GameManager.instance.SetComma((long)GameManager.instance.fJackpotSum);
						}
						break;
					case GAME_STATE.GS_WIN_JACKPOT_ANI_END:
						if(!GameManager.instance.aniEventJackpot.isPlaying)
						{
							GameManager.instance.aniEventJackpot.gameObject.SetActive(false);
							SetSubState(GAME_STATE.GS_WIN_LINE);
						}
						break;
					case GAME_STATE.GS_WIN_BIGWIN_ANI_START:
						if(!GameManager.instance.aniEventBigWin.isPlaying)
						{
							GameManager.instance.aniEventBigWin.Play("Ani_Bigwin_loop");

							fTimeDelay = 0f;
							SetSubState(GAME_STATE.GS_WIN_BIGWIN_ANI_LOOP);
						}
						break;
					// Counts up over the first second, holds the full win, and at 2 s starts the
					// end clip.
					case GAME_STATE.GS_WIN_BIGWIN_ANI_LOOP:
						if(fTimeDelay < 1f)
						{
							GameManager.instance.textEventBigWin.text = GameManager.instance.SetComma((long)Mathf.Lerp(0,(float)dmWin,fTimeDelay));
						}
						else
						{
							GameManager.instance.textEventBigWin.text = GameManager.instance.SetComma((long)dmWin);
						}

						if(fTimeDelay >= 2f)
						{
							GameManager.instance.aniEventBigWin.Play("Ani_Bigwin_end");
							SetSubState(GAME_STATE.GS_WIN_BIGWIN_ANI_END);
						}
						break;
					case GAME_STATE.GS_WIN_BIGWIN_ANI_END:
						if(!GameManager.instance.aniEventBigWin.isPlaying)
						{
							GameManager.instance.aniEventBigWin.gameObject.SetActive(false);
							SetSubState(GAME_STATE.GS_WIN_LINE);
						}
						break;
					case GAME_STATE.GS_WIN_LINE:
						// Winning cells come from VReelWinCheck, and only lines CheckWin marked
						// play their highlight.
						reelControl.SetAniWin(VReelWinCheck);
						for( int i = 0; i < iPayLines; i++)
						{
							if(winLineInfo[i].bWin)
							{
								aniLineWin[i].Play("Line_Win");
							}
						}
						SetSubState(GAME_STATE.GS_WIN_LINE_ING);
						break;
					case GAME_STATE.GS_WIN_LINE_ING:
						if(!reelControl.isAniWinEnd()){
							SetSubState(GAME_STATE.GS_WIN_LINE_END);
						}
						break;
					// Reached either after the line animation or directly from a Spin press during
					// the win display.
					case GAME_STATE.GS_WIN_LINE_END:
						GameManager.instance.aniEffectRight_Win.gameObject.SetActive(false);
						GameManager.instance.aniEffectRight_Jackpot.gameObject.SetActive(false);
						StopPayTableEff();

						if(bAutoPlay){
							SetState(GAME_STATE.GS_AUTOSPIN_DELAY);
						}else{
							GameManager.instance.DisableBtn(false);
							SetState(GAME_STATE.GS_STAY);
						}
						break;
				}
				break;

			case GAME_STATE.GS_AUTOSPIN_DELAY:
				// SetState(GS_STAY) comes first because SpinStart only moves to GS_SPIN when the
				// credit covers the bet; otherwise play stays idle.
				if(fTimeDelay >= 0.5f){
					SetState(GAME_STATE.GS_STAY);
					SpinStart();
				}
				break;
		};

		UpdateTextInfo();

		// The timers advance after the state handling, so a state entered this frame reads 0 on
		// its first check.
		fTimeDelay += Time.deltaTime;
		fWinSpinPressDelay += Time.deltaTime;
	}

	/// <summary>
	/// The only way out of the jackpot count-up hold; it plays the end clip, and
	/// GS_WIN_JACKPOT_ANI_END waits for that clip to finish.
	/// </summary>
	public void cbButtonJackpotPopupClose()
	{
		GameManager.instance.aniEventJackpot.Play("Ani_Jackpot_end");
		SetSubState(GAME_STATE.GS_WIN_JACKPOT_ANI_END);
	}

	/// <summary>
	/// Handed to GameManager as a handler; it resets the pay-table animation and re-enters either
	/// idle or the auto-spin delay.
	/// </summary>
	public void ReelSpinInit()
	{
		aniPayTable.Play("N001_PT_Stay");
		if(bAutoPlay){
			SetState(GAME_STATE.GS_AUTOSPIN_DELAY);
		} else {
			SetState(GAME_STATE.GS_STAY);
		}
	}

	/// <summary>
	/// Sets the text and colour at once, while UpdateTextInfo applies visibility frame by frame
	/// according to the state stored here.
	/// </summary>
	private void SetTextInfo(string text, TEXT_STATE state, Color col)
	{
		GameManager.instance.textInfo.text = text;
		GameManager.instance.textInfo.color = col;
		eTextState = state;
	}

	private void UpdateTextInfo()
	{
		switch(eTextState){
			case TEXT_STATE.TS_NONE:
				if(GameManager.instance.textInfo.gameObject.activeInHierarchy){
					GameManager.instance.textInfo.gameObject.SetActive(false);
				}
				break;
			case TEXT_STATE.TS_FLASHES:
				// fTextFlashesTime is not reset when the text changes, so the first toggle of a
				// new prompt can come sooner than one second.
				fTextFlashesTime += Time.deltaTime;
				if(fTextFlashesTime >= fTextFlashesTimeMax){
					fTextFlashesTime = 0;
					GameManager.instance.textInfo.gameObject.SetActive(!GameManager.instance.textInfo.gameObject.activeInHierarchy);
				}
				break;
			case TEXT_STATE.TS_VIEW:
				if(!GameManager.instance.textInfo.gameObject.activeInHierarchy){
					GameManager.instance.textInfo.gameObject.SetActive(true);
				}
				break;
		}
	}

	/// <summary>
	/// Clears the previous spin's marks and line results before CheckWin adds to dmWin, which is
	/// reset to 0 when the spin starts.
	/// </summary>
	private void CheckWinScore()
	{
		Array.Clear(VReelWinCheck[0],0,VReelWinCheck[0].Length);
		Array.Clear(VReelWinCheck[1],0,VReelWinCheck[1].Length);
		Array.Clear(VReelWinCheck[2],0,VReelWinCheck[2].Length);

		for(int i = 0; i < (WIN_LINE.GetLength(0)); i++)
		{
			winLineInfo[i].Init();
		}

		CheckWin();

		if(dmWin > 0){
			GameManager.instance.UpdateTextWin(dmWin);
		}

		// The server's credit, parsed from a string, replaces the value that was reduced locally
		// at spin start.
		GameManager.instance.dmCredit = decimal.Parse(NetworkManager.instance.gameSpinRES.result.new_credit);
	}

	private void CheckWin()
	{
		if(NetworkManager.instance.gameSpinRES == null)
			return;

		// The jackpot sum is rebuilt every spin from that spin's R_JACKPOT lines only.
		GameManager.instance.fJackpotSum = 0;
		for(int i = 0; i < NetworkManager.instance.gameSpinRES.result.line.Length; i++)
		{
			// Server line numbers start at 1.
			int _lineNo = NetworkManager.instance.gameSpinRES.result.line[i].no-1;

			bWin = true;
			// A server line number of 1 becomes index 0 here.
			winLineInfo[_lineNo].bWin = true;
			winLineInfo[_lineNo].score = NetworkManager.instance.gameSpinRES.result.line[i].win;
			dmWin += NetworkManager.instance.gameSpinRES.result.line[i].win;

			// Wilds count as any symbol, so every cell of a winning line is marked.
			for(int j = 0; j < CReelServerREQ.Length; j++)
			{
				// With the row {1,1,1}, this marks VReelWinCheck[0][1], [1][1] and [2][1].
				VReelWinCheck[j][WIN_LINE[_lineNo,j]] = (int)REEL_ICON_ANI.WIN;
				winLineInfo[_lineNo].winPos[j] = WIN_LINE[_lineNo, j];
			}

			if(NetworkManager.instance.gameSpinRES.result.line[i].type.Equals("R_JACKPOT"))
			{
				GameManager.instance.bJackpotEff = true;
				GameManager.instance.fJackpotSum += NetworkManager.instance.gameSpinRES.result.line[i].win;
			}

			// Types with no entry in dicPaytableAni light no pay-table cell.
			if(dicPaytableAni.ContainsKey(NetworkManager.instance.gameSpinRES.result.line[i].type))
				PlayPayTableEff(dicPaytableAni[NetworkManager.instance.gameSpinRES.result.line[i].type]);
		}
	}

	private void PlayPayTableEff(string _strName)
	{
		// Looks up the pay-table child by its cell name, such as "Pay_02", and plays its on clip.
		goPayTable.transform.FindChild(_strName).gameObject.GetComponent<Animation>().Play("Pay_On");
	}

	private void StopPayTableEff()
	{
		for(int i = 0; i < goPayTable.transform.childCount; i++)
		{
			Animation ani = goPayTable.transform.GetChild(i).gameObject.GetComponent<Animation>();
			// Children without an Animation are skipped.
			if(ani != null)
				ani.Play("Pay_Off");
		}
	}

	private void UpdateTextBet()
	{
		// For example, 1 line × bet 50 gives a total bet of 50.
		iTotalBet = iPayLines * iBet;
		GameManager.instance.textTotalBet.text = GameManager.instance.GetNumChange(6,iTotalBet);
	}

	public void cbSpinRES(){
		for(int i = 0; i < CReelServerREQ.Length; i++){
			for(int j = 0; j < CReelServerREQ[i].Length; j++){
				// A symbol name missing from dicReel makes the indexer throw KeyNotFoundException,
				// and the state then never reaches GS_REEL_SERVER_END.
				CReelServerREQ[i][j] = dicReel[NetworkManager.instance.gameSpinRES.reel_9[i][j]];
			}
		}

		reelControl.ReelSet(CReelServerREQ);
		SetSubState(GAME_STATE.GS_REEL_SERVER_END);
	}

	/// <summary>
	/// Every state change restarts the timer and begins at the GS_LOOP0 step; SpinStart overrides
	/// that step straight after the call.
	/// </summary>
	private void SetState(GAME_STATE gs)
	{
		eGameState = gs;
		fTimeDelay = 0;

		SetSubState(GAME_STATE.GS_LOOP0);
	}

	private void SetSubState(GAME_STATE gs)
	{
		eGameSubState = gs;
	}

	private void SetPayLinesAni()
	{
		// With one line this plays "Line_On_01".
		aniLine.Play("Line_On_0"+(iPayLines));
	}

	public void ChangeBet()
	{
		iBet = GameManager.instance.iCurBetMoeny;

		UpdateTextBet();
	}

	/// <summary>
	/// Serves three roles: it starts a spin from idle, asks the spinning reels to stop once the
	/// server has replied, and skips the win display after 0.3 s.
	/// </summary>
	public void cbButtonSpin()
	{
		if(eGameState == GAME_STATE.GS_STAY){
			SpinStart();
		}else if(!bReelStop && eGameState == GAME_STATE.GS_SPIN && eGameSubState >= GAME_STATE.GS_REEL_SERVER_END){
			bReelStop = true;
			SetSubState(GAME_STATE.GS_REEL_SPIN_STOP_ING);
			reelControl.SetReelStopAll();
		}else if(eGameState == GAME_STATE.GS_WIN && fWinSpinPressDelay >= 0.3f){
			for( int i = 0; i < iPayLines; i++)
			{
				if(winLineInfo[i].bWin)
				{
					aniLineWin[i].Play("Line_NoWin");
				}
			}
			GameManager.instance.aniEffectRight_Win.gameObject.SetActive(false);
			GameManager.instance.aniEffectRight_Jackpot.gameObject.SetActive(false);
			StopPayTableEff();
			GameManager.instance.DisableBtn(false);
			SetSubState(GAME_STATE.GS_WIN_LINE_END);
		}
	}

	private void SpinStart()
	{
		// Nothing is sent when credit is short: the bet drops to the last one the credit covers,
		// or the cash shop opens.
		if(GameManager.instance.dmCredit >= iTotalBet){
			GameManager.instance.UpdateExpSliderBeforehand(iTotalBet);
			// Random.Range with int bounds excludes the upper bound, so one of the clips ending in
			// 01, 02 or 03 is picked.
			aniPayTable.Play("N001_PT_Spin_0"+UnityEngine.Random.Range(1,4));
			SetState(GAME_STATE.GS_SPIN);
			SetSubState(GAME_STATE.GS_REEL_SERVER);
			reelControl.ReelSpinStart();
			GameManager.instance.CheckSpinTime(true);
		}
		else
		{
			bool _betCheck = false;
			// There is no break, so for example with credit 120 and bets 50, 100 and 200 on one
			// line, ChangeBetMoney is called with 50 and then with 100.
			for(int i = 0; i < NetworkManager.instance.gameBetRES.betInfo.Length; i++)
			{
				if(GameManager.instance.dmCredit >= NetworkManager.instance.gameBetRES.betInfo[i].bet*iPayLines)
				{
					_betCheck = true;
					GameManager.instance.ChangeBetMoney(NetworkManager.instance.gameBetRES.betInfo[i].bet);
				}
			}

			if(!_betCheck)
			{
				GameManager.instance.cbButtonPopupCashShop();
			}
			// Buttons are re-enabled because no spin started.
			GameManager.instance.DisableBtn(false);
		}
	}

	public void cbButtonSpinLongPress()
	{
		// Turning auto play on also presses Spin once. Turning it off does not stop the current
		// spin, which then ends in idle.
		if(!bAutoPlay){
			bAutoPlay = true;
			GameManager.instance.goButtonSpin[0].SetActive(false);
			GameManager.instance.goButtonSpin[1].SetActive(true);
			cbButtonSpin();
		}else{
			bAutoPlay = false;
			GameManager.instance.goButtonSpin[0].SetActive(true);
			GameManager.instance.goButtonSpin[1].SetActive(false);
		}
	}

	// The popup's pay figures are not known, so it is only shown and hidden.
	public void cbButtonPayTablePopup()
	{
		goPayTablePopup.SetActive(true);
	}

	public void cbButtonPayTablePopupClose()
	{
		goPayTablePopup.GetComponent<Animator>().Play("Popup_Close");
		// The popup is hidden 0.5 s later. Invoke finds the method by its name, so renaming
		// ClosePayTablePopup breaks closing.
		Invoke("ClosePayTablePopup",0.5f);
	}

	private void ClosePayTablePopup()
	{
		goPayTablePopup.SetActive(false);
	}
}
