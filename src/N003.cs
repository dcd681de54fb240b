/*
 * Runs one three-reel, three-row slot game as a per-frame state machine in Update, moving through
 * idle, a server spin request, reel stopping, win presentation and an optional auto-spin delay.
 * SpinStart enters GS_SPIN, and Update's GS_REEL_SERVER step charges the bet (unless a free spin
 * or re-spin is used) and calls NetworkManager.NetSpin. The cbSpinRES callback turns the returned
 * symbol names into codes in CReelServerREQ, hands them to the reel control and advances the
 * sub-state. Once the last reel stops, CheckWinScore fills VReelWinCheck, winLineInfo and XPCheck
 * from the same response, and these drive the line, pay table and score effects. The shared
 * fTimeDelay timer is reset by SetState and grows every frame, so delays count from the last main
 * state change.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.UI;

/// <summary>
/// SetInit registers this component's methods with GameManager as the handlers for spin press, spin
/// long press, bet change, reel reset and jackpot popup close.
/// </summary>
public class N003 : MonoBehaviour {

    public N003ReelControl reelControl;

    public Animation aniPayTable;
    public Animation aniLine;
    public Animation[] aniLineWin;

    public GameObject goPayTable;
    public GameObject goPayTablePopup;

    /// <summary>
    /// Set to true by CheckWin when the server returns any winning line, or by CheckXP when XP is
    /// added. Reset to false at the start of each server request.
    /// </summary>
    private bool bWin;
    /// <summary>
    /// Sum of all line wins for the current spin. Zeroed before each request, then accumulated in
    /// CheckWin.
    /// </summary>
    private decimal dmWin;
    /// <summary>
    /// Paylines times bet per line, recomputed by UpdateTextBet. For example, 5 lines × 50 gives
    /// 250.
    /// </summary>
    private int iTotalBet;

    private bool bAutoPlay;

    /// <summary>
    /// Remaining free spins and re-spins. GS_REEL_SERVER uses one per spin, free spins first, and a
    /// spin that uses one is not charged.
    /// </summary>
    private int iFreeSpinSu;
    private int iReSpinsu;

    /// <summary>
    /// Seconds since the last SetState. The jackpot and big-win loops also zero it to time their
    /// count-up.
    /// </summary>
    private float fTimeDelay;
    /// <summary>
    /// Zeroed when the win presentation begins. The spin button may skip the presentation only once
    /// this reaches 0.3 s.
    /// </summary>
    private float fWinSpinPressDelay;

    /// <summary>
    /// Main state and sub-state. SetState always resets the sub-state to GS_LOOP0, so any other
    /// sub-state must be set after it.
    /// </summary>
    private GAME_STATE eGameState;
    private GAME_STATE eGameSubState;
    private TEXT_STATE eTextState;

    private int iCheckWinSu;
    private int iCheckBar1WinSu;
    private int iCheckBar2WinSu;
    private int iCheckBar3WinSu;
    private int iCheckWildCnt;

    /// <summary>
    /// Set when the player stops the reels early so that a second press in the same spin has no
    /// effect. Cleared at each server request.
    /// </summary>
    private bool bReelStop;

    /// <summary>
    /// SetInit resets iPayLines to iPayLinesMax. ChangeBet replaces iBet with GameManager's current
    /// bet.
    /// </summary>
    private int iPayLines = 5;
    private int iPayLinesMax = 5;
    private int iBet = 50;

    /// <summary>
    /// Integer symbol codes used in VReel, CReelServerREQ and dicReel. R_ORANGE and R_CHERRY share
    /// the code 1.
    /// </summary>
    public struct REEL_TYPE
    {
        public const int R_SPACE = 0;
        public const int R_ORANGE = 1;
        public const int R_CHERRY = 1;
        public const int R_BAR1 = 2;
        public const int R_BAR2 = 3;
        public const int R_BAR3 = 4;
        public const int R_SEVEN = 5;
        public const int R_JACKPOT = 6;
        public const int R_WXP = 7;
        public const int MAX = 8;
    }

    /// <summary>
    /// Three identical virtual reel strips of 70 codes each, passed to reelControl.ReelInit. Each
    /// strip alternates a symbol with 0 (R_SPACE): R_JACKPOT (6) fills the first three symbol slots
    /// and R_ORANGE (1) fills the rest.
    /// </summary>
    private int[][] VReel = new int[][]
    {
        new int[]{6,0,6,0,6,0,
            1,0,1,0,1,0,
            1,0,1,0,1,0,
            1,0,1,0,1,0,
            1,0,1,0,1,0,
            1,0,1,0,1,0,
            1,0,1,0,1,0,
            1,0,1,0,1,0,
            1,0,1,0,1,0,
            1,0,1,0,1,0,
            1,0,1,0,1,0,
            1,0,1,0}
        ,
        new int[]{6,0,6,0,6,0,
            1,0,1,0,1,0,
            1,0,1,0,1,0,
            1,0,1,0,1,0,
            1,0,1,0,1,0,
            1,0,1,0,1,0,
            1,0,1,0,1,0,
            1,0,1,0,1,0,
            1,0,1,0,1,0,
            1,0,1,0,1,0,
            1,0,1,0,1,0,
            1,0,1,0}
        ,
        new int[]{6,0,6,0,6,0,
            1,0,1,0,1,0,
            1,0,1,0,1,0,
            1,0,1,0,1,0,
            1,0,1,0,1,0,
            1,0,1,0,1,0,
            1,0,1,0,1,0,
            1,0,1,0,1,0,
            1,0,1,0,1,0,
            1,0,1,0,1,0,
            1,0,1,0,1,0,
            1,0,1,0}
    };

    /// <summary>
    /// Result symbol codes indexed [reel][row]. cbSpinRES fills it from the server response and
    /// gives it to reelControl.ReelSet, and CheckXP scans it for R_WXP cells.
    /// </summary>
    private int[][] CReelServerREQ = new int[][]
    {
        new int[3],
        new int[3],
        new int[3]
    };

    /// <summary>
    /// Win marks indexed [reel][row], where 1 means the cell takes part in a win. CheckWinScore
    /// clears it each spin, and GS_WIN_LINE passes it to reelControl.SetAniWin.
    /// </summary>
    private int[][] VReelWinCheck = new int[][]
    {
        new int[3],
        new int[3],
        new int[3]
    };

    /// <summary>
    /// XP amount per cell, indexed [reel][row], parsed by CheckXP. Non-zero cells get a score
    /// effect when the reels stop.
    /// </summary>
    private int[][] XPCheck = new int[][]
    {
        new int[3],
        new int[3],
        new int[3]
    };

    /// <summary>
    /// Passed to reelControl.SetStopKey. Its length of 3 also sets how many winning positions each
    /// WinLineInfo holds.
    /// </summary>
    private int[] stopkey = new int[] 
    {
        22, 37, 52
    };

    private int[,] WIN_LINE = new int[,]
    {
        { 1, 1, 1 },
        { 2, 2, 2 },
        { 0, 0, 0 },
        { 2, 1, 0 },
        { 0, 1, 2 }
    };

    /// <summary>
    /// Per-payline win flag, score and winning row on each reel. Entries are created in Start and
    /// reset in CheckWinScore.
    /// </summary>
    private WinLineInfo[] winLineInfo = new WinLineInfo[5];

    /// <summary>
    /// Filled by cbButtonPayTablePopup, where entry i pairs with multiplier fRate[i].
    /// </summary>
    public Text[] txtPayTableBetMeney;

    /// <summary>
    /// Nothing in Update moves the GS_WIN_JACKPOT_ANI_LOOP sub-state forward, so this GameManager
    /// callback ends the jackpot loop. GS_WIN_JACKPOT_ANI_END then waits for the end clip to finish
    /// before the win lines are shown.
    /// </summary>
    public void cbButtonJackpotPopupClose()
    {
        GameManager.instance.aniEventJackpot.Play("Ani_Jackpot_end");
        SetSubState(GAME_STATE.GS_WIN_JACKPOT_ANI_END);
    }

    /// <summary>
    /// Must run before any spin or win check: it sets up the reel strips and stop keys, and it
    /// creates the winLineInfo entries that CheckWinScore and the win states index.
    /// </summary>
    void Start()
    {
        reelControl.ReelInit(3, 3, 150, 90, 10, 0, 0, -90, VReel);
        reelControl.SetStopKey(stopkey);

        // SetState also zeroes the timer and sets GS_LOOP0, so the first Update shows the flashing
        // "Press Spin" prompt and sets up the buttons.
        SetState(GAME_STATE.GS_STAY);

        GameManager.instance.UpdateTextWin(dmWin);
        UpdateTextBet();
        GameManager.instance.UpdateTextCredit();

        // SetInit registers the GameManager callbacks and restores full paylines. SetDicReel must
        // run only once because Dictionary.Add throws on a duplicate key.
        SetInit();
        SetDicReel();

        bAutoPlay = false;
        // From how Update uses them, goButtonSpin[0] is the normal spin button, [1] the auto-play
        // button and [2] the free/re-spin counter button.
        GameManager.instance.goButtonSpin[0].SetActive(true);
        GameManager.instance.goButtonSpin[1].SetActive(false);
        GameManager.instance.goButtonSpin[2].SetActive(false);

        aniPayTable.Play("N003_PT_Stay");

        // One entry per WIN_LINE row (five), each sized by the reel count from stopkey.
        for (int i = 0; i < WIN_LINE.GetLength(0); i++)
        {
            winLineInfo[i] = new WinLineInfo(stopkey.Length);
        }
    }

    /// <summary>
    /// Maps server symbol names to REEL_TYPE codes for cbSpinRES. Looking up a name that is not in
    /// the map throws KeyNotFoundException.
    /// </summary>
    Dictionary<string, int> dicReel = new Dictionary<string, int>();
    /// <summary>
    /// Maps server win-line type names to pay table child object names. Line types not listed here
    /// get no pay table highlight.
    /// </summary>
    Dictionary<string, string> dicPaytableAni = new Dictionary<string, string>();

    void SetDicReel()
    {
        dicReel.Add("R_SPACE", REEL_TYPE.R_SPACE);
        dicReel.Add("R_ORANGE", REEL_TYPE.R_ORANGE);
        dicReel.Add("R_BAR1", REEL_TYPE.R_BAR1);
        dicReel.Add("R_BAR2", REEL_TYPE.R_BAR2);
        dicReel.Add("R_BAR3", REEL_TYPE.R_BAR3);
        dicReel.Add("R_SEVEN", REEL_TYPE.R_SEVEN);
        dicReel.Add("R_JACKPOT", REEL_TYPE.R_JACKPOT);
        dicReel.Add("R_WXP", REEL_TYPE.R_WXP);

        dicPaytableAni.Add("R_WILDx", "Pay_01");
        dicPaytableAni.Add("R_BAR3", "Pay_02");
        dicPaytableAni.Add("R_ORANGE", "Pay_03");
        dicPaytableAni.Add("R_WXP", "Pay_04");
        dicPaytableAni.Add("R_BAR2", "Pay_05");
        dicPaytableAni.Add("R_ORANGE_any2", "Pay_06");
        dicPaytableAni.Add("R_SEVEN", "Pay_07");
        dicPaytableAni.Add("R_BAR1", "Pay_08");
        dicPaytableAni.Add("R_ORANGE_any1", "Pay_09");
        dicPaytableAni.Add("anybar", "Pay_10");
    }

    /// <summary>
    /// Public, so GameManager can call it again. Each call re-registers the five callbacks in the
    /// order spin, long press, bet change, reel reset and jackpot close, turns auto-play off and
    /// resets the paylines.
    /// </summary>
    public void SetInit()
    {
        GameManager.instance.SetMethod(cbButtonSpin, cbButtonSpinLongPress, ChangeBet, ReelSpinInit, cbButtonJackpotPopupClose);

        bAutoPlay = false;

        iPayLines = iPayLinesMax;
        // Plays "Line_On_0" followed by the line count, for example "Line_On_05" for 5 lines.
        SetPayLinesAni();

        aniLine.Play("Line_Idle");

        UpdateTextBet();
        GameManager.instance.SetJackpotIndex();
        // Stops sound effect channel 10, the channel the reel spin loop plays on in
        // GS_REEL_SERVER.
        SoundManager.Instance.SoundStop(SOUND.SE, 10);
    }

    /// <summary>
    /// Each frame runs one step for the current state and sub-state, then updates the info text and
    /// advances both timers. Because the timers grow after the switch, a state set this frame sees
    /// one deltaTime on the next frame.
    /// </summary>
    void Update()
    {
        switch (eGameState)
        {
            case GAME_STATE.GS_NONE:
                {
                    break;
                }
            case GAME_STATE.GS_LOADING:
                {
                    break;
                }
            case GAME_STATE.GS_STAY:
                {
                    switch (eGameSubState)
                    {
                        // Runs once on entering idle, then moves to GS_LOOP1, which has no case
                        // and so just waits. It shows the counter button while free spins or
                        // re-spins remain, and restores the normal or auto-play button once both
                        // reach 0.
                        case GAME_STATE.GS_LOOP0:
                            {
                                SetTextInfo("Press Spin", TEXT_STATE.TS_FLASHES, textColorGreen);
                                
                                if (!GameManager.instance.goButtonSpin[2].activeInHierarchy && iFreeSpinSu > 0)        //무료스핀
                                {
                                    GameManager.instance.goButtonSpin[0].SetActive(false);
                                    GameManager.instance.goButtonSpin[1].SetActive(false);
                                    GameManager.instance.goButtonSpin[2].SetActive(true);

                                    SetFreeSpinNumber();
                                }
                                else if (!GameManager.instance.goButtonSpin[2].activeInHierarchy && iReSpinsu > 0)    //Respin
                                {
                                    GameManager.instance.goButtonSpin[0].SetActive(false);
                                    GameManager.instance.goButtonSpin[1].SetActive(false);
                                    GameManager.instance.goButtonSpin[2].SetActive(true);

                                    SetReSpinNumber();
                                }
                                else if (GameManager.instance.goButtonSpin[2].activeInHierarchy && iFreeSpinSu == 0 && iReSpinsu == 0)
                                {
                                    if (bAutoPlay)
                                    {
                                        GameManager.instance.goButtonSpin[0].SetActive(false);
                                        GameManager.instance.goButtonSpin[1].SetActive(true);
                                        GameManager.instance.goButtonSpin[2].SetActive(false);
                                    }
                                    else
                                    {
                                        GameManager.instance.goButtonSpin[0].SetActive(true);
                                        GameManager.instance.goButtonSpin[1].SetActive(false);
                                        GameManager.instance.goButtonSpin[2].SetActive(false);
                                    }
                                }

                                SetSubState(GAME_STATE.GS_LOOP1);
                                break;
                            }
                    }
                    break;
                }
            case GAME_STATE.GS_SPIN:
                {
                    switch (eGameSubState)
                    {
                        // Runs once per spin. It starts the reel effect and sound, then either
                        // uses up a free spin or re-spin or deducts the total bet. For example,
                        // with iFreeSpinSu = 3 the count drops to 2 and the credit is unchanged.
                        // It then sends the request, disables the buttons and waits in
                        // GS_REEL_SERVER_ING until cbSpinRES runs.
                        case GAME_STATE.GS_REEL_SERVER:
                            {
                                bReelStop = false;

                                GameManager.instance.aniEffectRight_Reel.gameObject.SetActive(true);
                                GameManager.instance.aniEffectRight_Reel.Play("Effect_LED_Reel");
                                SoundManager.Instance.SoundPlaySE("e_reel_spin03", 10);

                                StopPayTableEff();

                                SetTextInfo("GOOD LUCK!", TEXT_STATE.TS_VIEW, textColorYellow);

                                if (iFreeSpinSu > 0)
                                {
                                    iFreeSpinSu--;
                                    SetTextInfo("FREE SPIN LEFT " + iFreeSpinSu.ToString(), TEXT_STATE.TS_VIEW, textColorBlue);
                                    SetFreeSpinNumber();
                                }
                                else if (iReSpinsu > 0)
                                {
                                    iReSpinsu--;
                                    SetTextInfo("RE - SPINS LEFT " + iReSpinsu.ToString(), TEXT_STATE.TS_VIEW, textColorBlue);
                                    SetReSpinNumber();
                                }
                                else
                                {
                                    // This local deduction is temporary: CheckWinScore later
                                    // replaces dmCredit with the server's new_credit.
                                    GameManager.instance.dmCredit -= iTotalBet;
                                }

                                bWin = false;
                                dmWin = 0;
                                GameManager.instance.UpdateTextWin(dmWin);

                                NetworkManager.instance.NetSpin(iBet, iTotalBet, cbSpinRES);
                                GameManager.instance.DisableBtn(true);

                                SetSubState(GAME_STATE.GS_REEL_SERVER_ING);
                                break;
                            }
                        case GAME_STATE.GS_REEL_SERVER_ING:
                            {
                                break;
                            }
                        case GAME_STATE.GS_REEL_SERVER_END:
                            {
                                // Polled every frame. The reels are told to stop only after
                                // ReelSpinSpeedUp returns true.
                                if (reelControl.ReelSpinSpeedUp()) 
                                {
                                    SetSubState(GAME_STATE.GS_REEL_SPIN_STOP);
                                }
                                break;
                            }
                        case GAME_STATE.GS_REEL_SPIN_STOP:
                            {
                                // Stops reels 0, 1 and 2 by index. GS_REEL_SPIN_STOP_ING then
                                // waits on reel 2.
                                reelControl.SetReelStop(0);
                                reelControl.SetReelStop(1);
                                reelControl.SetReelStop(2);
                                GameManager.instance.CheckSpinTime(false);
                                SetSubState(GAME_STATE.GS_REEL_SPIN_STOP_ING);
                                break;
                            }
                        case GAME_STATE.GS_REEL_SPIN_STOP_ING:
                            {
                                // The check that the LED effect is still active makes this cleanup
                                // run once, even though isReelStopEx(2) may stay true for several
                                // frames.
                                if (reelControl.isReelStopEx(2) && GameManager.instance.aniEffectRight_Reel.gameObject.activeInHierarchy)
                                {
                                    aniPayTable.Stop();
                                    StopPayTableEff();
                                    GameManager.instance.aniEffectRight_Reel.gameObject.SetActive(false);
                                    SoundManager.Instance.SoundStop(SOUND.SE, 10);
                                }

                                // CheckWinScore must run before bWin is read, because it is what
                                // sets bWin for this spin.
                                if (reelControl.isReelStop(2))
                                {
                                    CheckWinScore();
                                    if (NetworkManager.instance.gameSpinRES.level_up != null)
                                    {
                                        GameManager.instance.ShowLvUp();
                                    }

                                    if (bWin)
                                    {
                                        SetState(GAME_STATE.GS_WIN);

                                        // For every cell where CheckXP parsed an amount, shows
                                        // that amount as a score effect at the cell's reel
                                        // position.
                                        for (int i = 0; i < XPCheck.Length; i++)
                                        {
                                            for (int j = 0; j < XPCheck.Length; j++)
                                            {
                                                if (XPCheck[i][j] > 0)
                                                {
                                                    EffectManager.Instance.ShowScoreEff(reelControl.GetPosition(i, j), XPCheck[i][j]);
                                                }
                                            }
                                        }
                                    }
                                    else if (bAutoPlay || iFreeSpinSu > 0 || iReSpinsu > 0)
                                    {
                                        SetState(GAME_STATE.GS_AUTOSPIN_DELAY);
                                    }
                                    else
                                    {
                                        GameManager.instance.DisableBtn(false);
                                        SetState(GAME_STATE.GS_STAY);
                                    }
                                }

                                break;
                            }
                    }
                    break;
                }
            case GAME_STATE.GS_WIN:
                {
                    switch (eGameSubState)
                    {
                        // Chooses one of three presentations: jackpot if CheckWin flagged a
                        // jackpot line, big win if the server set is_bigwin, otherwise a small
                        // win. All three paths end in GS_WIN_LINE.
                        case GAME_STATE.GS_LOOP0:
                            {
                                fWinSpinPressDelay = 0;

                                if (GameManager.instance.bJackpotEff) 
                                {
                                    // Clearing the flag keeps the next spin from repeating the
                                    // jackpot presentation; CheckWin sets it again only for a new
                                    // R_JACKPOT line.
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
                                }
                                else if (NetworkManager.instance.gameSpinRES.is_bigwin) 
                                {
                                    GameManager.instance.aniEffectRight_Win.gameObject.SetActive(true);
                                    GameManager.instance.aniEffectRight_Win.Play("Effect_LED_Win_Big");

                                    SetTextInfo("CONGRATULATIONS!", TEXT_STATE.TS_VIEW, textColorGreen);

                                    GameManager.instance.aniEventBigWin.gameObject.SetActive(true);
                                    GameManager.instance.aniEventBigWin.Play("Ani_Bigwin_start");

                                    GameManager.instance.textEventBigWin.text = "0";

                                    SoundManager.Instance.SoundPlaySE("e_win_big");

                                    SetSubState(GAME_STATE.GS_WIN_BIGWIN_ANI_START);
                                }
                                else
                                {
                                    GameManager.instance.aniEffectRight_Win.gameObject.SetActive(true);
                                    GameManager.instance.aniEffectRight_Win.Play("Effect_LED_Win_Small");

                                    if (dmWin > 0)
                                    {
                                        SetTextInfo("WIN : " + dmWin.ToString(), TEXT_STATE.TS_VIEW, textColorRed);
                                    }

                                    SoundManager.Instance.SoundPlaySE("e_win_normal");
                                    SetSubState(GAME_STATE.GS_WIN_LINE);
                                }

                                break;
                            }
                        case GAME_STATE.GS_WIN_JACKPOT_ANI_START:
                            {
                                // Waits for the start clip to finish before switching to the loop
                                // clip and zeroing the count-up timer.
                                if (!GameManager.instance.aniEventJackpot.isPlaying)
                                {
                                    GameManager.instance.aniEventJackpot.Play("Ani_Jackpot_loop");
                                    fTimeDelay = 0;
                                    SetSubState(GAME_STATE.GS_WIN_JACKPOT_ANI_LOOP);
                                }
                                break;
                            }
                        case GAME_STATE.GS_WIN_JACKPOT_ANI_LOOP:
                            {
                                // Counts the displayed jackpot up from 0 over one second, then
                                // holds it. For example, with fJackpotSum = 10000, at 0.5 s it
                                // shows 5000, formatted by SetComma.
                                if (fTimeDelay < 1) 
                                {
                                    GameManager.instance.textEventJackpot.text = GameManager.instance.SetComma((long)Mathf.Lerp(0, GameManager.instance.fJackpotSum, fTimeDelay));
                                }
                                else 
                                {
                                    GameManager.instance.textEventJackpot.text = GameManager.instance.SetComma((long)GameManager.instance.fJackpotSum);
                                }
                                break;
                            }
                        case GAME_STATE.GS_WIN_JACKPOT_ANI_END:
                            {
                                if (!GameManager.instance.aniEventJackpot.isPlaying)
                                {
                                    GameManager.instance.aniEventJackpot.gameObject.SetActive(false);
                                    SetSubState(GAME_STATE.GS_WIN_LINE);
                                }
                                break;
                            }
                        case GAME_STATE.GS_WIN_BIGWIN_ANI_START:
                            {
                                if (!GameManager.instance.aniEventBigWin.isPlaying)
                                {
                                    GameManager.instance.aniEventBigWin.Play("Ani_Bigwin_loop");
                                    fTimeDelay = 0;
                                    SetSubState(GAME_STATE.GS_WIN_BIGWIN_ANI_LOOP);
                                }
                                break;
                            }
                        // Same one-second count-up, but toward dmWin. After two seconds the end
                        // clip starts automatically, unlike the jackpot loop, which waits for the
                        // popup close callback.
                        case GAME_STATE.GS_WIN_BIGWIN_ANI_LOOP:
                            {
                                if (fTimeDelay < 1)
                                {
                                    GameManager.instance.textEventBigWin.text = GameManager.instance.SetComma((long)Mathf.Lerp(0, (float)dmWin, fTimeDelay));
                                }
                                else
                                {
                                    GameManager.instance.textEventBigWin.text = GameManager.instance.SetComma((long)dmWin);
                                }
                                if (fTimeDelay >= 2.0f)
                                {
                                    GameManager.instance.aniEventBigWin.Play("Ani_Bigwin_end");

                                    SetSubState(GAME_STATE.GS_WIN_BIGWIN_ANI_END);
                                }

                                break;
                            }
                        case GAME_STATE.GS_WIN_BIGWIN_ANI_END:
                            {
                                if (!GameManager.instance.aniEventBigWin.isPlaying)
                                {
                                    GameManager.instance.aniEventBigWin.gameObject.SetActive(false);
                                    SetSubState(GAME_STATE.GS_WIN_LINE);
                                }
                                break;
                            }
                        // Highlights the winning cells and plays "Line_Win" on each winning
                        // payline among the first iPayLines lines.
                        case GAME_STATE.GS_WIN_LINE:
                            {
                                reelControl.SetAniWin(VReelWinCheck);

                                for (int i = 0; i < iPayLines; i++)
                                {
                                    if (winLineInfo[i].bWin)
                                    {
                                        aniLineWin[i].Play("Line_Win");
                                    }
                                }

                                SetSubState(GAME_STATE.GS_WIN_LINE_ING);
                                break;
                            }
                        case GAME_STATE.GS_WIN_LINE_ING:
                            {
                                // Moves on in the first frame in which reelControl.isAniWinEnd()
                                // returns false.
                                if (!reelControl.isAniWinEnd())
                                {
                                    SetSubState(GAME_STATE.GS_WIN_LINE_END);
                                }
                                break;
                            }
                        // Clears the win effects, then either queues the next automatic spin or
                        // re-enables the buttons and returns to idle. cbButtonSpin also jumps here
                        // when the player skips the win.
                        case GAME_STATE.GS_WIN_LINE_END:
                            {
                                GameManager.instance.aniEffectRight_Win.gameObject.SetActive(false);
                                GameManager.instance.aniEffectRight_Jackpot.gameObject.SetActive(false);
                                StopPayTableEff();

                                if (bAutoPlay || iFreeSpinSu > 0 || iReSpinsu > 0)
                                {
                                    SetState(GAME_STATE.GS_AUTOSPIN_DELAY);
                                }
                                else
                                {
                                    GameManager.instance.DisableBtn(false);
                                    SetState(GAME_STATE.GS_STAY);
                                }

                                break;
                            }
                    }
                    break;
                }
            // After 0.5 s in this state, returns to idle and calls SpinStart. If credit is enough,
            // SpinStart switches to GS_SPIN; if not, the game stays in GS_STAY with the buttons
            // re-enabled.
            case GAME_STATE.GS_AUTOSPIN_DELAY:
                {
                    if (fTimeDelay >= 0.5f)
                    {
                        SetState(GAME_STATE.GS_STAY);
                        SpinStart();
                    }
                    break;
                }
        }

        UpdateTextInfo();
        
        fTimeDelay += Time.deltaTime;
        fWinSpinPressDelay += Time.deltaTime;
    }

    /// <summary>
    /// GameManager callback. Resets the pay table animation, then goes to the auto-spin delay if
    /// auto-play is on or spins remain, and to idle otherwise.
    /// </summary>
    public void ReelSpinInit()
    {
        aniPayTable.Play("N003_PT_Stay");

        if (bAutoPlay || iFreeSpinSu > 0 || iReSpinsu > 0)
        {
            SetState(GAME_STATE.GS_AUTOSPIN_DELAY);
        }
        else
        {
            SetState(GAME_STATE.GS_STAY);
        }
    }

    /// <summary>
    /// Colour components are 0–255 values divided by 255; for example, 206/255 ≈ 0.81.
    /// </summary>
    Color textColorGreen = new Color(173.0f / 255.0f, 254.0f / 255.0f, 0.0f);
    Color textColorYellow = new Color(1.0f, 206.0f / 255.0f, 0.0f);
    Color textColorRed = new Color(1.0f, 0.0f, 0.0f);
    Color textColorBlue = new Color(0.0f, 202.0f / 255.0f, 1.0f);

    /// <summary>
    /// Accumulates while the text is flashing. Each time it reaches fTextFlashesTimeMax it resets
    /// and toggles the text's visibility.
    /// </summary>
    float fTextFlashesTime;
    float fTextFlashesTimeMax = 1.0f;

    /// <summary>
    /// Sets the text and colour at once. Visibility follows on each frame in UpdateTextInfo,
    /// according to the state stored here.
    /// </summary>
    void SetTextInfo(string text, TEXT_STATE state, Color col)
    {
        GameManager.instance.textInfo.text = text;
        GameManager.instance.textInfo.color = col;
        eTextState = state;
    }

    /// <summary>
    /// TS_NONE hides the info text, TS_VIEW keeps it shown and TS_FLASHES toggles it every second
    /// (one second on, one second off). fTextFlashesTime is not reset when the state changes, so
    /// the first toggle after a switch can come early.
    /// </summary>
    void UpdateTextInfo()
    {
        switch (eTextState)
        {
            case TEXT_STATE.TS_NONE:
                {
                    if (GameManager.instance.textInfo.gameObject.activeInHierarchy)
                    {
                        GameManager.instance.textInfo.gameObject.SetActive(false);
                    }
                    break;
                }

            case TEXT_STATE.TS_FLASHES:
                {
                    fTextFlashesTime += Time.deltaTime;
                    if (fTextFlashesTime >= fTextFlashesTimeMax)
                    {
                        fTextFlashesTime = 0;

                        if (GameManager.instance.textInfo.gameObject.activeInHierarchy)
                        {
                            GameManager.instance.textInfo.gameObject.SetActive(false);
                        }
                        else
                        {
                            GameManager.instance.textInfo.gameObject.SetActive(true);
                        }
                    }

                    break;
                }

            case TEXT_STATE.TS_VIEW:
                {
                    if (!GameManager.instance.textInfo.gameObject.activeInHierarchy)
                    {
                        GameManager.instance.textInfo.gameObject.SetActive(true);
                    }
                    break;
                }
        }
    }

    /// <summary>
    /// Clears the win marks and per-line info first so that nothing from the previous spin carries
    /// over, then rebuilds them from the server response. The credit is then set from the server's
    /// new_credit, replacing the local deduction. decimal.Parse throws FormatException if that
    /// string is not a number.
    /// </summary>
    void CheckWinScore()
    {
        Array.Clear(VReelWinCheck[0], 0, VReelWinCheck[0].Length);
        Array.Clear(VReelWinCheck[1], 0, VReelWinCheck[1].Length);
        Array.Clear(VReelWinCheck[2], 0, VReelWinCheck[2].Length);

        for (int i = 0; i < WIN_LINE.GetLength(0); i++)
        {
            winLineInfo[i].Init();
        }

        // CheckWin adds the line wins to dmWin, which was zeroed at request time, and CheckXP adds
        // the XP cells to the win marks.
        CheckWin();
        CheckXP();

        if (dmWin > 0)
        {
            GameManager.instance.UpdateTextWin(dmWin);
        }

        GameManager.instance.dmCredit = decimal.Parse(NetworkManager.instance.gameSpinRES.result.new_credit);
    }

    void CheckWin()
    {
        if (NetworkManager.instance.gameSpinRES == null)
        {
            return;
        }

        SetFreeSpinNumber();
        // Reset here and then summed only from R_JACKPOT lines, so it holds this spin's jackpot
        // total for the count-up display.
        GameManager.instance.fJackpotSum = 0;

        for (int i = 0; i < NetworkManager.instance.gameSpinRES.result.line.Length; i++)
        {
            // The line number must be 1 to 5; any other value is outside winLineInfo and WIN_LINE
            // and throws IndexOutOfRangeException.
            int iLineNumber = NetworkManager.instance.gameSpinRES.result.line[i].no - 1;

            bWin = true;

            winLineInfo[iLineNumber].bWin = true;
            winLineInfo[iLineNumber].score = NetworkManager.instance.gameSpinRES.result.line[i].win;

            dmWin += NetworkManager.instance.gameSpinRES.result.line[i].win;

            for (int j = 0; j < CReelServerREQ.Length; j++)
            {
                switch (NetworkManager.instance.gameSpinRES.result.line[i].type)
                {
                    case "R_ORANGE_any1":
                        {
                            if (NetworkManager.instance.gameSpinRES.result.line[i].reels[j].Equals("R_ORANGE"))
                            {
                                VReelWinCheck[j][WIN_LINE[iLineNumber, j]] = 1;
                                winLineInfo[iLineNumber].winPos[j] = WIN_LINE[iLineNumber, j];
                            }
                            break;
                        }
                    case "R_ORANGE_any2":
                        {
                            if (NetworkManager.instance.gameSpinRES.result.line[i].reels[j].Equals("R_ORANGE") ||
                                NetworkManager.instance.gameSpinRES.result.line[i].reels[j].Contains("R_WXP"))
                            {
                                VReelWinCheck[j][WIN_LINE[iLineNumber, j]] = 1;
                                winLineInfo[iLineNumber].winPos[j] = WIN_LINE[iLineNumber, j];
                            }
                            break;
                        }
                    default:
                        {
                            VReelWinCheck[j][WIN_LINE[iLineNumber, j]] = 1;
                            winLineInfo[iLineNumber].winPos[j] = WIN_LINE[iLineNumber, j];
                            break;
                        }
                }
            }

            if (NetworkManager.instance.gameSpinRES.result.line[i].type.Equals("R_JACKPOT"))
            {
                GameManager.instance.bJackpotEff = true;
                GameManager.instance.fJackpotSum += NetworkManager.instance.gameSpinRES.result.line[i].win;
            }

            // Highlights the pay table entry for this line type when dicPaytableAni has one;
            // unmapped types are skipped.
            if (dicPaytableAni.ContainsKey(NetworkManager.instance.gameSpinRES.result.line[i].type))
            {
                PlayPayTableEff(dicPaytableAni[NetworkManager.instance.gameSpinRES.result.line[i].type]);
            }
        }
    }

    /// <summary>
    /// Holds the parts of the most recent R_WXP symbol after CheckXP splits it on '+'.
    /// </summary>
    string[] strXp;

    /// <summary>
    /// Runs only when the server's xp_add is above 0. Every R_WXP cell is then marked as winning,
    /// and its amount is parsed from the text after '+'; for example, "R_WXP+20" gives 20. A name
    /// without a '+' throws IndexOutOfRangeException, and a non-numeric suffix throws
    /// FormatException.
    /// </summary>
    void CheckXP()
    {
        Array.Clear(XPCheck[0], 0, XPCheck[0].Length);
        Array.Clear(XPCheck[1], 0, XPCheck[1].Length);
        Array.Clear(XPCheck[2], 0, XPCheck[2].Length);

        if (NetworkManager.instance.gameSpinRES.result.xp_add > 0)
        {
            bWin = true;

            for (int i = 0; i < CReelServerREQ.Length; i++)
            {
                for (int j = 0; j < CReelServerREQ[i].Length; j++)
                {
                    if (CReelServerREQ[i][j] == REEL_TYPE.R_WXP)
                    {
                        VReelWinCheck[i][j] = 1;

                        strXp = NetworkManager.instance.gameSpinRES.reel_9[i][j].Split('+');

                        XPCheck[i][j] = int.Parse(strXp[1]);
                        PlayPayTableEff(dicPaytableAni["R_WXP"]);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Splits the count into tens and units, hides every digit under both containers, then shows
    /// the matching child in each. For example, 12 gives n1 = 1 and n2 = 2, which shows "Free_L_01"
    /// on the left and "Free_L_02" on the right. A digit with no matching child is left hidden.
    /// </summary>
    void SetFreeSpinNumber()
    {
        int n1 = iFreeSpinSu / 10;
        int n2 = iFreeSpinSu % 10;

        GameObject goL = GameManager.instance.goButtonSpin[2].transform.FindChild("Number_Left").gameObject;
        GameObject goR = GameManager.instance.goButtonSpin[2].transform.FindChild("Number_Right").gameObject;

        for (int i = 0; i < goL.transform.childCount; i++)
        {
            goL.transform.GetChild(i).gameObject.SetActive(false);
        }
        for (int i = 0; i < goR.transform.childCount; i++)
        {
            goR.transform.GetChild(i).gameObject.SetActive(false);
        }

        if (goL.transform.FindChild("Free_L_0" + n1) != null)
        {
            goL.transform.FindChild("Free_L_0" + n1).gameObject.SetActive(true);
        }
        if (goR.transform.FindChild("Free_L_0" + n2) != null)
        {
            goR.transform.FindChild("Free_L_0" + n2).gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Uses the same digit layout and child names as SetFreeSpinNumber, but reads iReSpinsu and
    /// draws on the same counter button.
    /// </summary>
    void SetReSpinNumber()
    {
        int n1 = iReSpinsu / 10;
        int n2 = iReSpinsu % 10;

        GameObject goL = GameManager.instance.goButtonSpin[2].transform.FindChild("Number_Left").gameObject;
        GameObject goR = GameManager.instance.goButtonSpin[2].transform.FindChild("Number_Right").gameObject;

        for (int i = 0; i < goL.transform.childCount; i++)
        {
            goL.transform.GetChild(i).gameObject.SetActive(false);
        }
        for (int i = 0; i < goR.transform.childCount; i++)
        {
            goR.transform.GetChild(i).gameObject.SetActive(false);
        }

        if (goL.transform.FindChild("Free_L_0" + n1) != null)
        {
            goL.transform.FindChild("Free_L_0" + n1).gameObject.SetActive(true);
        }
        if (goR.transform.FindChild("Free_L_0" + n2) != null)
        {
            goR.transform.FindChild("Free_L_0" + n2).gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// The named child must exist and carry an Animation component; otherwise the chained calls
    /// throw.
    /// </summary>
    void PlayPayTableEff(string _strName)
    {
        goPayTable.transform.FindChild(_strName).gameObject.GetComponent<Animation>().Play("Pay_On");
    }

    /// <summary>
    /// Plays "Pay_Off" on every direct child of the pay table that has an Animation, skipping
    /// children that do not.
    /// </summary>
    void StopPayTableEff()
    {
        for (int i = 0; i < goPayTable.transform.childCount; i++)
        {
            Animation ani = goPayTable.transform.GetChild(i).gameObject.GetComponent<Animation>();
            if (ani != null)
            {
                ani.Play("Pay_Off");
            }
        }
    }

    /// <summary>
    /// Must run after iBet or iPayLines changes, because SpinStart and GS_REEL_SERVER both use
    /// iTotalBet for the credit check and the charge.
    /// </summary>
    void UpdateTextBet()
    {
        iTotalBet = iPayLines * iBet;
        GameManager.instance.textTotalBet.text = GameManager.instance.GetNumChange(6, iTotalBet);
    }

    /// <summary>
    /// Converts each name in the server's reel_9[reel][row] to a code. Any name containing "R_WXP"
    /// maps to R_WXP, since a name with an XP suffix is not a dicReel key. It then sets the reels
    /// and moves to GS_REEL_SERVER_END, where Update starts stopping them.
    /// </summary>
    public void cbSpinRES()
    {
        for (int i = 0; i < CReelServerREQ.Length; i++)
        {
            for (int j = 0; j < CReelServerREQ[i].Length; j++)
            {
                if (!NetworkManager.instance.gameSpinRES.reel_9[i][j].Contains("R_WXP"))
                {
                    CReelServerREQ[i][j] = dicReel[NetworkManager.instance.gameSpinRES.reel_9[i][j]];
                }
                else
                {
                    CReelServerREQ[i][j] = dicReel["R_WXP"];
                }
            }
        }

        reelControl.ReelSet(CReelServerREQ);
        SetSubState(GAME_STATE.GS_REEL_SERVER_END);
    }

    /// <summary>
    /// Resets the timer and the sub-state together. A caller that needs another sub-state sets it
    /// afterwards, as SpinStart does with GS_REEL_SERVER.
    /// </summary>
    void SetState(GAME_STATE gs)
    {
        eGameState = gs;
        fTimeDelay = 0;
        SetSubState(GAME_STATE.GS_LOOP0);
    }

    void SetSubState(GAME_STATE gs)
    {
        eGameSubState = gs;
    }

    void SetPayLinesAni()
    {
        aniLine.Play("Line_On_0" + iPayLines);
    }

    /// <summary>
    /// Copies GameManager's current bet per line and recomputes the total bet.
    /// </summary>
    public void ChangeBet()
    {
        iBet = GameManager.instance.iCurBetMoeny;
        UpdateTextBet();
    }

    /// <summary>
    /// Has one of three effects depending on state. From idle with no free spins or re-spins
    /// pending, it starts a spin; free spins and re-spins instead start from GS_AUTOSPIN_DELAY.
    /// During a spin, once the sub-state is at or past GS_REEL_SPIN_1 in enum order, it stops all
    /// reels once. During a win, after 0.3 s, it skips the presentation by jumping to
    /// GS_WIN_LINE_END.
    /// </summary>
    public void cbButtonSpin()
    {
        if (eGameState == GAME_STATE.GS_STAY && 
            iFreeSpinSu == 0 &&
            iReSpinsu == 0)
        {
            SpinStart();
        }
        else if (!bReelStop && eGameState == GAME_STATE.GS_SPIN && eGameSubState >= GAME_STATE.GS_REEL_SPIN_1)
        {
            bReelStop = true;
            // Jumping straight to GS_REEL_SPIN_STOP_ING bypasses the per-reel SetReelStop step;
            // SetReelStopAll is used instead.
            SetSubState(GAME_STATE.GS_REEL_SPIN_STOP_ING);
            reelControl.SetReelStopAll();
        }
        else if (eGameState == GAME_STATE.GS_WIN && fWinSpinPressDelay >= 0.3f)
        {
            // Returns each winning payline's animation to "Line_NoWin" so that none stays lit
            // after the skip.
            for (int i = 0; i < iPayLines; i++)
            {
                if (winLineInfo[i].bWin)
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

    /// <summary>
    /// With enough credit, enters GS_SPIN and then sets GS_REEL_SERVER, because SetState resets the
    /// sub-state; the bet is charged on the next Update. Otherwise it calls ChangeBetMoney for
    /// every server bet option affordable on all paylines, in list order. For example, with credit
    /// 300, 5 lines and bets 10, 50 and 100, it calls ChangeBetMoney(10) and then
    /// ChangeBetMoney(50). If no option is affordable, the cash shop popup opens.
    /// </summary>
    void SpinStart()
    {
        if (GameManager.instance.dmCredit >= iTotalBet)
        {
            GameManager.instance.UpdateExpSliderBeforehand(iTotalBet);
            // Random.Range with int arguments excludes the maximum, so this picks 1, 2 or 3,
            // giving "N003_PT_Spin_01" to "N003_PT_Spin_03".
            aniPayTable.Play("N003_PT_Spin_0" + (UnityEngine.Random.Range(1, 4)));
            SetState(GAME_STATE.GS_SPIN);
            SetSubState(GAME_STATE.GS_REEL_SERVER);
            reelControl.ReelSpinStart();
            GameManager.instance.CheckSpinTime(true);
        }
        else
        {
            var _betCheck = false;
            for (int k = 0; k < NetworkManager.instance.gameBetRES.betInfo.Length; k++)
            {
                if (GameManager.instance.dmCredit >= (NetworkManager.instance.gameBetRES.betInfo[k].bet * iPayLines))
                {
                    _betCheck = true;
                    GameManager.instance.ChangeBetMoney(NetworkManager.instance.gameBetRES.betInfo[k].bet);
                }
            }

            if (!_betCheck)
            {
                GameManager.instance.cbButtonPopupCashShop();
            }
            GameManager.instance.DisableBtn(false);
        }
    }

    /// <summary>
    /// Toggles auto-play. Turning it on swaps to the auto-play button and passes through
    /// cbButtonSpin, so a spin starts at once if the game is idle. Turning it off lets the current
    /// spin finish, after which the game returns to idle instead of the auto-spin delay.
    /// </summary>
    public void cbButtonSpinLongPress()
    {
        if (!bAutoPlay)
        {
            bAutoPlay = true;
            GameManager.instance.goButtonSpin[0].SetActive(false);
            GameManager.instance.goButtonSpin[1].SetActive(true);

            cbButtonSpin();
        }
        else
        {
            bAutoPlay = false;
            GameManager.instance.goButtonSpin[0].SetActive(true);
            GameManager.instance.goButtonSpin[1].SetActive(false);
        }
    }

    /// <summary>
    /// Each pay table line shows the bet per line times a fixed multiplier, truncated to int. With
    /// iBet = 50 the values are 13500, 5000, 1750, 1250, 250, 2500, 350 and 50. txtPayTableBetMeney
    /// must not have more than eight entries, or fRate[i] throws.
    /// </summary>
    public void cbButtonPayTablePopup()
    {
        goPayTablePopup.SetActive(true);

        float[] fRate = new float[] 
        {
            270.0f, 100.0f, 35.0f, 25.0f, 5.0f, 50.0f, 7.0f, 1.0f
        };

        for (int i = 0; i < txtPayTableBetMeney.Length; i++)
        {
            txtPayTableBetMeney[i].text = GameManager.instance.GetNumChangeEx(6, Convert.ToDecimal((int)(iBet * fRate[i])));
        }
    }

    /// <summary>
    /// Plays the close animation and deactivates the popup 0.5 s later. Invoke finds the method by
    /// its string name, so renaming ClosePayTablePopup stops the popup from closing, with no error.
    /// </summary>
    public void cbButtonPayTablePopupClose()
    {
        goPayTablePopup.GetComponent<Animator>().Play("Popup_Close");
        Invoke("ClosePayTablePopup", 0.5f);
    }

    void ClosePayTablePopup()
    {
        goPayTablePopup.SetActive(false);
    }
}
