/*
 * Covers the screen area outside the fixedWidth by fixedHeight design area with two blind
 * rectangles, once at Start. The design size is reduced to its aspect ratio and compared with the
 * screen, and the blinds go top and bottom or left and right; when the ratios are equal nothing
 * changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISizeManager : MonoBehaviour {
	public RectTransform[] Blind;
	public float fixedWidth;
	public float fixedHeight;
	
	void Start ()
	{
		ScreenReSize ();
	}
	
	void ScreenReSize()
	{
		float screenRatioByWidth = fixedWidth / Screen.width;
		float screenRatioByHeight = fixedHeight / Screen.height;
		
		int Max;
		int Min;
		
		if (fixedWidth < fixedHeight) {
			Max = (int)fixedWidth;
			Min = (int)fixedHeight;
		} else {
			Max = (int)fixedHeight;
			Min = (int)fixedWidth;
		}
		
		int mod;
		
		// Euclid's algorithm: Min ends as the greatest common divisor, e.g. 1280x720 gives 80, so
		// w:h is 16:9.
		while ((Max % Min) != 0) {
			mod = Max % Min;
			Max = Min;
			Min = mod;
		}
		
		int w = (int)fixedWidth / Min;
		int h = (int)fixedHeight / Min;
		
		// A larger width ratio means the screen is relatively taller than the design, so the
		// blinds go above and below.
		if (screenRatioByWidth > screenRatioByHeight) {
			// Example: design 1280x720 on a 1440x1080 screen gives (17280-12960)/16 = 270, times
			// 0.889 then / 2 = 120, plus 1 = 121 design units each; the +1 covers truncation.
			int blindSize = (int)(((Screen.height * w) - (Screen.width * h)) / w * screenRatioByWidth / 2f) + 1;
			// Pivot on its top edge at the bottom of the design area, so it extends outward below;
			// Blind[1] mirrors it above.
			Blind [0].pivot = new Vector2 (0.5f, 1);
			Blind [0].sizeDelta = new Vector2 (fixedWidth, blindSize);
			Blind [0].transform.localPosition = new Vector3 (0, -fixedHeight / 2, Blind [0].transform.localPosition.z);
			
			Blind [1].pivot = new Vector2 (0.5f, 0);
			Blind [1].sizeDelta = new Vector2 (fixedWidth, blindSize);
			Blind [1].transform.localPosition = new Vector3 (0, fixedHeight / 2, Blind [1].transform.localPosition.z);
		} else if (screenRatioByWidth < screenRatioByHeight) {
			// Same steps with width and height swapped, for a relatively wider screen.
			int blindSize = (int)(((Screen.width * h) - (Screen.height * w)) / h * screenRatioByHeight / 2f) + 1;
			Blind [0].pivot = new Vector2 (1, 0.5f);
			Blind [0].sizeDelta = new Vector2 (blindSize, fixedHeight);
			Blind [0].transform.localPosition = new Vector3 (-fixedWidth / 2, 0, Blind [0].transform.localPosition.z);
			
			Blind [1].pivot = new Vector2 (0, 0.5f);
			Blind [1].sizeDelta = new Vector2 (blindSize, fixedHeight);
			Blind [1].transform.localPosition = new Vector3 (fixedWidth / 2, 0, Blind [1].transform.localPosition.z);
		}
	}
}
