/*
 * Animates a grid of slot reels, one column of stacked icons per reel. ReelInit builds reelYcnt+2
 * icons per reel around a center point. Each frame, Update steps every reel through a state
 * machine (accelerate, hold top speed, find the target icon, ease it onto the stop line, shake),
 * and UpdateMove applies that speed, sending icons that pass the bottom back to the top with the
 * next symbol from VReel. SetStopKey must come before ReelSet, and ReelSet before any stop,
 * because the stop and shake steps read iStopKey and CReelServer.
 */
using UnityEngine;

public class N001ReelControl : MonoBehaviour {
	public GameObject goReelIcon;

	/// <summary>
	/// One container per reel; its children are the icons, ordered bottom to top after ReelInit or
	/// SetReelStopAll.
	/// </summary>
	Transform[] tfReelVertical;

	/// <summary>
	/// Symbol strip per reel; entries equal to 0 are never overwritten by the random refills.
	/// </summary>
	int[][] VReel;
	/// <summary>
	/// iStopKey is the strip index the reel must stop on, iStopKeyCnt is the strip index given to
	/// the next recycled icon, and iLocationCnt is the child currently in the bottom slot.
	/// </summary>
	int[] iStopKey;
	int[] iStopKeyBase;
	int[] iStopKeyCnt;
	int[] iLocationCnt;
	int[] iStopSpinCnt;

	N001ReelIcon[] reelIcon;

	float fReelStopPos;
	float fReelChangeDownPos;
	float fReelChangeUpPos;

	float[] fTimeDelay;
	float fStartSpeed;
	float[] fSpeed;
	float fAddSpeed;
	float fMaxSpeed;

	REEL_STATE[] eReelState;
	string strCurrentAni;

	Vector3 vt = Vector3.zero;

	int startPosX = 0;
	int startPosY = 0;
	int reelIconSizeY = 0;
	int reelIconSpaceY = 0;
	int[][] CReelServer;
	bool bAniEnd = false;
	int[][] iWinData;
	void Update () {

		// The state step sets fSpeed first and UpdateMove applies it in the same frame. Example:
		// from 10, adding 3 per frame gives 61 on the 17th frame, which is capped to 60.
		for (int i = 0; i < iStopKey.Length; i++) {
			switch (eReelState [i]) {
			case REEL_STATE.RS_NONE:
				fSpeed [i] = 0;
				break;
			case REEL_STATE.RS_MOVE:
				fSpeed [i] += fAddSpeed;
				if (fSpeed [i] >= fMaxSpeed) {
					fSpeed [i] = fMaxSpeed;
					eReelState [i] = REEL_STATE.RS_SPEED_MAX;
				}
				break;
			case REEL_STATE.RS_SPEED_MAX:
				break;
			case REEL_STATE.RS_STOP:
				// If no child carries the stop key, the reel keeps scrolling and the search
				// repeats next frame; if several do, the last one wins.
				for (int j = 0; j < tfReelVertical [i].childCount; j++) {
					if (tfReelVertical [i].GetChild (j).GetComponent<N001ReelIcon> ().iStopKey == iStopKey [i]) {
						reelIcon [i] = tfReelVertical [i].GetChild (j).GetComponent<N001ReelIcon> ();
						eReelState [i] = REEL_STATE.RS_STOP1;
					}
				}
				break;
			case REEL_STATE.RS_STOP1:
				vt = reelIcon [i].transform.localPosition;

				// Example: target at y=150, stop line at 100, speed 60 gives 90, so speed becomes
				// 50 and this frame's move lands the icon exactly on the line.
				if (fReelStopPos >= (vt.y - fSpeed [i])) {
					fSpeed [i] = vt.y - fReelStopPos;
					fTimeDelay [i] = 0f;
					eReelState [i] = REEL_STATE.RS_SHAKE;
				}
				break;
			case REEL_STATE.RS_SHAKE:
					// Only the first shake frame has a delay of 0, because the delay grows right
					// after; SetReelStopAll re-enters here by resetting it.
					if(fTimeDelay[i] == 0f){
						fSpeed[i] = 0;
						iTween.ShakePosition(tfReelVertical[i].gameObject,iTween.Hash("y",0.05f,"time",0.4f));
						// Symbols from R_WILDx2 up are wild, so landing one in the second row
						// also plays the wild sound.
						if (CReelServer [i] [1] >= N001.REEL_TYPE.R_WILDx2) {
							SoundManager.Instance.SoundPlaySE ("e_symbol_wild");
						}
						SoundManager.Instance.SoundPlaySE ("e_reel_stop");
					}else if(fTimeDelay[i] >= 0.8f)
					{
						fSpeed[i] = 0;
						eReelState[i] = REEL_STATE.RS_NONE;
					}
					fTimeDelay[i] += Time.deltaTime;
				break;
			}

			UpdateMove (i);
		}
	}

	/// <summary>
	/// Speeds are per frame, not scaled by deltaTime. An icon at or below the change line jumps up
	/// by the whole stack height and takes the next strip symbol, with that strip index as its stop
	/// key. Example with 3 rows, size 100 and space 10: an icon reaching centerY-330 moves to
	/// centerY+220.
	/// </summary>
	void UpdateMove(int i)
	{
		for (int j = 0; j < tfReelVertical [i].childCount; j++) {
			vt = tfReelVertical [i].GetChild (j).localPosition;
			vt.y -= fSpeed [i];
			if (fReelChangeDownPos >= vt.y) {
				vt.y += fReelChangeUpPos;
				tfReelVertical [i].GetChild (j).GetComponent<N001ReelIcon> ().SetIcon (VReel [i] [iStopKeyCnt [i]],iStopKeyCnt[i]);
				tfReelVertical [i].GetChild (j).GetComponent<N001ReelIcon> ().SetAni ("R_Idle");
				iStopKeyCnt [i]++;
				if (iStopKeyCnt [i] >= VReel [i].Length) {
					iStopKeyCnt [i] = 0;
				}
				// Children leave the bottom in index order, so counting wraps modulo the child
				// count gives the child now lowest.
				iLocationCnt [i]++;
				if (iLocationCnt [i] >= tfReelVertical [i].childCount) {
					iLocationCnt [i] = 0;
				}
			}

			tfReelVertical [i].GetChild (j).localPosition = vt;
		}
	}

	/// <summary>
	/// Layout uses integer division. Example: 5 reels of size 100 and spacing 10 around X=0 start
	/// at -220; 4 reels start at -165. With 3 rows the 5 icons start at centerY-220.
	/// </summary>
	public void ReelInit(int reelXcnt,int reelYcnt,int reelIconSizeX,int _reelIconSizeY,int reelIconSpaceX,int _reelIconSpaceY,int centerPosX,int centerPosY,int[][] _VReel)
	{
		reelIconSizeY = _reelIconSizeY;
		reelIconSpaceY = _reelIconSpaceY;

		startPosX = centerPosX;
		if ( reelXcnt % 2 == 0 ) {
			startPosX -= ( reelIconSizeX + reelIconSpaceX ) / 2;
			startPosX -= (reelXcnt - 2 ) / 2 * ( reelIconSizeX + reelIconSpaceX ) ;
		} else {
			startPosX -= reelXcnt / 2 * ( reelIconSizeX + reelIconSpaceX ) ;
		}
			
		startPosY = centerPosY;
		if ( reelYcnt % 2 == 0 ) {
			startPosY -= ( reelIconSizeY + reelIconSpaceY ) / 2;
			startPosY -= (reelYcnt - 2 + 2 ) / 2 * ( reelIconSizeY + reelIconSpaceY );
		} else {
			startPosY -= (reelYcnt + 2 ) / 2 * ( reelIconSizeY + reelIconSpaceY );
		}
		tfReelVertical = new Transform[reelXcnt];

		// The stop line is slot 1, just above the bottom spare slot. The change line is one slot
		// below slot 0, and the up shift equals the full height of reelYcnt+2 slots.
		fReelStopPos = startPosY + reelIconSizeY +reelIconSpaceY;
		fReelChangeDownPos = startPosY - reelIconSizeY - reelIconSpaceY;
		fReelChangeUpPos = (reelIconSizeY + reelIconSpaceY) * (reelYcnt +2 );

		VReel = _VReel;
		iStopKey = new int[reelXcnt];
		iStopKeyCnt = new int[reelXcnt];	
		iLocationCnt = new int[reelXcnt];
		fSpeed = new float[reelXcnt];
		eReelState = new REEL_STATE[reelXcnt];
		reelIcon = new N001ReelIcon[reelXcnt];
		fTimeDelay = new float[reelXcnt];

		// Mixing runs before the icons are built, so the first icons show strip entries 0 and up,
		// which the mixing keeps apart from the wild upgrades.
		ReelRandomMixed ();

		for (int i = 0; i < reelXcnt; i++) {

			GameObject goR = new GameObject (GameManager.instance.GetString("ReelVertical",i.ToString()) );
			goR.transform.SetParent (this.transform);
			goR.transform.localPosition = Vector3.zero;
			goR.transform.localScale = Vector3.one;

			tfReelVertical [i] = goR.transform;

			eReelState [i] = REEL_STATE.RS_NONE;

			iLocationCnt [i] = 0;

			for (int j = 0; j < reelYcnt + 2; j++) {
				GameObject goReelIconTemp = (GameObject)Instantiate (goReelIcon);
				goReelIconTemp.transform.SetParent (goR.transform);
				goReelIconTemp.transform.localScale = Vector3.one;
				vt.x = startPosX + ( i * reelIconSizeX ) + ( i * reelIconSpaceX );
				vt.y = startPosY + ( j * reelIconSizeY ) + ( j * reelIconSpaceY );
				vt.z = 0;
				goReelIconTemp.transform.localPosition = vt;
				// Initial stop keys equal each icon's strip index, and iStopKeyCnt ends just past
				// the last one used.
				goReelIconTemp.GetComponent<N001ReelIcon> ().SetIcon ( VReel [i] [j], iStopKeyCnt [i]);
				iStopKeyCnt [i]++;
				if (iStopKeyCnt [i] >= VReel [i].Length) {
					iStopKeyCnt [i] = 0;
				}
				// Each icon calls AniWinEnd when an animation started with the callback flag
				// stops.
				goReelIconTemp.GetComponent<N001ReelIcon> ().SetInit (AniWinEnd);
			}
		}

		fMaxSpeed = 60f;
		fStartSpeed = 10f;
		fAddSpeed = 3f;
	}

	public void ReelRandomMixed()
	{
		for (int i = 0; i < VReel.Length; i++) {
			for (int j = 0; j < VReel[i].Length; j++) {
				// The first five entries are kept so the opening screen is fixed; only an R_WILDx2
				// in row 2 of reels 0 to 2 becomes R_WILDx3, R_WILDx5 or R_WILDx4.
				if (j < 5) {
					if (VReel [i] [j] == N001.REEL_TYPE.R_WILDx2 && j == 2 && i == 0) {
						VReel [i] [j] = N001.REEL_TYPE.R_WILDx3;
					} else if (VReel [i] [j] == N001.REEL_TYPE.R_WILDx2 && j == 2 && i == 1) {
						VReel [i] [j] = N001.REEL_TYPE.R_WILDx5;
					} else if (VReel [i] [j] == N001.REEL_TYPE.R_WILDx2 && j == 2 && i == 2) {
						VReel [i] [j] = N001.REEL_TYPE.R_WILDx4;
					}
					continue;
				}
				else if(VReel [i] [j] != 0)
				{
					VReel [i] [j] = GetRandomIcon ();
				}
			}
		}
	}

	/// <summary>
	/// Restarts the feed at index childCount-1, makes each child's stop key relative by subtracting
	/// the old target, and refills nonzero strip entries.
	/// </summary>
	public void ReelSpinStart()
	{
		for (int i = 0; i < iStopKeyCnt.Length; i++) {
			fSpeed[i] = fStartSpeed;
			eReelState[i] = REEL_STATE.RS_MOVE;

			iStopKeyCnt[i] = tfReelVertical[i].childCount-1;
		}

		for (int i = 0; i < tfReelVertical.Length; i++) {
			for (int j = 0; j < tfReelVertical[i].childCount; j++) {
				tfReelVertical[i].GetChild(j).GetComponent<N001ReelIcon>().iStopKey -= iStopKey[i];
			}
		}
	

		for (int i = 0; i < VReel.Length; i++) {
			for (int j = 0; j < VReel[i].Length; j++) {
				if(VReel [i] [j] != 0)
				{
					VReel [i] [j] = GetRandomIcon ();
				}
			}
		}
	}

	/// <summary>
	/// Needs SetStopKey first. The offset is 0 when the first server symbol is 0, otherwise 1. The
	/// strip must hold iStopKey plus the server length, or the copy throws.
	/// </summary>
	public void ReelSet(int[][] _CReelServer)
	{
		CReelServer = _CReelServer;
		for (int i = 0; i < iStopKeyCnt.Length; i++) {
			iStopKeyCnt [i] = tfReelVertical [i].childCount - 1;
		}

		for (int i = 0; i < tfReelVertical.Length; i++) {
			for (int j = 0; j < tfReelVertical[i].childCount; j++) {
				tfReelVertical[i].GetChild(j).GetComponent<N001ReelIcon>().iStopKey = 0;
			}
		}

		for (int i = 0; i < VReel.Length; i++) {
			for (int j = 0; j < VReel[i].Length; j++) {
				if(VReel [i] [j] != 0)
				{
					VReel [i] [j] = GetRandomIcon ();
				}
			}
			if (CReelServer [i] [0] == 0) {
				iStopKey[i] = iStopKeyBase [i]+0;
			} else {
				iStopKey[i] = iStopKeyBase [i]+1;
			}
			for (int j = 0; j < CReelServer [i].Length; j++) {
				VReel [i] [iStopKey [i] + j] = CReelServer [i] [j];
			}
		}
	}

	int GetRandomIcon()
	{
		// The int overload excludes the maximum, so this returns 1 to 5.
		return Random.Range (1, 6);

	}
				

	public bool ReelSpinSpeedUp()
	{
		// Only the last reel is checked; once it leaves RS_SPEED_MAX this returns false again.
		if (eReelState [VReel.Length-1] == REEL_STATE.RS_SPEED_MAX) {
			return true;
		}

		return false;
	}

	public void SetStopKey(int[] stopkey)
	{
		iStopKeyBase = stopkey;
	}

	public void SetReelStop(int i)
	{
		eReelState [i] = REEL_STATE.RS_STOP;
	}

	/// <summary>
	/// Snaps child j to slot j and gives child j+1 server symbol j, since child 0 is the spare
	/// bottom slot. Reels already shaking or stopped keep their timers.
	/// </summary>
	public void SetReelStopAll()
	{
		for (int i = 0; i < tfReelVertical.Length; i++) {
			for (int j = 0; j < tfReelVertical[i].childCount; j++) {
				vt = tfReelVertical[i].GetChild(j).localPosition;
				vt.y = startPosY + ( j * reelIconSizeY ) + ( j * reelIconSpaceY );
				tfReelVertical[i].GetChild(j).localPosition = vt;
				if (j < CReelServer [i].Length) {
					tfReelVertical [i].GetChild (j+1).GetComponent<N001ReelIcon> ().SetIcon (CReelServer [i] [j],0);
					tfReelVertical [i].GetChild (j+1).GetComponent<N001ReelIcon> ().SetAni ("R_Idle");
				}
			}
			fSpeed[i] = 0;
			iLocationCnt [i] = 0;
			if (eReelState [i] != REEL_STATE.RS_SHAKE && eReelState [i] != REEL_STATE.RS_NONE) {
				fTimeDelay [i] = 0f;
				eReelState [i] = REEL_STATE.RS_SHAKE;
			}
		}
	}

	public bool isReelStop(int i)
	{
		// True once the 0.8 s shake has finished; isReelStopEx is true only during the shake.
		if (eReelState [i] == REEL_STATE.RS_NONE) {
			return true;
		}

		return false;
	}

	public bool isReelStopEx(int i)
	{
		if (eReelState [i] == REEL_STATE.RS_SHAKE) {
			return true;
		}
		return false;
	}

	public void SetAniWin(int[][] winData)
	{
		iWinData = winData;

		for (int i = 0; i < iWinData.Length; i++) {
			for (int j = 0; j < iWinData [i].Length; j++) {
				if (iWinData [i] [j] == 1) {
					bAniEnd = true;
					// Child (iLocationCnt+1+j) % 5 sits in visible row j; 5 is the child count
					// ReelInit makes for 3 rows. Example: iLocationCnt 3, j 2 gives child 1.
					tfReelVertical [i].GetChild ((iLocationCnt[i]+1 + j) % 5).GetComponent<N001ReelIcon> ().SetAni ("R_Win",true);
				} else {
					tfReelVertical [i].GetChild ((iLocationCnt[i]+1 + j) % 5).GetComponent<N001ReelIcon> ().SetAni ("R_NoWin");
				}
			}
		}
	}

	public void AniWinEnd()
	{
		// The first icon whose win clip ends returns every cell to idle; later callbacks find the
		// flag cleared and do nothing more.
		if (bAniEnd) {
			for (int i = 0; i < iWinData.Length; i++) {
				for (int j = 0; j < iWinData [i].Length; j++) {
					tfReelVertical [i].GetChild ((iLocationCnt[i]+1 + j) %  5).GetComponent<N001ReelIcon> ().SetAni ("R_Idle");
				}
			}
		}

		bAniEnd = false;
	}

	public bool isAniWinEnd()
	{
		// True while win animations started by SetAniWin are still pending.
		return bAniEnd;
	}
}
