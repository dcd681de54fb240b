/*
 * Runs a three-reel, single-line slot machine as a two-level state machine polled from Update,
 * with each spin's outcome coming from the server. SpinStart checks credit and enters the spin
 * state. Update then sends the spin request, and cbSpinRES turns the returned symbol names into
 * codes for the reel control. After the last reel stops, CheckWin marks the winning cells from the
 * server's line list, and the win branch of Update plays the jackpot, big-win or normal
 * presentation. Afterwards play either idles or, for auto-play and re-spins, starts the next spin
 * after a short delay. Timing is shared through fTimeDelay, which SetState resets and Update
 * advances every frame.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public class N002 : MonoBehaviour {

	/// <summary>
	/// Integer symbol codes used in the VReel strips and produced by dicReel from server names; MAX
	/// is one above the highest named code.
	/// </summary>
	public struct REEL_TYPE{
		public const int R_SPACE				= 0;
		public const int R_CHERRY 				= 1;
		public const int R_BAR1					= 2;
		public const int R_BAR2					= 3;
		public const int R_BAR3					= 4;
		public const int R_SEVEN				= 5;
		public const int R_WILDRESPINx5			= 6;
		public const int R_WILDx 				= 7;
		public const int MAX                    = 8;
	};

	/// <summary>
	/// Drives the reel visuals: initialised in Start, fed server results in cbSpinRES, and polled
	/// for spin-up, stop and win-animation progress in Update.
	/// </summary>
	public N002ReelControl reelControl;
	public Animation aniPayTable;
    public Animation aniLine;
    /// <summary>
    /// Indexed by pay-line index, in the same order as winLineInfo, so it needs at least iPayLines
    /// entries.
    /// </summary>
    public Animation[] aniLineWin;
	
	/// <summary>
	/// Its children are the pay-table cells named by dicPaytableAni; each child with an Animation
	/// plays "Pay_On" or "Pay_Off".
	/// </summary>
	public GameObject goPayTable; // รูปเพย์
 	public GameObject goPayTablePopup; // 화면에 현재 벳팅에 대한 페이

	//				   1				2				3                 
	int[][] VReel = new int[][] {
	new int[] {REEL_TYPE.R_WILDx  ,REEL_TYPE.R_SPACE ,REEL_TYPE.R_WILDx ,REEL_TYPE.R_SPACE ,REEL_TYPE.R_WILDx ,REEL_TYPE.R_SPACE ,REEL_TYPE.R_CHERRY ,REEL_TYPE.R_SPACE		,REEL_TYPE.R_CHERRY ,REEL_TYPE.R_SPACE ,REEL_TYPE.R_CHERRY ,REEL_TYPE.R_SPACE ,REEL_TYPE.R_CHERRY ,REEL_TYPE.R_SPACE ,REEL_TYPE.R_CHERRY ,REEL_TYPE.R_SPACE		,REEL_TYPE.R_CHERRY ,REEL_TYPE.R_SPACE ,REEL_TYPE.R_CHERRY ,REEL_TYPE.R_SPACE ,REEL_TYPE.R_CHERRY ,REEL_TYPE.R_SPACE ,REEL_TYPE.R_CHERRY ,REEL_TYPE.R_SPACE		,REEL_TYPE.R_CHERRY ,REEL_TYPE.R_SPACE ,REEL_TYPE.R_CHERRY ,REEL_TYPE.R_SPACE ,REEL_TYPE.R_CHERRY ,REEL_TYPE.R_SPACE ,REEL_TYPE.R_CHERRY ,REEL_TYPE.R_SPACE		,REEL_TYPE.R_CHERRY ,REEL_TYPE.R_SPACE ,REEL_TYPE.R_CHERRY ,REEL_TYPE.R_SPACE ,REEL_TYPE.R_CHERRY ,REEL_TYPE.R_SPACE ,REEL_TYPE.R_CHERRY ,REEL_TYPE.R_SPACE		,REEL_TYPE.R_CHERRY ,REEL_TYPE.R_SPACE ,REEL_TYPE.R_CHERRY ,REEL_TYPE.R_SPACE ,REEL_TYPE.R_CHERRY ,REEL_TYPE.R_SPACE ,REEL_TYPE.R_CHERRY ,REEL_TYPE.R_SPACE		,REEL_TYPE.R_CHERRY ,REEL_TYPE.R_SPACE ,REEL_TYPE.R_CHERRY ,REEL_TYPE.R_SPACE ,REEL_TYPE.R_CHERRY ,REEL_TYPE.R_SPACE ,REEL_TYPE.R_CHERRY ,REEL_TYPE.R_SPACE		,REEL_TYPE.R_CHERRY ,REEL_TYPE.R_SPACE ,REEL_TYPE.R_CHERRY ,REEL_TYPE.R_SPACE ,REEL_TYPE.R_CHERRY ,REEL_TYPE.R_SPACE ,REEL_TYPE.R_CHERRY ,REEL_TYPE.R_SPACE		,REEL_TYPE.R_CHERRY ,REEL_TYPE.R_SPACE ,REEL_TYPE.R_CHERRY ,REEL_TYPE.R_SPACE ,REEL_TYPE.R_CHERRY ,REEL_TYPE.R_SPACE  },
	new int[] {REEL_TYPE.R_WILDRESPINx5  ,REEL_TYPE.R_SPACE ,REEL_TYPE.R_WILDRESPINx5 ,REEL_TYPE.R_SPACE ,REEL_TYPE.R_WILDRESPINx5 ,REEL_TYPE.R_SPACE ,REEL_TYPE.R_CHERRY ,REEL_TYPE.R_SPACE		,REEL_TYPE.R_CHERRY ,REEL_TYPE.R_SPACE ,REEL_TYPE.R_CHERRY ,REEL_TYPE.R_SPACE ,REEL_TYPE.R_CHERRY ,REEL_TYPE.R_SPACE ,REEL_TYPE.R_CHERRY ,REEL_TYPE.R_SPACE		,REEL_TYPE.R_CHERRY ,REEL_TYPE.R_SPACE ,REEL_TYPE.R_CHERRY ,REEL_TYPE.R_SPACE ,REEL_TYPE.R_CHERRY ,REEL_TYPE.R_SPACE ,REEL_TYPE.R_CHERRY ,REEL_TYPE.R_SPACE		,REEL_TYPE.R_CHERRY ,REEL_TYPE.R_SPACE ,REEL_TYPE.R_CHERRY ,REEL_TYPE.R_SPACE ,REEL_TYPE.R_CHERRY ,REEL_TYPE.R_SPACE ,REEL_TYPE.R_CHERRY ,REEL_TYPE.R_SPACE		,REEL_TYPE.R_CHERRY ,REEL_TYPE.R_SPACE ,REEL_TYPE.R_CHERRY ,REEL_TYPE.R_SPACE ,REEL_TYPE.R_CHERRY ,REEL_TYPE.R_SPACE ,REEL_TYPE.R_CHERRY ,REEL_TYPE.R_SPACE		,REEL_TYPE.R_CHERRY ,REEL_TYPE.R_SPACE ,REEL_TYPE.R_CHERRY ,REEL_TYPE.R_SPACE ,REEL_TYPE.R_CHERRY ,REEL_TYPE.R_SPACE ,REEL_TYPE.R_CHERRY ,REEL_TYPE.R_SPACE		,REEL_TYPE.R_CHERRY ,REEL_TYPE.R_SPACE ,REEL_TYPE.R_CHERRY ,REEL_TYPE.R_SPACE ,REEL_TYPE.R_CHERRY ,REEL_TYPE.R_SPACE ,REEL_TYPE.R_CHERRY ,REEL_TYPE.R_SPACE		,REEL_TYPE.R_CHERRY ,REEL_TYPE.R_SPACE ,REEL_TYPE.R_CHERRY ,REEL_TYPE.R_SPACE ,REEL_TYPE.R_CHERRY ,REEL_TYPE.R_SPACE ,REEL_TYPE.R_CHERRY ,REEL_TYPE.R_SPACE		,REEL_TYPE.R_CHERRY ,REEL_TYPE.R_SPACE ,REEL_TYPE.R_CHERRY ,REEL_TYPE.R_SPACE ,REEL_TYPE.R_CHERRY ,REEL_TYPE.R_SPACE  },
	new int[] {REEL_TYPE.R_WILDx  ,REEL_TYPE.R_SPACE ,REEL_TYPE.R_WILDx ,REEL_TYPE.R_SPACE ,REEL_TYPE.R_WILDx ,REEL_TYPE.R_SPACE ,REEL_TYPE.R_CHERRY ,REEL_TYPE.R_SPACE		,REEL_TYPE.R_CHERRY ,REEL_TYPE.R_SPACE ,REEL_TYPE.R_CHERRY ,REEL_TYPE.R_SPACE ,REEL_TYPE.R_CHERRY ,REEL_TYPE.R_SPACE ,REEL_TYPE.R_CHERRY ,REEL_TYPE.R_SPACE		,REEL_TYPE.R_CHERRY ,REEL_TYPE.R_SPACE ,REEL_TYPE.R_CHERRY ,REEL_TYPE.R_SPACE ,REEL_TYPE.R_CHERRY ,REEL_TYPE.R_SPACE ,REEL_TYPE.R_CHERRY ,REEL_TYPE.R_SPACE		,REEL_TYPE.R_CHERRY ,REEL_TYPE.R_SPACE ,REEL_TYPE.R_CHERRY ,REEL_TYPE.R_SPACE ,REEL_TYPE.R_CHERRY ,REEL_TYPE.R_SPACE ,REEL_TYPE.R_CHERRY ,REEL_TYPE.R_SPACE		,REEL_TYPE.R_CHERRY ,REEL_TYPE.R_SPACE ,REEL_TYPE.R_CHERRY ,REEL_TYPE.R_SPACE ,REEL_TYPE.R_CHERRY ,REEL_TYPE.R_SPACE ,REEL_TYPE.R_CHERRY ,REEL_TYPE.R_SPACE		,REEL_TYPE.R_CHERRY ,REEL_TYPE.R_SPACE ,REEL_TYPE.R_CHERRY ,REEL_TYPE.R_SPACE ,REEL_TYPE.R_CHERRY ,REEL_TYPE.R_SPACE ,REEL_TYPE.R_CHERRY ,REEL_TYPE.R_SPACE		,REEL_TYPE.R_CHERRY ,REEL_TYPE.R_SPACE ,REEL_TYPE.R_CHERRY ,REEL_TYPE.R_SPACE ,REEL_TYPE.R_CHERRY ,REEL_TYPE.R_SPACE ,REEL_TYPE.R_CHERRY ,REEL_TYPE.R_SPACE		,REEL_TYPE.R_CHERRY ,REEL_TYPE.R_SPACE ,REEL_TYPE.R_CHERRY ,REEL_TYPE.R_SPACE ,REEL_TYPE.R_CHERRY ,REEL_TYPE.R_SPACE ,REEL_TYPE.R_CHERRY ,REEL_TYPE.R_SPACE		,REEL_TYPE.R_CHERRY ,REEL_TYPE.R_SPACE ,REEL_TYPE.R_CHERRY ,REEL_TYPE.R_SPACE ,REEL_TYPE.R_CHERRY ,REEL_TYPE.R_SPACE  }
	};

	/// <summary>
	/// The 3x3 result grid, first index reel and second index row, refilled from the server's
	/// reel_9 by cbSpinRES and passed to ReelSet.
	/// </summary>
	int[][] CReelServerREQ = new int[][] {
	new int[3],
	new int[3],
	new int[3]
	};
	//				   1			2			3                  
	int[][] VReelWinCheck = new int[][] {
	new int[3],
	new int[3],
	new int[3]
	};
	
	/// <summary>
	/// Passed to the reel control as its stop keys; its length (3) also sizes each WinLineInfo.
	/// </summary>
	int[] stopkey = new int[] {22,37,52};
	
	/// <summary>
	/// One row per pay line, each entry being the row index on that reel. The only line {1,1,1}
	/// therefore uses the middle of the three rows on every reel. The server's 1-based line number
	/// minus one selects the row here.
	/// </summary>
	int[,] WIN_LINE = new int[,] {
		{1,1,1},
	};
	
	/// <summary>
	/// Fixed to iPayLinesMax by SetInit; it multiplies the bet and bounds the loops over
	/// winLineInfo and aniLineWin.
	/// </summary>
	private int iPayLines = 1;
	private int iPayLinesMax = 1;
	
	/// <summary>
	/// Holds the default bet until ChangeBet reads GameManager's value. UpdateTextBet derives
	/// iTotalBet as iPayLines * iBet, e.g. 1 * 50 = 50.
	/// </summary>
	private int iBet = 50;
	private int iTotalBet = 0;
	/// <summary>
	/// bWin and dmWin are reset in GS_REEL_SERVER before each request, then set and summed by
	/// CheckWin from the server's lines.
	/// </summary>
	private bool bWin;
	private decimal dmWin;
	private bool bAutoPlay;
	private int iFreeSpinSu;
	/// <summary>
	/// Set from the server's re_spin_count in CheckWin. While it is above zero, each spin
	/// decrements it instead of charging credit, and play keeps looping through GS_AUTOSPIN_DELAY.
	/// </summary>
	public int iReSpinsu;
	public GameObject[] goReSpinIcon;
	public GameObject goReSpinBg;
	/// <summary>
	/// Makes ShowReSpinIcon run only once per re-spin run; HideRespinIcon clears it.
	/// </summary>
	private bool bViewRespin;
	
	/// <summary>
	/// One entry per WIN_LINE row, created in Start and reset by CheckWinScore before every
	/// evaluation.
	/// </summary>
	WinLineInfo[] winLineInfo = new WinLineInfo[1];
	
	/// <summary>
	/// Reset to 0 by every SetState and advanced at the end of each Update. It times the 0.5 s
	/// auto-spin wait and the count-up animations.
	/// </summary>
	private float fTimeDelay = 0;
	/// <summary>
	/// Reset when the win presentation starts; cbButtonSpin ignores presses in GS_WIN until it
	/// reaches 0.3 s.
	/// </summary>
	private float fWinSpinPressDelay = 0;

	/// <summary>
	/// Keys are the symbol names the server sends in reel_9; filled once by SetDicReel.
	/// </summary>
	Dictionary<string,int> dicReel = new Dictionary<string,int>();
	/// <summary>
	/// Maps a server line type to the name of the goPayTable child to light.
	/// </summary>
	Dictionary<string,string> dicPaytableAni = new Dictionary<string,string>();

	private GAME_STATE eGameState = GAME_STATE.GS_NONE;
	private GAME_STATE eGameSubState = GAME_STATE.GS_NONE;
	private TEXT_STATE eTextState = TEXT_STATE.TS_NONE;

	/// <summary>
	/// Channels are 0 to 1, so 173/255f is about 0.68.
	/// </summary>
	Color textColorGreen = new Color(173/255f,254/255f,0f);
	Color textColorYellow = new Color(1,206/255f,0f);
	Color textColorRed = new Color(1,0,0);
	Color textColorBlue = new Color(0,202/255f,1);

	/// <summary>
	/// Each flash phase lasts this long, so flashing text is shown for one second and hidden for
	/// the next.
	/// </summary>
	private float fTextFlashesTimeMax = 1f;
	private float fTextFlashesTime = 0;

	private int iCheckWinSu = 0;
	private int iCheckBar1WinSu = 0;
	private int iCheckBar2WinSu = 0;
	private int iCheckBar3WinSu = 0;

	/// <summary>
	/// Next slot in goReSpinIcon to use; SetRespinIcon wraps it to 0 at the array length.
	/// </summary>
	private int _reSpinIconIdx = 0;

	/// <summary>
	/// Set by the first spin press during reel spin so later presses are ignored; cleared at each
	/// GS_REEL_SERVER.
	/// </summary>
	private bool bReelStop = false;

	private void Start(){
		// The reel control must get the strip table and stop keys before any spin; the numeric
		// layout arguments are passed through as they stand.
		reelControl.ReelInit(3,3,150,100,10,0,0,-90,VReel);
		reelControl.SetStopKey(stopkey);

		// SetState also sets sub state GS_LOOP0, so the first Update shows "Press Spin" and
		// refreshes the spin button.
		SetState(GAME_STATE.GS_STAY);
		
		GameManager.instance.UpdateTextWin(dmWin);
		UpdateTextBet();
		GameManager.instance.UpdateTextCredit();
		
		SetInit();

		// Dictionary.Add throws on a duplicate key, so SetDicReel may only run once; Start
		// provides that. It must also finish before the first cbSpinRES.
		SetDicReel();

		bAutoPlay = false;
		// Index 0 is the normal spin button, 1 the auto-play one and 2 the free/re-spin counter,
		// going by how CheckSpinButton and cbButtonSpinLongPress switch them.
		GameManager.instance.goButtonSpin[0].SetActive(true);
		GameManager.instance.goButtonSpin[1].SetActive(false);
		GameManager.instance.goButtonSpin[2].SetActive(false);

		aniPayTable.Play("N002_PT_Stay");

		// CheckWinScore calls Init on each entry, so these objects must exist before the first
		// spin ends.
		for(int i = 0; i < (WIN_LINE.GetLength(0)); i++)
		{
			winLineInfo[i] = new WinLineInfo(stopkey.Length);
		}
	}

	private void SetDicReel(){
		dicReel.Add("R_SPACE"			,REEL_TYPE.R_SPACE);			//0
		dicReel.Add("R_CHERRY"			,REEL_TYPE.R_CHERRY);			//1
		dicReel.Add("R_BAR1"			,REEL_TYPE.R_BAR1);				//2
		dicReel.Add("R_BAR2"			,REEL_TYPE.R_BAR2);				//3
		dicReel.Add("R_BAR3"			,REEL_TYPE.R_BAR3);				//4
		dicReel.Add("R_SEVEN"			,REEL_TYPE.R_SEVEN);			//5
		dicReel.Add("R_RE-SPIN+5"		,REEL_TYPE.R_WILDRESPINx5);		//6
		dicReel.Add("R_WILDx2"			,REEL_TYPE.R_WILDx);			//7
		// Code 8 has no named REEL_TYPE constant; it equals REEL_TYPE.MAX.
		dicReel.Add("R_WILDx3"			,8);							//8

		// Line types without a key here, such as "R_CHERRY_any1" or "R_JACKPOT", light no
		// pay-table cell in CheckWin.
		dicPaytableAni.Add("R_WILDx"			,"Pay_01");
		dicPaytableAni.Add("R_CHERRY"			,"Pay_02");
		dicPaytableAni.Add("R_BAR3"			,	"Pay_03");
		dicPaytableAni.Add("R_RE-SPIN+5"		,"Pay_04");
		dicPaytableAni.Add("R_CHERRY_any2"		,"Pay_05");
		dicPaytableAni.Add("R_BAR2"			,	"Pay_06");
		dicPaytableAni.Add("R_SEVEN"			,"Pay_07");
		dicPaytableAni.Add("anybar"			,	"Pay_08");
		dicPaytableAni.Add("R_BAR1"			,	"Pay_09");
	}

	public void SetInit(){
		// GameManager calls back into this component through these five delegates: spin press,
		// long press, bet change, reel-spin init and jackpot-popup close.
		GameManager.instance.SetMethod(cbButtonSpin, cbButtonSpinLongPress, ChangeBet, ReelSpinInit, cbButtonJackpotPopupClose);

		bAutoPlay = false;

		// With a maximum of 1, SetPayLinesAni plays "Line_On_01".
		iPayLines = iPayLinesMax;
		SetPayLinesAni();
		aniLine.Play("Line_Idle");

		UpdateTextBet();

		GameManager.instance.SetJackpotIndex();

		// Channel 10 is the one the spin sounds are played on in Update.
		SoundManager.Instance.SoundStop(SOUND.SE,10); //슬롯 사운드 
	}

	/// <summary>
	/// Each sub-state case does its work and then advances the sub state, so one-shot steps such as
	/// GS_LOOP0 run for a single frame.
	/// </summary>
	private void Update(){
		switch(eGameState){
			case GAME_STATE.GS_STAY:
				switch(eGameSubState)
				{
					case GAME_STATE.GS_LOOP0:
						SetTextInfo("Press Spin", TEXT_STATE.TS_FLASHES, textColorGreen);
						CheckSpinButton();
						// GS_LOOP1 has no case, so idle play does nothing more until cbButtonSpin
						// or the auto-spin delay starts a spin.
						SetSubState(GAME_STATE.GS_LOOP1);
						break;
				}
				break;

			case GAME_STATE.GS_SPIN:
				switch(eGameSubState)
				{
					// Runs for one frame per spin: starts the effects, charges or consumes a
					// re-spin, clears the previous win and sends the request.
					case GAME_STATE.GS_REEL_SERVER:
						bReelStop = false;
						GameManager.instance.aniEffectRight_Reel.gameObject.SetActive(true);
						GameManager.instance.aniEffectRight_Reel.Play("Effect_LED_Reel");
						StopPayTableEff();
						SetTextInfo("GOOD LUCK!", TEXT_STATE.TS_VIEW, textColorYellow);
						// A re-spin costs no credit; the counter drops before the request, e.g. 5
						// becomes 4 and "SPIN+ LEFT 4" is shown.
						if(iReSpinsu > 0)
						{
							SoundManager.Instance.SoundPlaySE("e_reel_respin01",10);
							iReSpinsu--;
							SetTextInfo("SPIN+ LEFT " + iReSpinsu.ToString(), TEXT_STATE.TS_VIEW, textColorBlue);
							SetReSpinNumber();
						}
						else
						{
							SoundManager.Instance.SoundPlaySE("e_reel_spin02",10);
							// Credit is lowered locally at once, e.g. 1000 - 50 = 950.
							// CheckWinScore later overwrites it with the server's new_credit.
							GameManager.instance.dmCredit -= iTotalBet;

							// A paid spin ends any re-spin run, so the re-spin icons and
							// background are hidden.
							if(iReSpinsu <= 0)
								HideRespinIcon();
						}
						bWin = false;
						dmWin = 0;
						GameManager.instance.UpdateTextWin(dmWin);

						// State stays in GS_REEL_SERVER_ING until cbSpinRES answers and sets
						// GS_REEL_SERVER_END.
						NetworkManager.instance.NetSpin(iBet,iTotalBet,cbSpinRES);
						GameManager.instance.DisableBtn(true);

						SetSubState(GAME_STATE.GS_REEL_SERVER_ING);
						break;
					case GAME_STATE.GS_REEL_SERVER_ING:
						break;
					case GAME_STATE.GS_REEL_SERVER_END:
						// Polled every frame until the reel control reports it is ready to stop.
						if(reelControl.ReelSpinSpeedUp()){  
							SetSubState(GAME_STATE.GS_REEL_SPIN_STOP);
						}								
						break;
					case GAME_STATE.GS_REEL_SPIN_STOP:
						reelControl.SetReelStop(0);
						reelControl.SetReelStop(1);
						reelControl.SetReelStop(2);
						// Closes the spin timing opened by CheckSpinTime(true) in SpinStart.
						GameManager.instance.CheckSpinTime(false);
						SetSubState(GAME_STATE.GS_REEL_SPIN_STOP_ING);
						break;
					case GAME_STATE.GS_REEL_SPIN_STOP_ING:
						// The clean-up turns off the LED object it checks, so it runs only once
						// per spin even though this sub state is polled every frame.
						if(reelControl.isReelStopEx(2) && GameManager.instance.aniEffectRight_Reel.gameObject.activeInHierarchy){
							aniPayTable.Stop();
							StopPayTableEff();
							GameManager.instance.aniEffectRight_Reel.gameObject.SetActive(false);
							SoundManager.Instance.SoundStop(SOUND.SE,10); //슬롯 사운드 
						}

						// Results are evaluated only once the last reel has fully stopped.
						if(reelControl.isReelStop(2)){
							CheckWinScore();

						   if(NetworkManager.instance.gameSpinRES.level_up != null)
						   {
								GameManager.instance.ShowLvUp();
						   }
						   
							if(bWin){
								SetState(GAME_STATE.GS_WIN);
							}else{
								// With no win, auto-play, free spins or re-spins go on after the
								// delay. The first time a re-spin run is seen, icons are shown
								// over the cells marked in VReelWinCheck.
								if(bAutoPlay || iFreeSpinSu > 0 || iReSpinsu > 0){

									if(iReSpinsu > 0 && !bViewRespin)
									{
										bViewRespin = true;

										reelControl.ShowReSpinIcon(VReelWinCheck);

										if(iReSpinsu > 0)
											goReSpinBg.SetActive(true);
										else
											goReSpinBg.SetActive(false);
									}

									SetState(GAME_STATE.GS_AUTOSPIN_DELAY);
								}else{
									// Buttons stay disabled through the whole spin and are
									// re-enabled only when play returns to idle.
									GameManager.instance.DisableBtn(false);
									SetState(GAME_STATE.GS_STAY);
								}
							}
						}
						break;	
				}
				break;

			case GAME_STATE.GS_WIN:
				switch(eGameSubState)
				{
					// Chooses one presentation: the jackpot flag set in CheckWin comes first, then
					// the server's is_bigwin, else a normal win. All three paths end in
					// GS_WIN_LINE.
					case GAME_STATE.GS_LOOP0:
						fWinSpinPressDelay = 0;
						if(GameManager.instance.bJackpotEff){
							// Cleared here so the jackpot presentation does not repeat on the next
							// win.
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
							
							if(dmWin > 0)
								SetTextInfo("WIN : " + dmWin, TEXT_STATE.TS_VIEW, textColorRed);

							SoundManager.Instance.SoundPlaySE("e_win_normal");
							SetSubState(GAME_STATE.GS_WIN_LINE);
						}
						break;
					case GAME_STATE.GS_WIN_JACKPOT_ANI_START:
					    // Waits for the start clip to end, then loops it and restarts the timer
					    // used for the count-up.
					    if(!GameManager.instance.aniEventJackpot.isPlaying)
						{
							GameManager.instance.aniEventJackpot.Play("Ani_Jackpot_loop");

							fTimeDelay = 0f;
							SetSubState(GAME_STATE.GS_WIN_JACKPOT_ANI_LOOP);
						}
					    break;
					case GAME_STATE.GS_WIN_JACKPOT_ANI_LOOP:
						// Counts up over the first second, since Mathf.Lerp clamps t to 0..1; e.g.
						// a sum of 10000 at 0.25 s shows 2500. This sub state has no exit of its
						// own; cbButtonJackpotPopupClose moves it on.
						if(fTimeDelay < 1f)
						{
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
					case GAME_STATE.GS_WIN_BIGWIN_ANI_LOOP:
						// Counts dmWin up over one second, e.g. 3000 at 0.5 s shows 1500. After
						// two seconds it plays the end clip on its own.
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
						// Animates the marked cells, then each pay line whose WinLineInfo reports
						// a win.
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
						// Moves on as soon as reelControl.isAniWinEnd() returns false.
						if(!reelControl.isAniWinEnd()){
							SetSubState(GAME_STATE.GS_WIN_LINE_END);
						}
						break;
					case GAME_STATE.GS_WIN_LINE_END:
						GameManager.instance.aniEffectRight_Win.gameObject.SetActive(false);
						GameManager.instance.aniEffectRight_Jackpot.gameObject.SetActive(false);
						StopPayTableEff();

						// Same continue-or-idle rule as the no-win path in GS_REEL_SPIN_STOP_ING.
						if(bAutoPlay || iFreeSpinSu > 0 || iReSpinsu > 0){
							if(iReSpinsu > 0 && !bViewRespin)
							{
								bViewRespin = true;

								reelControl.ShowReSpinIcon(VReelWinCheck);
								
								if(iReSpinsu > 0)
									goReSpinBg.SetActive(true);
								else
									goReSpinBg.SetActive(false);
							}

							SetState(GAME_STATE.GS_AUTOSPIN_DELAY);
						}else{
							GameManager.instance.DisableBtn(false);
							SetState(GAME_STATE.GS_STAY);
						}
						break;
				}
				break;

			case GAME_STATE.GS_AUTOSPIN_DELAY:
				// fTimeDelay was reset on entry, so the next spin starts 0.5 s later. If SpinStart
				// lacks credit, play remains in GS_STAY at GS_LOOP0.
				if(fTimeDelay >= 0.5f){
					SetState(GAME_STATE.GS_STAY);
					SpinStart();
				}
				break;
		};
		
		// Runs every frame in every state. The timers are advanced only after the state work, so a
		// state entered this frame starts the next frame at one deltaTime.
		UpdateTextInfo();

		fTimeDelay += Time.deltaTime;
		fWinSpinPressDelay += Time.deltaTime;
	}

	///////////////////////////////////////////////////////////
	/////////////*  메서드 영역 라벨 입니다 *//////////////////// 
	///////////////////////////////////////////////////////////

	// 잭팟 팝업이 보여질 때 동작 하는 메서드 입니다. 
	public void cbButtonJackpotPopupClose()		
	{
		// The end clip is awaited in GS_WIN_JACKPOT_ANI_END before the win lines are shown.
		GameManager.instance.aniEventJackpot.Play("Ani_Jackpot_end");
		SetSubState(GAME_STATE.GS_WIN_JACKPOT_ANI_END);
	}
	
	private void CheckSpinButton()  //스핀 버튼 체크 합니다. 
	{
		// Free spins take priority over re-spins when the counter button is switched on. The third
		// branch returns to the auto or normal button once both counts are zero.
		if(!GameManager.instance.goButtonSpin[2].activeInHierarchy && iFreeSpinSu > 0){               //스핀 버튼2가 활성화 되지 않았고 프리 스핀 수가 0 보다 큰 경우  
			GameManager.instance.goButtonSpin[0].SetActive(false);
			GameManager.instance.goButtonSpin[1].SetActive(false);
			GameManager.instance.goButtonSpin[2].SetActive(true);
			SetFreeSpinNumber();
		} else if(!GameManager.instance.goButtonSpin[2].activeInHierarchy && iReSpinsu > 0){           // 스핀 버튼 2가 활성화 되지 않았고, re-spin 수가 0보다 큰 경우
			GameManager.instance.goButtonSpin[0].SetActive(false);
			GameManager.instance.goButtonSpin[1].SetActive(false);
			GameManager.instance.goButtonSpin[2].SetActive(true);
			SetReSpinNumber();
		} else if(GameManager.instance.goButtonSpin[2].activeInHierarchy && iFreeSpinSu == 0 && iReSpinsu == 0){
			if(bAutoPlay){                      // 오토플레이가 활성화 되어 있다면 
				GameManager.instance.goButtonSpin[0].SetActive(false);
				GameManager.instance.goButtonSpin[1].SetActive(true);
				GameManager.instance.goButtonSpin[2].SetActive(false);
			} else {
				GameManager.instance.goButtonSpin[0].SetActive(true);
				GameManager.instance.goButtonSpin[1].SetActive(false);
				GameManager.instance.goButtonSpin[2].SetActive(false);
			}
		}
	}

	/// <summary>
	/// Invoked by GameManager; it resumes the spin loop if auto-play, free spins or re-spins
	/// remain, otherwise it idles.
	/// </summary>
	public void ReelSpinInit() //릴 돌리기를 준비하는 메서드 입니다.
	{
		aniPayTable.Play("N002_PT_Stay");
		if(bAutoPlay || iFreeSpinSu > 0 || iReSpinsu > 0){
			SetState(GAME_STATE.GS_AUTOSPIN_DELAY);
		} else {
			SetState(GAME_STATE.GS_STAY);
		}
	}
	
	private void SetTextInfo(string text, TEXT_STATE state, Color col) //이펙트 텍스트를 입력 받습니다. 
	{
		// Only stores text, colour and mode; UpdateTextInfo applies visibility every frame.
		GameManager.instance.textInfo.text = text;
		GameManager.instance.textInfo.color = col;
		eTextState = state;
	}
	
	private void UpdateTextInfo() // 이펙트 텍스트 업데이트
	{
		switch(eTextState){
			case TEXT_STATE.TS_NONE:
				if(GameManager.instance.textInfo.gameObject.activeInHierarchy){
					GameManager.instance.textInfo.gameObject.SetActive(false);
				}
				break;
			case TEXT_STATE.TS_FLASHES:
				// fTextFlashesTime is not reset when flashing starts, so the first toggle may come
				// sooner than a full second.
				fTextFlashesTime += Time.deltaTime;
				if(fTextFlashesTime >= fTextFlashesTimeMax){
					fTextFlashesTime = 0;
					if(GameManager.instance.textInfo.gameObject.activeInHierarchy){
						GameManager.instance.textInfo.gameObject.SetActive(false);
					}else{
						GameManager.instance.textInfo.gameObject.SetActive(true);
					}					
				}
				break;
			case TEXT_STATE.TS_VIEW:
				if(!GameManager.instance.textInfo.gameObject.activeInHierarchy){
					GameManager.instance.textInfo.gameObject.SetActive(true);
				}
				break;
		}
	}

	private void CheckWinScore()
	{
		// CheckWin only sets marks and line flags, so both must be cleared first or the previous
		// spin's wins would remain.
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

		// The server's balance replaces the local one. decimal.Parse uses the current culture and
		// throws on text it cannot parse.
		GameManager.instance.dmCredit = decimal.Parse(NetworkManager.instance.gameSpinRES.result.new_credit);
	}

	public void SetRespinIcon(Vector3 _v3)
	{
		// The wrap check comes before the index is used, so it always stays in range. Each icon
		// shows the current re-spin count.
		if(goReSpinIcon.Length <= _reSpinIconIdx)
			_reSpinIconIdx = 0;

		goReSpinIcon[_reSpinIconIdx].SetActive(true);
		goReSpinIcon[_reSpinIconIdx].transform.localPosition = _v3;
		goReSpinIcon[_reSpinIconIdx].transform.FindChild("txt").gameObject.GetComponent<Text>().text = iReSpinsu.ToString();
		_reSpinIconIdx++;
	}

	public void UpdateRespinIconTxt()
	{
		// Touches the first three icons, so goReSpinIcon needs at least three entries.
		for (int i = 0; i < 3; i++) 
		{
			goReSpinIcon[i].transform.FindChild("txt").gameObject.GetComponent<Text>().text = iReSpinsu.ToString();
		}
	}

	public void HideRespinIcon()
	{
		// Clearing the flag lets the next re-spin run show its icons again.
		bViewRespin = false;
		goReSpinBg.SetActive(false);

		for (int i = 0; i < goReSpinIcon.Length; i++) 
		{
			if(goReSpinIcon[i].activeInHierarchy)
				goReSpinIcon[i].SetActive(false);
		}
	}

	private void CheckWin()
	{
		// With no spin response there is nothing to evaluate, and bWin stays false.
		if(NetworkManager.instance.gameSpinRES == null)
			return;

		if(NetworkManager.instance.gameSpinRES.result.re_spin_count > 0)
		{
			// The server's count replaces the local one, e.g. 5 shows digit 0 on the left and 5 on
			// the right of the counter button.
			iReSpinsu = NetworkManager.instance.gameSpinRES.result.re_spin_count;

			GameManager.instance.goButtonSpin[0].SetActive(false);
			GameManager.instance.goButtonSpin[1].SetActive(false);
			GameManager.instance.goButtonSpin[2].SetActive(true);
					
			SetReSpinNumber();
		}

		// Reset on each evaluation, then summed over this spin's "R_JACKPOT" lines only.
		GameManager.instance.fJackpotSum = 0;
		for(int i = 0; i < NetworkManager.instance.gameSpinRES.result.line.Length; i++)
		{
			int _lineNo = NetworkManager.instance.gameSpinRES.result.line[i].no-1;

			bWin = true;
			winLineInfo[_lineNo].bWin = true;
			winLineInfo[_lineNo].score = NetworkManager.instance.gameSpinRES.result.line[i].win;
			dmWin += NetworkManager.instance.gameSpinRES.result.line[i].win;

			// Which reels get marked depends on the line type. Cherry-any lines mark reels showing
			// a cherry, a wild or "R_RE-SPIN+5". "R_WILDx" lines mark only wild or re-spin reels,
			// and any other type marks all three. E.g. "R_CHERRY_any2" over R_CHERRY, R_SPACE,
			// R_WILDx2 marks reels 0 and 2.
			for(int j = 0; j < CReelServerREQ.Length; j++)
			{
				if(NetworkManager.instance.gameSpinRES.result.line[i].type.Equals("R_CHERRY_any1") ||
				   NetworkManager.instance.gameSpinRES.result.line[i].type.Equals("R_CHERRY_any2"))
				{
					if(NetworkManager.instance.gameSpinRES.result.line[i].reels[j].Equals("R_CHERRY") || NetworkManager.instance.gameSpinRES.result.line[i].reels[j].Contains("R_WILD") || NetworkManager.instance.gameSpinRES.result.line[i].reels[j].Equals("R_RE-SPIN+5"))
					{
						VReelWinCheck[j][WIN_LINE[_lineNo,j]] = 1;
						winLineInfo[_lineNo].winPos[j] = WIN_LINE[_lineNo, j];
					}
				}
				else if(NetworkManager.instance.gameSpinRES.result.line[i].type.Equals("R_WILDx"))
				{
					if(NetworkManager.instance.gameSpinRES.result.line[i].reels[j].Contains("R_WILD") || NetworkManager.instance.gameSpinRES.result.line[i].reels[j].Equals("R_RE-SPIN+5"))
					{
						VReelWinCheck[j][WIN_LINE[_lineNo,j]] = 1;
						winLineInfo[_lineNo].winPos[j] = WIN_LINE[_lineNo, j];
					}
				}
				else
				{
					VReelWinCheck[j][WIN_LINE[_lineNo,j]] = 1;
					winLineInfo[_lineNo].winPos[j] = WIN_LINE[_lineNo, j];
				}
			}

			if(NetworkManager.instance.gameSpinRES.result.line[i].type.Equals("R_JACKPOT"))
			{
				GameManager.instance.bJackpotEff = true;
				GameManager.instance.fJackpotSum += NetworkManager.instance.gameSpinRES.result.line[i].win;
			}

			if(dicPaytableAni.ContainsKey(NetworkManager.instance.gameSpinRES.result.line[i].type))
				PlayPayTableEff(dicPaytableAni[NetworkManager.instance.gameSpinRES.result.line[i].type]);
		}
	}

	private void SetFreeSpinNumber() //프리 스픽 수 업데이트 시켜 줍니다. 
	{
		// Splits the count into two digits, e.g. 12 gives child "Free_L_01" on the left and
		// "Free_L_02" on the right. The null checks leave a side blank when no child has that
		// name.
		int n1 = iFreeSpinSu / 10;
		int n2 = iFreeSpinSu % 10;
		GameObject goL = GameManager.instance.goButtonSpin[2].transform.FindChild("Number_Left").gameObject;
		GameObject goR = GameManager.instance.goButtonSpin[2].transform.FindChild("Number_Right").gameObject;

		for(int i = 0; i < goL.transform.childCount; i++){
			goL.transform.GetChild(i).gameObject.SetActive(false);
		}
		for(int i = 0; i < goR.transform.childCount; i++){
			goR.transform.GetChild(i).gameObject.SetActive(false);
		}
		
		if(goL.transform.FindChild("Free_L_0"+n1) != null)
			goL.transform.FindChild("Free_L_0"+n1).gameObject.SetActive(true);

		if(goR.transform.FindChild("Free_L_0"+n2) != null)
			goR.transform.FindChild("Free_L_0"+n2).gameObject.SetActive(true);
	}

	private void SetReSpinNumber() //re-spin 수를 업데이트 시켜 줍니다. 
	{
		// Same two-digit display as SetFreeSpinNumber, with the re-spin icon texts also refreshed.
		int n1 = iReSpinsu / 10;
		int n2 = iReSpinsu % 10;
		GameObject goL = GameManager.instance.goButtonSpin[2].transform.FindChild("Number_Left").gameObject;
		GameObject goR = GameManager.instance.goButtonSpin[2].transform.FindChild("Number_Right").gameObject;

		for(int i = 0; i < goL.transform.childCount; i++){
			goL.transform.GetChild(i).gameObject.SetActive(false);
		}
		for(int i = 0; i < goR.transform.childCount; i++){
			goR.transform.GetChild(i).gameObject.SetActive(false);
		}
		
		if(goL.transform.FindChild("Free_L_0"+n1) != null)
			goL.transform.FindChild("Free_L_0"+n1).gameObject.SetActive(true);

		if(goR.transform.FindChild("Free_L_0"+n2) != null)
			goR.transform.FindChild("Free_L_0"+n2).gameObject.SetActive(true);

		UpdateRespinIconTxt();
	}

	// 하단 패이 테이블에 불발광느낌을 주도록 애니메이션 시키는 메서드 입니다.
	private void PlayPayTableEff(string _strName)
	{
		// The name must be a child of goPayTable; CheckWin only passes values from dicPaytableAni.
		goPayTable.transform.FindChild(_strName).gameObject.GetComponent<Animation>().Play("Pay_On");
	}

	private void StopPayTableEff()
	{
		// Children without an Animation component are skipped.
		for(int i = 0; i < goPayTable.transform.childCount; i++)
		{
			Animation ani = goPayTable.transform.GetChild(i).gameObject.GetComponent<Animation>();
			if(ani != null)
				ani.Play("Pay_Off");
		}
	}

	private void UpdateTextBet() // 릴클릭시 하단에 표현되는 벳팅 금액을 업데이트 시켜 줍니다. 
	{
		// Total bet is recalculated whenever the bet or the line count changes, and it is what
		// SpinStart checks credit against.
		iTotalBet = iPayLines * iBet;
		GameManager.instance.textTotalBet.text = GameManager.instance.GetNumChange(6,iTotalBet);
	}

	public void cbSpinRES(){   // 스핀 릴이 돌아갈 때 서버로부터 정보를 가지고 옵니다. 
		// An unknown server symbol name makes the dictionary indexer throw KeyNotFoundException.
		for(int i = 0; i < CReelServerREQ.Length; i++){
			for(int j = 0; j < CReelServerREQ[i].Length; j++){
				CReelServerREQ[i][j] = dicReel[NetworkManager.instance.gameSpinRES.reel_9[i][j]];
			}
		}

		reelControl.ReelSet(CReelServerREQ);
		// Releases Update from GS_REEL_SERVER_ING so the reels can speed up and stop.
		SetSubState(GAME_STATE.GS_REEL_SERVER_END);
	}
	
	// 상태 변경 및 타임 딜리를 0으로 세팅 합니다.
	private void SetState(GAME_STATE gs)
	{
		// Every state change starts at sub state GS_LOOP0 with a fresh timer; a caller that needs
		// another sub state sets it afterwards, as SpinStart does.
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
		// Builds the clip name from the line count, e.g. 1 gives "Line_On_01".
		aniLine.Play("Line_On_0"+(iPayLines));
	}

	public void ChangeBet()
	{
		// Reads the current bet from GameManager, then recomputes the total.
		iBet = GameManager.instance.iCurBetMoeny;

		UpdateTextBet();
	}

	public void cbButtonSpin()
	{
		// Plays three roles: it starts a spin when idle, it stops all reels at once after the
		// server has replied, and it skips the win presentation after 0.3 s except during a
		// re-spin run.
		if(eGameState == GAME_STATE.GS_STAY && iFreeSpinSu == 0 && iReSpinsu == 0){
			SpinStart();
		}else if(!bReelStop && eGameState == GAME_STATE.GS_SPIN && eGameSubState >= GAME_STATE.GS_REEL_SERVER_END){
			bReelStop = true;
			SetSubState(GAME_STATE.GS_REEL_SPIN_STOP_ING);
			reelControl.SetReelStopAll();
		}else if(eGameState == GAME_STATE.GS_WIN && fWinSpinPressDelay >= 0.3f){
			if(iReSpinsu > 0)
				return;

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
			GameManager.instance.DisableBtn(false); //24-10-14 버튼 잠김현상 해결
			SetSubState(GAME_STATE.GS_WIN_LINE_END);
		}
	}

	private void SpinStart()
	{
		if(GameManager.instance.dmCredit >= iTotalBet){		//현재 잔고가 베팅금액 이상인 경우 
			GameManager.instance.UpdateExpSliderBeforehand(iTotalBet);
			// Random.Range with ints excludes the upper bound, so one of "N002_PT_Spin_01" to
			// "_03" plays.
			aniPayTable.Play("N002_PT_Spin_0"+UnityEngine.Random.Range(1,4));
			SetState(GAME_STATE.GS_SPIN);
			// Must follow SetState, which would otherwise leave the sub state at GS_LOOP0.
			SetSubState(GAME_STATE.GS_REEL_SERVER);
			reelControl.ReelSpinStart();
			GameManager.instance.CheckSpinTime(true);
			CheckSpinButton();
		}
		else
		{
			bool _betCheck = false;
			// Calls ChangeBetMoney for every bet the credit covers, so the last affordable one in
			// array order stays. E.g. bets 10, 50, 100 with credit 60 end at 50; if none is
			// affordable, the cash shop opens.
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
			GameManager.instance.DisableBtn(false);
		}
	}

	public void cbButtonSpinLongPress()
	{
		// Turning auto-play on also presses spin once; turning it off only swaps the button, and
		// the current spin finishes.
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
	
	public void cbButtonPayTablePopup() // 사다리 페이 테이벌 라인별 당첨금액 
	{
		goPayTablePopup.SetActive(true);

		//100% default
		float[] _betDec = {20,11,5,3,1,14,2};
		// _betDec has seven multipliers, so txtPayTableBetMeney needs at most seven entries. Each
		// value is iBet times its multiplier cut to int, e.g. 50 * 20 = 1000.
		for(int i = 0; i < txtPayTableBetMeney.Length; i++)
		{
			txtPayTableBetMeney[i].text = GameManager.instance.GetNumChangeEx(6,Convert.ToDecimal((int)(iBet*_betDec[i])));
		}
	}

	/// <summary>
	/// Filled by cbButtonPayTablePopup with the current bet times each multiplier.
	/// </summary>
	public Text[] txtPayTableBetMeney; // 화면에 현재 벳팅에 대한 페이 테이블 리스트

    public void cbButtonPayTablePopupClose() // 사다리 페이 테이벌 라인별 당첨금액 닫기버튼 CLOSE
	{
		goPayTablePopup.GetComponent<Animator>().Play("Popup_Close");
		// The close clip plays first, then the popup is hidden after 0.5 s. Invoke finds the
		// method by name, so renaming ClosePayTablePopup would silently stop the hide.
		Invoke("ClosePayTablePopup",0.5f);
	}
	
	private void ClosePayTablePopup() // 사다리 페이 테이벌 라인별 당첨금액 닫기
	{
		goPayTablePopup.SetActive(false);
	}
}

// The order matters: cbButtonSpin compares sub states with >=.
public enum GAME_STATE
{
	/// <summary>
	/// The first row holds the main states. The rest are sub states, and every value from
	/// GS_REEL_SERVER_END onward counts as "server replied" in cbButtonSpin.
	/// </summary>
	GS_NONE, GS_LOADING, GS_STAY, GS_SPIN, GS_WIN, GS_AUTOSPIN_DELAY,
	GS_LOOP0, GS_LOOP1,
	GS_REEL_SERVER, GS_REEL_SERVER_ING, GS_REEL_SERVER_END,
	GS_REEL_SPIN_1, GS_REEL_SPIN_STOP, GS_REEL_SPIN_STOP_ING,
	GS_WIN_JACKPOT_ANI_START, GS_WIN_JACKPOT_ANI_LOOP, GS_WIN_JACKPOT_ANI_END,
	GS_WIN_BIGWIN_ANI_START, GS_WIN_BIGWIN_ANI_LOOP, GS_WIN_BIGWIN_ANI_END,
	GS_WIN_LINE, GS_WIN_LINE_ING, GS_WIN_LINE_END
}

public enum TEXT_STATE
{
	/// <summary>
	/// UpdateTextInfo hides the info text for TS_NONE, blinks it for TS_FLASHES and keeps it shown
	/// for TS_VIEW.
	/// </summary>
	TS_NONE, TS_FLASHES, TS_VIEW
}
