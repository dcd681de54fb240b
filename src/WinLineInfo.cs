/*
 * Per-line win state with a fixed-size position array; Init sets positions and aninum to -1.
 */
using UnityEngine;

public class WinLineInfo
{
	public bool bWin;
	public int[] winPos;
	public int score;
	public int aninum;
	
	int i;
	
	public WinLineInfo(int n)
	{
		winPos = new int[n];
	}
	
	public void Init()
	{
		bWin = false;
		for (i=0;i<winPos.Length;i++)
		{
			winPos[i] = -1;
		}

		score = 0;
		aninum = -1;
	}
	
	
}
