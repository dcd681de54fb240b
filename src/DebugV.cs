/*
 * Shows log lines in an on-screen list that reuses a fixed set of Text rows. Start must run before
 * Log, because Log writes into the rows Start collects, and the first Log call reveals the hidden
 * list.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugV : MonoBehaviour {
	public static Transform tf;

public static Transform tf2=null;
public static Text[] textDebug;
	static int iCurrentTextIndex;
	static bool bDebugPanelShow;

	void Start()
	{
		tf = this.gameObject.transform.FindChild("ScrollList");
		tf.gameObject.SetActive(true);
		tf2 = tf.FindChild("Grid Layout Group");

		textDebug = new Text[tf2.childCount];
		for (int i=0;i<tf2.childCount;i++)
		{
			textDebug[i] = tf2.GetChild(i).GetComponent<Text>();
		}
	
		
		tf.gameObject.SetActive(false);
	}

	public static void Log(string text)
	{
		if (bDebugPanelShow == false) {
			tf.gameObject.SetActive(true);
			bDebugPanelShow = true;
		}
		textDebug[iCurrentTextIndex].text = text;
		// The newest line moves to the top, and after the last row the index wraps, so with 5 rows
		// the sixth message overwrites the first.
		textDebug[iCurrentTextIndex].transform.SetAsFirstSibling();

		iCurrentTextIndex++;
		if (iCurrentTextIndex >= textDebug.Length)
		{
			iCurrentTextIndex = 0; 
		}
	}
}
