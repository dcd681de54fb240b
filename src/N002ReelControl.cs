/*
 * Animates a column-based slot reel display. ReelInit builds one child transform per reel holding
 * rows-plus-two icons around a center point. Each frame, Update runs a per-reel state machine and
 * UpdateMove scrolls every icon down by that reel's speed, recycling icons that fall off the
 * bottom to the top with the next symbol from the reel strip VReel. ReelSet splices the server
 * columns into the strip at a stop index, and icons recycled from those slots carry that index so
 * the STOP state can find the one to land. SetStopKey must run before ReelSet, and ReelSet before
 * any reel reaches the shake state, since both read data those calls store.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Per-reel phase: MOVE accelerates, SPEED_MAX coasts, STOP searches for the landing icon, STOP1
/// approaches it, SHAKE plays the landing effect, and NONE is idle.
/// </summary>
public enum REEL_STATE{
	RS_NONE,
	RS_MOVE,
	RS_SPEED_MAX,
	RS_STOP,
	RS_STOP1,
	RS_SHAKE
}

public class N002ReelControl: MonoBehaviour {

	public GameObject goReelIcon;						

	private Transform[] tfReelVertical;					
	/// <summary>
	/// Symbol strip per reel; recycled icons take consecutive entries from it, and ReelSet writes
	/// the server result into it.
	/// </summary>
	private int[][] VReel;								
	/// <summary>
	/// Strip index of the icon each reel must land on, set in ReelSet from iStopKeyBase.
	/// </summary>
	private int[] iStopKey;                          	
	private int[] iStopKeyBase;							
	/// <summary>
	/// Next strip index handed to a recycled icon, wrapping to 0 at the strip end.
	/// </summary>
	private int[] iStopKeyCnt;							
	/// <summary>
	/// Counts wraps modulo the child count, which is the index of the current lowest hidden child
	/// because children wrap in order; visible row j is child iLocationCnt+1+j.
	/// </summary>
	private int[] iLocationCnt;                     	
	private int[] iStopSpinCnt;							
	private N002ReelIcon[] reelIcon;					
	private float fReelStopPos;                      	
	private float fReelChangeDownPos;
	private float fReelChangeUpPos;
	
	/// <summary>
	/// Seconds spent in RS_SHAKE; 0 marks its first frame.
	/// </summary>
	private float[] fTimeDelay;						

	/// <summary>
	/// Scratch vector shared by Update, UpdateMove, ReelInit and SetReelStopAll.
	/// </summary>
	private Vector3 vt = Vector3.zero;					

	private float fStartSpeed;							
	private float[] fSpeed;                          	
	private float fAddSpeed;                        	
	private float fMaxSpeed;                        	
	private REEL_STATE[] eReelState;					
	
	private string strCurrentAni;                    	
	
	private int startPosX;
	private int startPosY;
	private int reelIconSizeY;
	private int reelIconSpaceY;


	/// <summary>
	/// Server result per reel, one symbol per visible row, read when landing and when snapping.
	/// </summary>
	private int[][] CReelServer;						
	

	/// <summary>
	/// Advances each reel's state and then moves it by its current speed, so a speed set here takes
	/// effect in the same frame.
	/// </summary>
	void Update () {
		for (int i = 0; i < iStopKey.Length; i++) {
			switch (eReelState [i]) {
			case REEL_STATE.RS_NONE:
				fSpeed [i] = 0;
				break;
			case REEL_STATE.RS_MOVE:
				// Starting at 10 and adding 3 per frame, speed would reach 61 on the 17th frame
				// and is clamped to 60.
				fSpeed [i] += fAddSpeed;
				if (fSpeed [i] >= fMaxSpeed) {
					fSpeed [i] = fMaxSpeed;
					eReelState [i] = REEL_STATE.RS_SPEED_MAX;
				}
				break;
			case REEL_STATE.RS_SPEED_MAX:
				break;
			case REEL_STATE.RS_STOP:
				// Looks for the icon tagged with this reel's stop index; until one scrolls in, the
				// reel keeps its last speed and searches again next frame. With several matches
				// the last child wins.
				for (int j = 0; j < tfReelVertical [i].childCount; j++) {
					if (tfReelVertical [i].GetChild (j).GetComponent<N002ReelIcon> ().iStopKey == iStopKey [i]) {
						reelIcon [i] = tfReelVertical [i].GetChild (j).GetComponent<N002ReelIcon> ();
						eReelState [i] = REEL_STATE.RS_STOP1; 
					}
				}
				break;
			case REEL_STATE.RS_STOP1:
				vt = reelIcon [i].transform.localPosition;
				// If this frame's step would carry the icon to or past the stop line, the step is
				// cut to the exact remaining distance so UpdateMove lands it on fReelStopPos.
				if (fReelStopPos >= vt.y - fSpeed [i]) {
					fSpeed [i] = vt.y - fReelStopPos;
					fTimeDelay [i] = 0;
					eReelState [i] = REEL_STATE.RS_SHAKE;
				}
				break;
			case REEL_STATE.RS_SHAKE:
				// First shake frame: stops movement, shakes the column and plays sounds once.
				// Since 7 is I_WILD_RESPIN, both wild ids take the first branch.
				if (fTimeDelay [i] == 0) {
					fSpeed [i] = 0;
					iTween.ShakePosition (tfReelVertical [i].gameObject, iTween.Hash ("y", 0.05f, "time", 0.4f));
					if (CReelServer [i] [1] >= 7) {
						SoundManager.Instance.SoundPlaySE ("e_symbol_wild");
					} else if (CReelServer [i] [1] >= 6) {
						SoundManager.Instance.SoundPlaySE ("e_symbol_respin");
					}
					SoundManager.Instance.SoundPlaySE ("e_reel_stop");
				} else if (fTimeDelay [i] >= 0.8f) {
					fSpeed [i] = 0;
					eReelState [i] = REEL_STATE.RS_NONE;
				}
				// Added after the checks, so the zero branch runs only on the first shake frame.
				fTimeDelay [i] += Time.deltaTime;
				break;
			}

			UpdateMove (i);
		}
	}

	/// <summary>
	/// Shifts every icon of reel i down by its speed. Any icon at or below fReelChangeDownPos jumps
	/// up by the full column height and takes the next strip symbol, with the strip index as its
	/// stop key so the STOP state can recognise it.
	/// </summary>
	void UpdateMove(int i){
		for (int j = 0; j < tfReelVertical [i].childCount; j++) {
			vt = tfReelVertical [i].GetChild (j).localPosition;
			vt.y -= fSpeed [i];
			if (fReelChangeDownPos >= vt.y) {
				vt.y += fReelChangeUpPos;
				tfReelVertical [i].GetChild (j).GetComponent<N002ReelIcon> ().SetIcon (VReel [i] [iStopKeyCnt [i]], iStopKeyCnt [i]);
				tfReelVertical [i].GetChild (j).GetComponent<N002ReelIcon> ().SetAni ("R_Idle");
				if (++iStopKeyCnt [i] >= VReel [i].Length)
					iStopKeyCnt [i] = 0;
				if (++iLocationCnt [i] >= tfReelVertical [i].childCount)
					iLocationCnt [i] = 0;
			}
			tfReelVertical [i].GetChild (j).localPosition = vt;
		}
	}

	/// <summary>
	/// Example: 5 columns, 3 rows, size 100, space 10 at center 0 give columns at x -220 to 220 and
	/// rows at y -220, -110, 0, 110, 220. That puts one hidden icon below and one above the three
	/// visible rows, with stop line -110, wrap line -330 and wrap jump 550.
	/// </summary>
	public void ReelInit(int reelXcnt, int reelYcnt, int reelIconSizeX, int _reelIconSizeY, int reelIconSpaceX, int _reelIconSpaceY, int centerPosX, int centerPosY, int[][] _VReel){

		reelIconSizeY = _reelIconSizeY;
		reelIconSpaceY = _reelIconSpaceY;

		startPosX = centerPosX;
		// With an even count the center falls between the two middle columns, hence the half-cell
		// offset.
		if (reelXcnt % 2 == 0) {
			startPosX -= (reelIconSizeX + reelIconSpaceX) / 2;
			startPosX -= ((reelXcnt - 2) / 2) * (reelIconSizeX + reelIconSpaceX);
		} else {
			startPosX -= (reelXcnt / 2) * (reelIconSizeX + reelIconSpaceX);
		}
		
		startPosY = centerPosY;
		if (reelYcnt % 2 == 0) {
			startPosY -= (reelIconSizeY + reelIconSpaceY) / 2;
			startPosY -= ((reelYcnt - 2 + 2) / 2) * (reelIconSizeY + reelIconSpaceY);
		} else {
			startPosY -= ((reelYcnt + 2) / 2) * (reelIconSizeY + reelIconSpaceY);
		}

		tfReelVertical = new Transform[reelXcnt];
		fReelStopPos = startPosY + reelIconSizeY + reelIconSpaceY;
		fReelChangeDownPos = startPosY - reelIconSizeY - reelIconSpaceY;
		fReelChangeUpPos = (reelIconSizeY + reelIconSpaceY) * (reelYcnt + 2);
		VReel = _VReel;
		iStopKey = new int[reelXcnt];
		iStopKeyCnt = new int[reelXcnt];
		iLocationCnt = new int[reelXcnt];						
		fSpeed = new float[reelXcnt];
		eReelState = new REEL_STATE[reelXcnt];
		reelIcon = new N002ReelIcon[reelXcnt];
		fTimeDelay = new float[reelXcnt];

		// Runs before the icons are built, so the first icons show the mixed strip.
		ReelRandomMixed();

		for (int i = 0; i < reelXcnt; i++) {
			GameObject go = new GameObject (GameManager.instance.GetString ("ReelVertical", i.ToString ()));
			go.transform.SetParent (this.transform);
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = Vector3.one;
			tfReelVertical [i] = go.transform;
			eReelState [i] = REEL_STATE.RS_NONE;
			iLocationCnt [i] = 0;
			for (int j = 0; j < reelYcnt + 2; j++) {
				GameObject goIcon = (GameObject)Instantiate (goReelIcon);
				goIcon.transform.SetParent (go.transform);
				goIcon.transform.localScale = Vector3.one;
				vt.x = startPosX + i * reelIconSizeX + i * reelIconSpaceX;
				vt.y = startPosY + j * reelIconSizeY + j * reelIconSpaceY;
				vt.z = 0;
				goIcon.transform.localPosition = vt;
				// Initial icons take strip entries 0 to reelYcnt+1 from bottom to top, and
				// iStopKeyCnt moves on to the next entry for later recycling.
				goIcon.GetComponent<N002ReelIcon> ().SetIcon (VReel [i] [j], iStopKeyCnt [i], true);

				if (++iStopKeyCnt [i] >= VReel [i].Length)
					iStopKeyCnt [i] = 0;
				// Every icon reports a finished win animation to AniWinEnd.
				goIcon.GetComponent<N002ReelIcon> ().SetInit (AniWinEnd);
			}
		}
		// Speeds are local units per frame.
		fMaxSpeed = 60;
		fStartSpeed = 10;
		fAddSpeed = 3;
	}

	/// <summary>
	/// Keeps entries 0 to 4 of each strip, except that a wild respin at reel 2, index 2 becomes the
	/// all-respin symbol; every later non-blank entry gets a random symbol.
	/// </summary>
	public void ReelRandomMixed(){
		for (int i = 0; i < VReel.Length; i++) {
			for (int j = 0; j < VReel [i].Length; j++) {
				if (j < 5) {
					if (VReel [i] [j] == (int)REEL_ICON_ID.I_WILD_RESPIN && j == 2 && i == 2) {
						VReel [i] [j] = (int)REEL_ICON_ID.I_WILD_ALLRESPIN;
					}
				}else{
					if (VReel [i] [j] != (int)REEL_ICON_ID.I_WHITE) {
						VReel [i] [j] = GetRandomIcon ();
					}
				}
			}
		}
	}

	/// <summary>
	/// Starts all reels at fStartSpeed, restarts recycling from the last child's index, and
	/// rerandomizes non-blank strip entries so the spinning reels show fresh symbols.
	/// </summary>
	public void ReelSpinStart(){
		for (int i = 0; i < iStopKeyCnt.Length; i++) {
			fSpeed[i] = fStartSpeed;
			eReelState[i] = REEL_STATE.RS_MOVE;
			iStopKeyCnt[i] = tfReelVertical[i].childCount-1;
		}

		for (int i = 0; i < tfReelVertical.Length; i++) {
			for (int j = 0; j < tfReelVertical [i].childCount; j++) {
				tfReelVertical [i].GetChild (j).GetComponent<N002ReelIcon>().iStopKey -= iStopKey[i];
			}
		}

		for (int i = 0; i < VReel.Length; i++) {
			for (int j = 0; j < VReel[i].Length; j++) {
				if (VReel[i][j] != (int)REEL_ICON_ID.I_WHITE) {
					VReel [i] [j] = GetRandomIcon ();
				}
			}
		}
	}


	/// <summary>
	/// The stop index is iStopKeyBase, plus one unless the column's first symbol is blank: base 10
	/// with a non-blank first symbol writes a three-row column into entries 11 to 13. The index
	/// plus the column length must fit in the strip.
	/// </summary>
	public void ReelSet(int[][] _CReelServer){
		CReelServer = _CReelServer;
		for (int i = 0; i < iStopKeyCnt.Length; i++) {
			iStopKeyCnt[i] = tfReelVertical[i].childCount-1;
		}
		for (int i = 0; i < tfReelVertical.Length; i++) {
			for (int j = 0; j < tfReelVertical [i].childCount; j++) {
				tfReelVertical [i].GetChild (j).GetComponent<N002ReelIcon>().iStopKey = 0;
			}
		}

		for (int i = 0; i < VReel.Length; i++) {
			for (int j = 0; j < VReel[i].Length; j++) {
				if (VReel[i][j] != (int)REEL_ICON_ID.I_WHITE) {
					VReel [i] [j] = GetRandomIcon ();
				}
			}
			if(CReelServer[i][0] == (int)REEL_ICON_ID.I_WHITE){
				iStopKey [i] = iStopKeyBase [i]; 
            }else{
                iStopKey[i] = iStopKeyBase[i] + 1; 
            }

			for (int j = 0; j < CReelServer [i].Length; j++) {
				VReel [i] [iStopKey[i] + j] = CReelServer [i] [j];
			}
		}
	}

	// 스핀시 릴 아이콘 번호 클라에서 셋팅
	private int GetRandomIcon(){
		// The int overload of Random.Range excludes its upper bound, so results run 1 to 7, never
		// blank and never the all-respin value 8.
		return Random.Range ((int)REEL_ICON_ID.I_A1, (int)REEL_ICON_ID.I_WILD_RESPIN+1);
	}

	/// <summary>
	/// Checks only the last reel, indexed by strip count; true once it has reached full speed.
	/// </summary>
	public bool ReelSpinSpeedUp(){
		if (eReelState [VReel.Length - 1] == REEL_STATE.RS_SPEED_MAX) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Keeps the caller's array; ReelSet reads it per reel.
	/// </summary>
	public void SetStopKey(int[] stopkey){
		iStopKeyBase = stopkey;
	}

	/// <summary>
	/// Starts the search-and-land sequence; the reel lands only once its tagged icon scrolls in.
	/// </summary>
	public void SetReelStop(int i){
		eReelState [i] = REEL_STATE.RS_STOP;
	}

	/// <summary>
	/// Skips the scroll: each child returns to its layout row, the server column goes into children
	/// 1 onward so child 0 stays the hidden bottom, and iLocationCnt resets to match. Moving reels
	/// enter SHAKE with a fresh timer; shaking or idle reels keep their state.
	/// </summary>
	public void SetReelStopAll(){
		for (int i = 0; i < tfReelVertical.Length; i++) {
			for (int j = 0; j < tfReelVertical [i].childCount; j++) {
				vt = tfReelVertical [i].GetChild (j).localPosition;
				vt.y = startPosY + j  * reelIconSizeY + j * reelIconSpaceY;
				tfReelVertical [i].GetChild (j).localPosition = vt;
				if(j < CReelServer[i].Length){
                    tfReelVertical[i].GetChild(j + 1).GetComponent<N002ReelIcon>().SetIcon(CReelServer[i][j], 0);
                    tfReelVertical[i].GetChild(j + 1).GetComponent<N002ReelIcon>().SetAni("R_Idle");
                }
			}
			fSpeed [i] = 0;
			iLocationCnt [i] = 0;
			if(eReelState [i] != REEL_STATE.RS_SHAKE && eReelState [i] != REEL_STATE.RS_NONE){
				fTimeDelay [i] = 0;
				eReelState [i] = REEL_STATE.RS_SHAKE;
			}
		}
	}

	public bool isReelStop(int i){
		if (eReelState [i] == REEL_STATE.RS_NONE) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// True only while the landing effect plays, after landing but before idle.
	/// </summary>
	public bool isReelStopEx(int i){
		if (eReelState [i] == REEL_STATE.RS_SHAKE) {
			return true;
		}
		return false;
	}

	public bool bAniEnd = false;
	private int[][] iWinData;
	/// <summary>
	/// winData[i][j] flags visible row j of reel i, and (iLocationCnt+1+j)%5 maps it past the
	/// hidden lowest child: with iLocationCnt 3, row 2 is child 1. Winning cells play R_Win with
	/// the end callback and set bAniEnd.
	/// </summary>
	public void SetAniWin(int[][] winData){
		iWinData = winData;
		for (int i = 0; i < iWinData.Length; i++) {
			for (int j = 0; j < iWinData [i].Length; j++) {
				if (iWinData [i] [j] == ((int)REEL_ICON_ANI.WIN)) {
					bAniEnd = true;
					tfReelVertical [i].GetChild ((this.iLocationCnt [i] + 1 + j) % 5).GetComponent<N002ReelIcon> ().SetAni ("R_Win", true);
				} else {
					tfReelVertical [i].GetChild ((this.iLocationCnt [i] + 1 + j) % 5).GetComponent<N002ReelIcon> ().SetAni ("R_NoWin");
				}
			}
		}
	}

	/// <summary>
	/// Called by each icon whose R_Win finishes; the first call returns the listed cells to idle
	/// and clears bAniEnd, so later calls from the same win only clear it again.
	/// </summary>
	public void AniWinEnd(){
		if (bAniEnd) {
			for (int i = 0; i < iWinData.Length; i++) {
				for (int j = 0; j < iWinData [i].Length; j++) {
					tfReelVertical [i].GetChild ((this.iLocationCnt [i] + 1 + j) % 5).GetComponent<N002ReelIcon> ().SetAni ("R_Idle");
				}
			}
		}
		bAniEnd = false;
	}
	/// <summary>
	/// For each visible cell showing the WildRespin5 animation, while the latest spin response
	/// reports remaining respins, passes the cell's local position to the N002 component on the
	/// parent.
	/// </summary>
	public void ShowReSpinIcon(int[][] _Data){
		for (int i = 0; i < _Data.Length; i++) {
			for (int j = 0; j < _Data [i].Length; j++) {
				if (tfReelVertical [i].GetChild ((this.iLocationCnt [i] + 1 + j) % 5).GetComponent<N002ReelIcon> ().isReSpin() && NetworkManager.instance.gameSpinRES.result.re_spin_count > 0) {
                    var vPos = tfReelVertical[i].GetChild((this.iLocationCnt[i] + 1 + j) % 5).GetComponent<N002ReelIcon>().transform.localPosition;
					(transform.parent).gameObject.GetComponent<N002>().SetRespinIcon (vPos);
				}
			}
		}
	}
	/// <summary>
	/// True while win animations started by SetAniWin have not been reset by AniWinEnd.
	/// </summary>
	public bool isAniWinEnd(){
		return bAniEnd;
	}
}

/// <summary>
/// Symbol ids: 0 blank, 1 lowest random symbol, 7 wild respin, 8 all-respin; N002ReelIcon shows
/// every id from 7 up in the wild slot.
/// </summary>
public enum REEL_ICON_ID
{
	I_WHITE = 0,
	I_A1 = 1,
	I_WILD_RESPIN = 7,
	I_WILD_ALLRESPIN = 8
}

public enum REEL_ICON_ANI
{
	WIN = 1
}
