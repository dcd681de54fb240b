/*
 * Displays one reel cell by keeping at most one child Animation active, chosen by symbol id. The
 * reel controller registers a callback with SetInit, sets the symbol with SetIcon, and plays clips
 * with SetAni; Update fires the callback once a clip started with the flag stops.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class N001ReelIcon : MonoBehaviour {
	public Animation[] aniIcon;

	int iCurrentID = 0;

	[HideInInspector]
	public int iStopKey = 0;

	event Action resAniEnd;
	bool bAniAction = false;

	public SpriteRenderer[] sprRealNum;
	public SpriteRenderer[] sprNum;

	void Awake()
	{
		for (int i = 0; i < aniIcon.Length; i++) {
			aniIcon [i].gameObject.SetActive (false);
		}
	}

	void Update () {
		if (bAniAction) {
			// SetInit must have registered a callback before a flagged clip ends.
			if (!aniIcon [iCurrentID].isPlaying) {
				bAniAction = false;
				resAniEnd ();
			}
		}
	}

	public void SetInit(Action callback)
	{
		resAniEnd = callback;
	}

	public void SetIcon (int index,int stopkey) {

		this.iStopKey = stopkey;
		aniIcon[iCurrentID].gameObject.SetActive( false );
		iCurrentID = index;
		// Symbol 0 leaves every animation hidden, so SetAni then returns without playing.
		if (index != 0) {
			if (index >= N001.REEL_TYPE.R_WILDx2) {
				iCurrentID = N001.REEL_TYPE.R_WILDx2;
				aniIcon [N001.REEL_TYPE.R_WILDx2].gameObject.SetActive (true);
				// Every wild shares the R_WILDx2 icon, which shows the multiplier. Example:
				// R_WILDx4 shows "4X".
				_wildX = index - N001.REEL_TYPE.R_WILDx2 + 2;
				aniIcon[N001.REEL_TYPE.R_WILDx2].gameObject.transform.FindChild("txt").gameObject.GetComponent<Text>().text = _wildX.ToString() + "X";
			} else {
				aniIcon [iCurrentID].gameObject.SetActive (true);
			}
		} 
	}

	private int _wildX = 0;
	
	public void SetAni(string ani)
	{
		if (aniIcon [iCurrentID].gameObject.activeInHierarchy == false) {
			return;
		}

		// Only this overload restores scale one before playing.
		aniIcon [iCurrentID].transform.localScale = Vector3.one;
		aniIcon [iCurrentID].Play (ani);
	}

	public void SetAni(string ani,bool callback)
	{
		if (aniIcon [iCurrentID].gameObject.activeInHierarchy == false) {
			return;
		}

		bAniAction = callback;
		aniIcon [iCurrentID].Play (ani);
	}

	int _num10 = 0;
	int _num1 = 0;
}
