/*
 * Builds a bet-selection popup with one button per bet entry from the network's bet response and
 * applies the chosen bet. OpenBetPopup destroys any old buttons, instantiates new ones under the
 * "OffSet" child, styles each by its rating and disables the one matching the current bet.
 * Pressing a button calls CloseBetPopup with that bet, which passes it to GameManager, destroys
 * the buttons and hides the popup. Both methods do nothing further while clientConfig is null.
 */
using UnityEngine;
using UnityEngine.UI;

public class Popup_Bet : MonoBehaviour
{
	public static Popup_Bet   Instance;
	public GameObject[]       goBtn_Bet;
	public bool               isPopup;
	int 					  iBtnCnt;
	GameObject goOffset;
			
	void Start ()
	{
		Instance  = this;
		iBtnCnt   = 0;
		isPopup   = false;
	}

	void OnDestroy ()
	{
		// Only the first iBtnCnt slots are visited, which is the count the last OpenBetPopup
		// built.
		for( int i = 0 ; i < iBtnCnt ; i++ )
		{
			if( goBtn_Bet[i] != null )
				Destroy( goBtn_Bet[i] );
		}
		iBtnCnt = 0;
				
		Instance = null;
	}
	
	public void OpenBetPopup ()
	{
		isPopup = true;
		if( NetworkManager.instance.clientConfig == null )
			return;
		
		for( int i = 0 ; i < goBtn_Bet.Length ; i++ )
		{
			if( goBtn_Bet[i] != null )
				Destroy( goBtn_Bet[i] );
		}
				
		iBtnCnt = NetworkManager.instance.gameBetRES.betInfo.Length;
		System.Array.Clear( goBtn_Bet , 0 , goBtn_Bet.Length );
		// Clearing before resizing keeps destroyed references out of the slots that Resize carries
		// over.
		System.Array.Resize( ref goBtn_Bet , iBtnCnt );
		
		GameObject goOffSet = gameObject.transform.FindChild("OffSet").gameObject;
		
		for( int i = 0 ; i < iBtnCnt ; i++ )
		{
			goBtn_Bet[i] = Instantiate(Resources.Load("Prefab/Button_Bet")) as GameObject;
			goBtn_Bet[i].transform.SetParent( goOffSet.transform );
			// Buttons stack 77 units apart from y = 117; e.g. the third button (i = 2) sits at y =
			// 271.
			goBtn_Bet[i].GetComponent<RectTransform>().localPosition = new Vector3( 4 , 117 + 77 * i , 0 );
				
			goBtn_Bet[i].gameObject.transform.FindChild("Text").gameObject.GetComponent<Text>().text = GameManager.instance.SetComma( NetworkManager.instance.gameBetRES.betInfo[i].bet.ToString() );
			// A fresh local per iteration gives each listener its own bet, not the loop's shared
			// counter.
			int _bet = NetworkManager.instance.gameBetRES.betInfo[i].bet;
			goBtn_Bet[i].GetComponent<Button>().onClick.AddListener (() => {CloseBetPopup( _bet );} );

			string _rating = NetworkManager.instance.gameBetRES.betInfo[i].rating;
			GameObject _goText = goBtn_Bet[i].transform.FindChild("Text").gameObject;
			int _gradient = 1;

			#region Set Color
			// "Low" picks Gradient_3, "Mid" Gradient_2, and any other rating Gradient_1.
			if(_rating.Equals("Low")) 
			{
				_gradient = 3;
			}
			else if(_rating.Equals("Mid")) 
			{
				_gradient = 2;
			}
			else 
			{
				_gradient = 1;
			}
			
			Color32 _top = _goText.transform.FindChild("Gradient_" + _gradient.ToString()).gameObject.GetComponent<Gradient>().GetTopColor();
			Color32 _bottom = _goText.transform.FindChild("Gradient_" + _gradient.ToString()).gameObject.GetComponent<Gradient>().GetBtmColor();
			
			_goText.GetComponent<Gradient>().SetColor( _top , _bottom );
			#endregion 
		
			// The button for the bet already in use cannot be pressed and loses its gradient.
			if(GameManager.instance.iCurBetMoeny == NetworkManager.instance.gameBetRES.betInfo[i].bet)
			{
				goBtn_Bet[i].GetComponent<Button>().interactable = false;
				goBtn_Bet[i].gameObject.transform.FindChild("Text").gameObject.GetComponent<Gradient>().enabled = false;
			}
			else
			{
				goBtn_Bet[i].GetComponent<Button>().interactable = true;
				goBtn_Bet[i].gameObject.transform.FindChild("Text").gameObject.GetComponent<Gradient>().enabled = true;
			}
		}	
		
		// Frame height grows with the button count; e.g. 3 bets give 340 by 314.
		goOffSet.transform.FindChild("Frame").gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(340,83 + iBtnCnt * 77);
	}
	
	public void CloseBetPopup ( int _betMoney )
	{
		Debug.Log( "Change Bet Money ::::::::::::::::::::: " + _betMoney );
		if( NetworkManager.instance.clientConfig == null )
			return;
		
		// A bet of 0 re-applies the current bet.
		if (_betMoney == 0) 
		{
			_betMoney = GameManager.instance.iCurBetMoeny;
		}
		GameManager.instance.ChangeBetMoney(_betMoney);
		
		isPopup = false;
		for( int i = 0 ; i < goBtn_Bet.Length ; i++ )
		{
			if( goBtn_Bet[i] != null )
				Destroy( goBtn_Bet[i] );
		}
		
		gameObject.SetActive( false );
	}
}
