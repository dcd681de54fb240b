/*
 * Shows one reel cell by activating one child Animation chosen by symbol id, and calls a callback
 * when an animation played with the callback flag finishes. N002ReelControl sets symbol and stop
 * key through SetIcon as icons recycle.
 */
using UnityEngine;
using UnityEngine.UI;

public class N002ReelIcon : MonoBehaviour {
	public Animation[] aniIcon;
	private int iCurrentID;                         
	[HideInInspector] public int iStopKey;

	private bool bAniAction = false;
	private event System.Action resAniEnd;

	void Awake(){
		for (int i = 0; i < aniIcon.Length; i++) {
			aniIcon [i].gameObject.SetActive (false);
		}
	}

	/// <summary>
	/// Polls each frame, so the callback fires once, on the first frame after the flagged animation
	/// stops.
	/// </summary>
	void Update () {
		if (bAniAction && !aniIcon [iCurrentID].isPlaying) {
			bAniAction = false;
			resAniEnd ();
		}
	}

	public void SetInit(System.Action callback){
		resAniEnd = callback;
	}

	/// <summary>
	/// Blank leaves all animations hidden. Ids 7 and up share slot 7 and print id minus 5 as a
	/// multiplier: 7 shows 2X, 8 shows 3X.
	/// </summary>
	public void SetIcon(int index, int stopkey, bool isUpdate = false){
		iStopKey = stopkey;
		aniIcon [iCurrentID].gameObject.SetActive (false);
		iCurrentID = index;
		if (index != (int)REEL_ICON_ID.I_WHITE) {
			if (index >= (int)REEL_ICON_ID.I_WILD_RESPIN) {
				iCurrentID = (int)REEL_ICON_ID.I_WILD_RESPIN;
				aniIcon [(int)REEL_ICON_ID.I_WILD_RESPIN].gameObject.SetActive (true);
				_wildX = index - (int)REEL_ICON_ID.I_WILD_RESPIN + 2;
				aniIcon [(int)REEL_ICON_ID.I_WILD_RESPIN].gameObject.transform.FindChild ("txt").gameObject.GetComponent<Text>().text = _wildX.ToString ()+"X";
			} else if (index >= (int)REEL_ICON_ID.I_WILD_RESPIN - 1) {
				aniIcon [iCurrentID].gameObject.SetActive (true);
			} else {
				aniIcon [iCurrentID].gameObject.SetActive (true);
			}
		}
	}

	/// <summary>
	/// Hidden cells, such as blanks, ignore animation requests.
	/// </summary>
	public void SetAni(string ani){
		if (!aniIcon [iCurrentID].gameObject.activeInHierarchy) {
			return;
		}
		aniIcon [iCurrentID].transform.localScale = Vector3.one;
		aniIcon [iCurrentID].Play (ani);
	}

	public void SetAni(string ani, bool callback){
		if (!aniIcon [iCurrentID].gameObject.activeInHierarchy) {
			return;
		}
		bAniAction = callback;
		aniIcon [iCurrentID].Play (ani);
	}

	public bool isReSpin(){
		if (!aniIcon [iCurrentID].gameObject.activeInHierarchy) {
			return false;
		}
		return aniIcon [iCurrentID].name.Equals ("WildRespin5");
	}

	public SpriteRenderer[] sprRealNum;
	public SpriteRenderer[] sprNum;
	private int _wildX = 0;
	private int _num10 = 0;
	private int _num1 = 0;

}
