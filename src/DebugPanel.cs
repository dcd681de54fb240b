/*
 * Static spin, bet, win, credit and fRTP counters shared by all code, plus assignable Text slots.
 */
using UnityEngine;
using UnityEngine.UI;


public class DebugPanel : MonoBehaviour {
	public static bool bRTPUpdate = true;
	public static int iSpin;
	public static int iBet;
	public static int iWin;
	public static float fRTP;

	public static int iCreditOld;
	public static int iCreditNew;
	public static float fRTP2;
	public static int iFreeSpin;

	public Text[] text;


}
