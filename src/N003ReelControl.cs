/*
 * Drives a grid of vertical slot reels: ReelInit lays out each column as reelYcnt+2 icon objects,
 * and Update moves every column down by its per-frame speed. Icons that fall below the window are
 * recycled to the top with the next symbol from that column's strip in VReel. A spin runs
 * ReelSpinStart, then SetStopKey and ReelSet to write the result into each strip, then SetReelStop
 * per column or SetReelStopAll. Each column moves through states: accelerate, full speed, find
 * target, land exactly, shake, idle. Win effects find result icons through the iLocationCnt wrap
 * offset.
 */
using UnityEngine;
using System;

public class N003ReelControl : MonoBehaviour
{
	public GameObject goReelIcon;

	private Transform[] tfReelVertical;

	private int[][] VReel;
	/// <summary>
	/// Per column, the strip index of the first result symbol; the icon whose own iStopKey equals
	/// it is the landing target.
	/// </summary>
	private int[] iStopKey;
	private int[] iStopKeyBase;
	private int[] iStopKeyCnt;
	private int[] iLocationCnt;
	private int[] iStopSpinCnt;

	private N003ReelIcon[] reelIcon;

	/// <summary>
	/// Landing y for the target icon; an icon at or below fReelChangeDownPos jumps up by
	/// fReelChangeUpPos, the full column height.
	/// </summary>
	private float fReelStopPos;
	private float fReelChangeDownPos;
	private float fReelChangeUpPos;

	private float[] fTimeDelay;

	private float fStartSpeed;
	private float[] fSpeed;
	private float fAddSpeed;
	private float fMaxSpeed;

	private REEL_STATE[] eReelState;
	
	private string strCurrentAni;
	private int startPosX, startPosY;
	private int reelIconSizeY, reelIconSpaceY;
	private int[][] CReelServer;
	private bool bAniEnd;
	private int[][] iWinData;

	private Vector3 vt = Vector3.zero;

	void Update ()
	{
		// Each column's state is handled first and then the column is moved in the same frame, so
		// a speed set in a case applies at once.
		for (int i = 0; i < iStopKey.Length; i++)
		{
			switch (eReelState[i])
			{
			case REEL_STATE.RS_NONE:
				fSpeed[i] = 0;
				break;
			case REEL_STATE.RS_MOVE:
				fSpeed[i] += fAddSpeed;

				if (fSpeed[i] >= fMaxSpeed)
				{
					fSpeed[i] = fMaxSpeed;
					eReelState[i] = REEL_STATE.RS_SPEED_MAX;
				}

				break;
			case REEL_STATE.RS_SPEED_MAX:
				break;

			case REEL_STATE.RS_STOP:
				// If no child carries the target index yet, the column keeps its speed and the
				// search repeats next frame; when several match, the last one found is used.
				for (int j = 0; j < tfReelVertical[i].childCount; j++)
				{
					if (tfReelVertical[i].GetChild(j).GetComponent<N003ReelIcon>().iStopKey == iStopKey[i])
					{
						reelIcon[i] = tfReelVertical[i].GetChild(j).GetComponent<N003ReelIcon>();
						eReelState[i] = REEL_STATE.RS_STOP1;
					}
				}

				break;

			case REEL_STATE.RS_STOP1:
				
				vt = reelIcon[i].transform.localPosition;
				
				// If this frame's step would reach or pass fReelStopPos, speed is cut to the
				// remaining distance: stop 100, icon at 130, speed 60 gives speed 30, and the icon
				// ends at 100.
				if (fReelStopPos >= vt.y - fSpeed[i])
				{
					fSpeed[i] = vt.y - fReelStopPos;
					fTimeDelay[i] = 0.0f;

					eReelState[i] = REEL_STATE.RS_SHAKE;
				}

				break;

			case REEL_STATE.RS_SHAKE:

				// fTimeDelay is 0 only on the first shake frame, so sounds and the tween start
				// once; zeroing speed ends the landing move.
				if (fTimeDelay[i] == 0.0f)
				{
					fSpeed[i] = 0;
					iTween.ShakePosition(tfReelVertical[i].gameObject, iTween.Hash("y", 0.05f, "time", 0.4f));

					for (int j = 0; j < CReelServer[i].Length; j++)
					{
						switch (CReelServer[i][j])
						{
						case N003.REEL_TYPE.R_JACKPOT:
							SoundManager.Instance.SoundPlaySE("e_symbol_jackpot"); 
							break;
                        case N003.REEL_TYPE.R_WXP:
                            SoundManager.Instance.SoundPlaySE("e_symbol_xp");
                            break;
						}
					}

					SoundManager.Instance.SoundPlaySE("e_reel_stop");
				}
				else if (fTimeDelay[i] >= 0.8f)
				{
					fSpeed[i] = 0;
					eReelState[i] = REEL_STATE.RS_NONE;
				}

				fTimeDelay[i] += Time.deltaTime;				
				break;
			}
			
			UpdateMove(i);
		}
	}

	void UpdateMove(int i)
	{
		for (int j = 0; j < tfReelVertical[i].childCount; j++)
		{
			vt = tfReelVertical[i].GetChild(j).localPosition;
			vt.y -= fSpeed[i];
			
			if (fReelChangeDownPos >= vt.y)
			{			
				// With three rows there are five children; with a step of 110 a wrapping child
				// rises by 550 and lands just above the current top child.
				vt.y += fReelChangeUpPos;
				
				tfReelVertical[i].GetChild(j).GetComponent<N003ReelIcon>().SetIcon(VReel[i][iStopKeyCnt[i]], iStopKeyCnt[i]);
				tfReelVertical[i].GetChild(j).GetComponent<N003ReelIcon>().SetAni("R_Idle");
				
				if (++iStopKeyCnt[i] >= VReel[i].Length)
				{
					iStopKeyCnt[i] = 0;
				}
				
				// iLocationCnt counts wraps modulo the column's icons and is used as a rotation
				// offset when picking child icons for win effects.
				if (++iLocationCnt[i] >= tfReelVertical[i].childCount)
				{
					iLocationCnt[i] = 0;
				}
			}
			
			tfReelVertical[i].GetChild(j).localPosition = vt;

		}
	}

	/// <summary>
	/// Must run before any other call; it allocates the per-column arrays, shuffles the strips, and
	/// fixes the start speed at 10, the per-frame increase at 3 and the maximum at 60.
	/// </summary>
	public void ReelInit(int reelXcnt, int reelYcnt,
	                     int reelIconSizeX,int _reelIconSizeY,int reelIconSpaceX,int _reelIconSpaceY,
	                     int centerPosX,int centerPosY, int[][] _VReel)
	{
		reelIconSizeY = _reelIconSizeY;
		reelIconSpaceY = _reelIconSpaceY;
		//--- Reel Set		
		startPosX = centerPosX;
		// Centers the columns: with 4 columns and step 110 the start is center-165, giving columns
		// at ±55 and ±165; with 5 columns it is center-220.
		if (reelXcnt%2 == 0)
		{
			startPosX -= (reelIconSizeX + reelIconSpaceX)/2;
			startPosX -= (reelXcnt-2)/2 * (reelIconSizeX + reelIconSpaceX);
		}
		else
		{
			startPosX -= (reelXcnt/2) * (reelIconSizeX + reelIconSpaceX);
		}
	
		startPosY = centerPosY;
		// Rows span reelYcnt+2 icons: with 3 rows and step s, the children sit from center-2s to
		// center+2s, and fReelStopPos is center-s.
		if (reelYcnt%2 == 0)
		{
			startPosY -= (reelIconSizeY + reelIconSpaceY)/2;
			startPosY -= (reelYcnt-2+2)/2 * (reelIconSizeY + reelIconSpaceY);
		}
		else
		{
			startPosY -= ((reelYcnt+2)/2) * (reelIconSizeY + reelIconSpaceY);
		}
		
		tfReelVertical = new Transform[reelXcnt];
		
		fReelStopPos = startPosY + reelIconSizeY + reelIconSpaceY;
		fReelChangeDownPos = startPosY - reelIconSizeY - reelIconSpaceY;
		fReelChangeUpPos = (reelIconSizeY + reelIconSpaceY )* (reelYcnt + 2);
		VReel = _VReel;
		
		iStopKey = new int[reelXcnt];
		iStopKeyCnt = new int[reelXcnt];
		iLocationCnt = new int[reelXcnt];
		fSpeed = new float[reelXcnt];
		
		eReelState = new REEL_STATE[reelXcnt];
		reelIcon = new N003ReelIcon[reelXcnt];
		fTimeDelay = new float[reelXcnt];

		ReelRandomMixed();
		

		for (int i = 0; i < reelXcnt; i++)
		{
			GameObject goReelVertical = new GameObject(GameManager.instance.GetString("ReelVertical", i.ToString()));
			goReelVertical.transform.SetParent(this.transform);
			goReelVertical.transform.localPosition = Vector3.zero;
			goReelVertical.transform.localScale = Vector3.one;
			tfReelVertical[i] = goReelVertical.transform;
			
			eReelState[i] = REEL_STATE.RS_NONE;
			iLocationCnt[i] = 0;
	
			for (int j = 0; j < reelYcnt + 2; j++)
			{			
				GameObject goDynObj = (GameObject)Instantiate(goReelIcon);
				
				goDynObj.transform.SetParent(goReelVertical.transform);
				goDynObj.transform.localScale = Vector3.one;
				
				vt.x = (startPosX) + (i*reelIconSizeX) + (i*reelIconSpaceX);
				vt.y = (startPosY) + (j*reelIconSizeY) + (j*reelIconSpaceY);
				vt.z = 0;
				goDynObj.transform.localPosition = vt;
				
				goDynObj.GetComponent<N003ReelIcon>().SetIcon(VReel[i][j], iStopKeyCnt[i]);
				
				if (++iStopKeyCnt[i] >= VReel[i].Length)
				{
					iStopKeyCnt[i] = 0;
				}

				goDynObj.GetComponent<N003ReelIcon>().SetInit(AniWinEnd);
			}
		}

		fMaxSpeed = 60.0f;
		fStartSpeed = 10.0f;
		fAddSpeed = 3.0f;

	}

	/// <summary>
	/// Only nonzero entries from index 5 onward are replaced, so zero entries stay blank.
	/// </summary>
	public void ReelRandomMixed()
	{
		for (int i = 0; i < VReel.Length; i++)
		{
			for (int j = 5; j < VReel[i].Length; j++)
			{
				if (VReel[i][j] != 0)
				{
					VReel[i][j] = GetRandomIcon();
				}
			}
		}
	}

	/// <summary>
	/// Re-randomizes every nonzero strip entry, so it must run before ReelSet, or the written
	/// result would be overwritten.
	/// </summary>
	public void ReelSpinStart()
	{
		for (int i = 0; i < iStopKeyCnt.Length; i++)
		{
			fSpeed[i] = fStartSpeed; //10.0f;
			eReelState[i] = REEL_STATE.RS_MOVE;
			iStopKeyCnt[i] = tfReelVertical[i].childCount-1;
		}
		
		for (int i = 0; i < tfReelVertical.Length; i++)
		{
			for (int j = 0; j < tfReelVertical[i].childCount; j++)
			{
				tfReelVertical[i].GetChild(j).GetComponent<N003ReelIcon>().iStopKey -= iStopKey[i];
			}
		}

		for (int i = 0; i < VReel.Length; i++)
		{
			for (int j = 0; j < VReel[i].Length; j++)
			{
				if (VReel[i][j] != 0)
				{
					VReel[i][j] = GetRandomIcon();
				}
			}
		}
	}

	/// <summary>
	/// Needs SetStopKey first. It clears every icon's stored index, so only icons that wrap in
	/// after this call carry valid strip indices.
	/// </summary>
	public void ReelSet(int[][] _CReelServer)
	{
		CReelServer = _CReelServer;

		for (int i = 0; i < iStopKeyCnt.Length; i++)
		{
			iStopKeyCnt[i] = tfReelVertical[i].childCount-1;
		}
		
		for (int i = 0; i < tfReelVertical.Length; i++)
		{
			for (int j = 0; j < tfReelVertical[i].childCount; j++)
			{
				tfReelVertical[i].GetChild(j).GetComponent<N003ReelIcon>().iStopKey = 0;
			}
		}
		
		for (int i = 0; i < VReel.Length; i++)
		{
			for (int j = 0; j < VReel[i].Length; j++)
			{
				if (VReel[i][j] != 0)
				{
					VReel[i][j] = GetRandomIcon();
				}
			}

			// A leading zero starts the write at the base index, otherwise one past it: base 10
			// with result {3,5,0} writes indices 11 to 13.
			if (CReelServer[i][0] == 0)
			{
				iStopKey[i] = iStopKeyBase[i];
			}
			else
			{
				iStopKey[i] = iStopKeyBase[i] + 1;
			}

			for (int j = 0; j < CReelServer[i].Length; j++)
			{
				VReel[i][iStopKey[i] + j] = CReelServer[i][j];
			}
		}
	}
	
	int GetRandomIcon()
	{
		// The integer Range excludes its upper bound, so symbols run from 1 to 7 and are never 0.
		return UnityEngine.Random.Range(1, 8);
	}
	
	public bool ReelSpinSpeedUp()
	{
		if (eReelState[VReel.Length-1] == REEL_STATE.RS_SPEED_MAX)
		{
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
		eReelState[i] = REEL_STATE.RS_STOP;
	}

	/// <summary>
	/// Snaps children to their layout rows, which puts child 1 at fReelStopPos, so result symbols
	/// go on child 1 onward; moving columns go straight to shaking.
	/// </summary>
	public void SetReelStopAll()
	{
		for (int i = 0; i < tfReelVertical.Length; i++)
		{
			for (int j = 0; j < tfReelVertical[i].childCount; j++)
			{
				vt = tfReelVertical[i].GetChild(j).localPosition;
				vt.y = (startPosY) + j*reelIconSizeY + j*reelIconSpaceY;
				tfReelVertical[i].GetChild(j).localPosition = vt;

				if (j < CReelServer[i].Length)
				{
					tfReelVertical[i].GetChild(j+1).GetComponent<N003ReelIcon>().SetIcon(CReelServer[i][j], 0);
					tfReelVertical[i].GetChild(j+1).GetComponent<N003ReelIcon>().SetAni("R_Idle");
				}
			}

			fSpeed[i] = 0.0f;
			iLocationCnt[i] = 0;

			if (eReelState[i] != REEL_STATE.RS_SHAKE && eReelState[i] != REEL_STATE.RS_NONE)
			{
				fTimeDelay[i] = 0.0f;
				eReelState[i] = REEL_STATE.RS_SHAKE;
			}
		}
	}

	public bool isReelStop(int i)
	{
		if (eReelState[i] == REEL_STATE.RS_NONE)
		{
			return true;
		}
		
		return false;
	}

	public bool isReelStopEx(int i)
	{
		if (eReelState[i] == REEL_STATE.RS_SHAKE)
		{
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// Column i, row j maps to child (iLocationCnt[i]+1+j)%5, because each wrap moves the lowest
	/// child to the top: offset 0 gives child 1 for row 0, and offset 2 gives child 3.
	/// </summary>
	public void SetAniWin(int[][] winData)
	{
		iWinData = winData;

		for (int i = 0; i < iWinData.Length; i++)
		{
			for (int j = 0; j < iWinData[i].Length; j++)
			{
				if (iWinData[i][j] == 1)
				{
					bAniEnd = true;
					tfReelVertical[i].GetChild((iLocationCnt[i] + 1 + j)%5).GetComponent<N003ReelIcon>().SetAni("R_Win", true);
				}
				else
				{			
					tfReelVertical[i].GetChild((iLocationCnt[i] + 1 + j)%5).GetComponent<N003ReelIcon>().SetAni("R_NoWin");
				}
			}
		}
	}

	/// <summary>
	/// Registered on every icon, so the first win animation to finish resets all win cells to idle;
	/// clearing bAniEnd keeps it to once per SetAniWin.
	/// </summary>
	public void AniWinEnd()
	{
		if (bAniEnd)
		{
			for (int i = 0; i < iWinData.Length; i++)
			{
				for (int j = 0; j < iWinData[i].Length; j++)
				{
					tfReelVertical[i].GetChild((iLocationCnt[i] + 1 + j)%5).GetComponent<N003ReelIcon>().SetAni("R_Idle");
				}
			}
		}

		bAniEnd = false;
	}

	public bool isAniWinEnd()
	{
		return bAniEnd;
	}

	/// <summary>
	/// y selects the column and x the row.
	/// </summary>
	public Vector3 GetPosition(int y, int x)
	{
		return tfReelVertical[y].GetChild((iLocationCnt[y] + 1 + x)%5).localPosition;
	}
}
