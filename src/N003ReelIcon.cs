/*
 * Shows one reel symbol by activating a single aniIcon child chosen by index; index 0 leaves all
 * of them hidden. It keeps the strip index the reel control searches for, and when an animation
 * started with the callback flag stops playing, Update calls the Action given to SetInit once.
 */
using UnityEngine;
using System;

public class N003ReelIcon : MonoBehaviour 
{
	public Animation [] aniIcon;
	
	private int iCurrentID;
	
	#region iStopKey
	[HideInInspector]
	public int iStopKey;
	#endregion
	
	#region AniEnd
	private bool bAniAction;
	
	private event Action resAniEnd;
	#endregion

	void Awake()
	{
		for (int i = 0; i < aniIcon.Length; i++)
		{
			aniIcon[i].gameObject.SetActive(false);
		}
	}

	void Update () 
	{
		if (bAniAction && !aniIcon[iCurrentID].isPlaying)
		{
			bAniAction = false;
			resAniEnd();
		}
	}

	public void SetInit(Action callback)
	{
		resAniEnd = callback;

	}

	public void SetIcon(int index, int stopkey)
	{
		iStopKey = stopkey;
		// The previous symbol is hidden first, so at most one child is active.
		aniIcon[iCurrentID].gameObject.SetActive(false);
		iCurrentID = index;
		if (index != 0)
		{
			aniIcon[iCurrentID].gameObject.SetActive(true);
		}
	}
	
	public void SetAni(string ani)
	{
		if (!aniIcon[iCurrentID].gameObject.activeInHierarchy)
		{
			return;
		}

		aniIcon[iCurrentID].transform.localScale = Vector3.one;
		aniIcon[iCurrentID].Play(ani);
	}
	
	public void SetAni(string ani, bool callback)
	{
		if (!aniIcon[iCurrentID].gameObject.activeInHierarchy)
		{
			return;
		}

		bAniAction = callback;
		aniIcon[iCurrentID].Play(ani);
	}
}
