/*
 * Keeps one shared EffectManager and spawns short-lived "+score" popups as its children. On first
 * use it searches the scene for an existing instance and, if none is found, creates a new
 * GameObject to hold one.
 */
using UnityEngine;
using UnityEngine.UI;

public class EffectManager : MonoBehaviour {

	private static EffectManager _instance;
	public static EffectManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType(typeof (EffectManager)) as EffectManager;
				if (_instance == null) {
					_instance = new GameObject ("EffectManager").AddComponent<EffectManager>();
				}
			}
			return _instance;
		}
	}

	// pos is a reel cell position (reelControl.GetPosition), so this object sits over the reels.
	public void ShowScoreEff(Vector3 pos, int score)
	{
		GameObject go = Instantiate(Resources.Load("Prefab/Effect_Score")) as GameObject;
		go.transform.SetParent(transform);
		go.transform.localPosition = pos;
		go.transform.localScale = Vector3.one;

		go.transform.FindChild("Text").GetComponent<Text>().text = "+" + score;

		Animation ani = go.GetComponent<Animation>();
		ani.Play("Effect_Score");
		// The popup removes itself once its clip's length has passed, so no caller has to keep a
		// reference to it.
		Destroy(go, ani["Effect_Score"].length);
	}
}
