/*
 * Turns a downward drag on the spin lever into a spin by shrinking the lever's height. Releasing
 * the pointer, or pulling far enough, plays the pull animation and starts the spin. OnDrag only
 * sets a flag and Update acts on it, and that start flag stops OnPointerUp from spinning a second
 * time.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DragEventTrigger : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
{

	bool bDragAutoSpin;
	bool bDragAutoSpinStart;
	float fBeforePosY;
	Vector2 vInitSize;

	void Start()
	{
		bDragAutoSpin = false;
		bDragAutoSpinStart = false;

		fBeforePosY = 0;
		// The lever's starting size; every later threshold is measured from it.
		vInitSize = GameManager.instance.goSpinLever.GetComponent<RectTransform>().sizeDelta;
	}

	void Update()
	{

		if (bDragAutoSpin == true && bDragAutoSpinStart == false)
		{
			bDragAutoSpinStart = true;
			StartSpin();
		}
	}
	public void OnPointerDown(PointerEventData eventData)
	{
		bDragAutoSpin = false;
		bDragAutoSpinStart = false;
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		if (bDragAutoSpinStart == true) return;

		StartSpin();
	}

	public void OnBeginDrag(PointerEventData eventData)
	{
		fBeforePosY = Input.mousePosition.y;
		
	}
	
	public void OnDrag(PointerEventData eventData)
	{
		if ( bDragAutoSpin == true || bDragAutoSpinStart == true) return;

		Vector2 vLeverSize = GameManager.instance.goSpinLever.GetComponent<RectTransform>().sizeDelta;
		// Auto start happens once the lever has lost 1/1.8 of its start height and the pointer is
		// still moving down; with a start height of 180, that is a loss of 100.
		if ((vInitSize.y - vLeverSize.y) >= vInitSize.y / 1.8f )
		{
			if ((fBeforePosY - Input.mousePosition.y) > 0)
			{
				bDragAutoSpin = true;
				return;
			}
		}

		if (vLeverSize.y > vInitSize.y) 
		{
			if ((fBeforePosY - Input.mousePosition.y) < 0)
			{
				return;
			}
		}

		Vector2 Size = GameManager.instance.goSpinLever.GetComponent<RectTransform>().sizeDelta;
		GameManager.instance.goSpinLever.GetComponent<RectTransform>().sizeDelta =
			new Vector2(Size.x, Size.y - (fBeforePosY-Input.mousePosition.y) * 2);
		fBeforePosY = Input.mousePosition.y;
		
	}
	
	public void OnEndDrag(PointerEventData eventData)
	{
		
	}

	void StartSpin()
	{
		//*******레버가 작업표시줄을 아래로 내려가는 버그있어서 리셋해준다. ******
		Vector2 vLeverSize = GameManager.instance.goSpinLever.GetComponent<RectTransform>().sizeDelta;
		float fPullLength = GameManager.instance.goSpinLever.GetComponent<Animation>()["Lever_ Pull"].length;
		// The animation starts part-way, in proportion to how far the lever is already shortened:
		// a shrink of 1000 starts it at a fifth of the clip.
		GameManager.instance.goSpinLever.GetComponent<Animation>()["Lever_ Pull"].time = fPullLength*((vInitSize.y - vLeverSize.y)/5000f);
		GameManager.instance.goSpinLever.GetComponent<Animation>().Play("Lever_ Pull");
		SoundManager.Instance.SoundPlaySE("e_reel_lever");
		GameManager.instance.cbButtonSpin();
	}

}
