/*
 * Drives a tournament panel: a four-digit MM:SS countdown played through digit animations, prize
 * money for ranks 1 to 3, the top three rankers with their photos, and the player's waiting rank
 * while no round runs. Outside code passes responses to TournamentInfoRenew, and the view is drawn
 * from the previous response while the newest one is held for the waiting rank and the record.
 * Update then counts down from a stopwatch and starts one photo-download coroutine at a time.
 * Start must run first, because it finds the timetable object and sizes the digit arrays that the
 * other methods use.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using System.Diagnostics;

public class TournamentScript : MonoBehaviour {
	/// <summary>
	/// Set in Start and cleared in OnDestroy, so it is null before the first Start and after
	/// destruction.
	/// </summary>
	public static TournamentScript instance;

	private bool	TourStarted;
	/// <summary>
	/// TourRes is the response the panel draws, which is the one received before the newest;
	/// TourResOld holds the newest, used for the waiting rank and the record.
	/// </summary>
	private TournamentRES	TourRes;
	private TournamentRES	TourResOld;
	/// <summary>
	/// Index into TourRes.list of the first entry whose bet_limit covers the current bet; it stays
	/// at its old value if no entry does.
	/// </summary>
	private int				iTourListIdx;
	/// <summary>
	/// Seconds left at the moment the stopwatch was last restarted; Update subtracts the elapsed
	/// stopwatch seconds from it.
	/// </summary>
	private int				iTourRemainTime;

	private GameObject goTimeTable;
	private Stopwatch LocalStopwatch { get; set; }

	/// <summary>
	/// Last digit shown on each of the four timer slots; 10 marks a bar, so any real digit 0-9
	/// differs from it and replays.
	/// </summary>
	private int[] iBeforeTime;
	private bool[] isAniStarted;
	
	public Text txtTourna1Money;
	public Text txtTourna2Money;
	public Text txtTourna3Money;
	
	private bool	bAllImgDowned;
	public Image[] imgPhoto;
	public Dictionary<string, Sprite> dicPicture = new Dictionary<string, Sprite>();
	/// <summary>
	/// iImgDownCnt counts running download coroutines and is capped by iImgDownMaxCnt (1), so
	/// photos load one at a time; iImgDownCompleteCnt is the photo slot filled next.
	/// </summary>
	private int		iImgDownCnt;
	private int		iImgDownMaxCnt;
	private int		iImgDownCompleteCnt;
	
	private DateTime	dtEndTime;
	/// <summary>
	/// Last remaining-seconds value drawn, so Update redraws only when the whole second changes.
	/// </summary>
	private int			iBeforeStopWatchTime;

	public Text[] txtRanking;
	public Text[] txtRankingScore;

	public Sprite[] sprSamplePhoto;
	
	private Color cNormalText = new Color(178.0f/255.0f, 178.0f/255.0f, 178.0f/255.0f);
	private Color cSelText	= new Color(253.0f/255.0f, 173.0f/255.0f, 112.0f/255.0f);

	/// <summary>
	/// 0 idle, 1 start effect played, 2 end effect played; this keeps the end effect from
	/// restarting every frame.
	/// </summary>
	private int	iTourEffState;
	/// <summary>
	/// True while the texts are already blank, so AllTextClear does its work once until new data
	/// arrives.
	/// </summary>
	private bool	bTextClear;

	public GameObject goWaitTour;
	public Text		txtWaitMyRank;
	public Image	imgWaitPhoto;

	/// <summary>
	/// The player's own photo once downloaded; the wait area shows it instead of the sample
	/// picture.
	/// </summary>
	private Sprite	sprDownMyPhoto;

	public GameObject[]	goMeBox;

	
	// Use this for initialization
	void Start () {
		instance = this;
		TourRes = null;
		TourResOld = null;
		TourStarted = false;
		iTourListIdx = 0;
		bAllImgDowned = true;
		iImgDownCompleteCnt = 0;
		iImgDownCnt = 0;
		iImgDownMaxCnt = 1;
		bTextClear = true;

		// Must run before SetNumberBar, which looks up the digit children under this object.
		goTimeTable = this.gameObject.transform.FindChild("Timetable").gameObject;
		
		// Four slots for the MM:SS digits, sized before SetNumberBar writes into them.
		Array.Resize<int>(ref iBeforeTime, 4);
		Array.Resize<bool>(ref isAniStarted, 4);
		SetNumberBar();
		iTourRemainTime = 0;
		iTourEffState = 0;
		
		SetLocalTime();

		ShowWaitArea(true);
	}

	void OnDestroy() {
		instance = null;
		TourRes = null;
		TourResOld = null;
	}

	// Update is called once per frame
	private int _stopWatchTime;
	void Update () {
		if(TourStarted == true) {
			// The countdown keeps running while the round is online. It also keeps running when
			// under 10 seconds remain, so the last seconds finish even after the server marks the
			// round offline; once it has passed zero an offline round ends.
			if(TourRes.time.is_online == true || (iTourRemainTime > 0 && iTourRemainTime < 10)) {
				// Whole seconds since SetRemainingTournaTime last restarted the stopwatch.
				_stopWatchTime = (int)(GetStopWatchTime() / 1000);
				
				// Example: iTourRemainTime 390 with 5 s elapsed gives 385, which is drawn once;
				// later frames skip until the value becomes 384.
				if(iTourRemainTime - _stopWatchTime != iBeforeStopWatchTime) {
					iBeforeStopWatchTime = iTourRemainTime - _stopWatchTime;

					// Past zero the base is set to 0, so the display holds 00:00; if the round is
					// offline, the outer check fails on a later frame and the round ends.
					if(iTourRemainTime - _stopWatchTime < 0) {
						iTourRemainTime = 0;
						SetTime(iTourRemainTime);
					} else {
						SetTime(iTourRemainTime - _stopWatchTime);
						if(iTourRemainTime - _stopWatchTime < 20)
						{
							if(iTourEffState != 2)
							{
								iTourEffState = 2;
								GameManager.instance.aniEffectRight_Tournament.Play("Effect_LED_Tournament_End");
							}
						}
					}
				}
			} else {
				// Round over: restore the bars, stop and hide the effect, hand TourResOld to the
				// record and show the waiting rank.
				iTourRemainTime = 0;
				TourStarted = false;
				SetNumberBar();

				iTourEffState = 0;
				GameManager.instance.aniEffectRight_Tournament.Stop();
				if(GameManager.instance.aniEffectRight_Tournament.gameObject.activeInHierarchy == true)
				{
					GameManager.instance.aniEffectRight_Tournament.gameObject.SetActive(false);
				}

				GameManager.instance.SetTourRecord(TourResOld);
				ShowWaitArea(true);
			}
		}

		// The count rises here and falls inside WWWImageDownload when a slot is handled, so at
		// most one coroutine runs.
		if(bAllImgDowned == false && iImgDownCnt < iImgDownMaxCnt)
		{
			iImgDownCnt++;
			StartCoroutine("WWWImageDownload");
		}
	}

	// 토너먼트 대기순위
	int CheckWaitRank()
	{
		// 0 means not ranked and is shown as the placeholder text.
		int	iMyRank = 0;
		if(TourResOld == null || TourResOld.list == null)
		{
			return iMyRank;
		}

		int iTourIdx = 0;
		// Picks the first entry whose bet_limit reaches the current bet, as SetRemainingTournaTime
		// does, but reads TourResOld and falls back to entry 0.
		for(int i = 0; i < TourResOld.list.Length; i++)
		{
			if(TourResOld.list[i].bet_limit >= GameManager.instance.iCurBetMoeny)
			{
				iTourIdx = i;
				break;
			}
		}

		// If the player appears more than once, the last match wins.
		for(int i = 0; i < TourResOld.list[iTourIdx].user_score.Length; i++)
		{
			if(TourResOld.list[iTourIdx].user_score[i].at_uid.Equals(NetworkManager.instance.loginRES.tbl_user.at_uid) == true)
			{
				iMyRank = TourResOld.list[iTourIdx].user_score[i].rank;
			}
		}
		
		return iMyRank;
	}
	
	// 대기순위 보여주기
	void ShowWaitArea(bool _isShow)
	{
		goWaitTour.SetActive(_isShow);
		if(_isShow == true)		// 랭킹정보 출력
		{
			int	iMyRank = CheckWaitRank();
			// Ordinal suffix: 1st, 2nd, 3rd, and "th" for every other number, e.g. 12 gives
			// "12th".
			if(iMyRank == 0)
			{
				txtWaitMyRank.text = "###th";
			}
			else if(iMyRank == 1)
			{
				txtWaitMyRank.text = "1st";
			}
			else if(iMyRank == 2)
			{
				txtWaitMyRank.text = "2nd";
			}
			else if(iMyRank == 3)
			{
				txtWaitMyRank.text = "3rd";
			}
			else
			{
				txtWaitMyRank.text = iMyRank.ToString() + "th";
			}
			
			if(sprDownMyPhoto != null)
			{
				imgWaitPhoto.sprite = sprDownMyPhoto;
			}
			else
			{
				imgWaitPhoto.sprite = sprSamplePhoto[2];
			}
		}
	}
	
	public void ReloadWaitArea()
	{
		// Rebuilds the rank only when the area is visible; a hidden area stays hidden.
		ShowWaitArea(goWaitTour.activeInHierarchy);
	}
	
	void AllTextClear()
	{
		if(bTextClear == true) return;
		
		bTextClear = true;
		
		txtTourna1Money.text = "0";
		txtTourna2Money.text = "0";
		txtTourna3Money.text = "0";
		
		SetNumberBar();
		
		// Only the first three rows, matching SetTourRanker.
		for(int i = 0; i < 3; i++)
		{
			txtRanking[i].text = string.Empty;
			txtRankingScore[i].text = string.Empty;
		}
	}
	
	public void TournamentInfoRenewView()
	{
		if(TourRes == null || TourRes.list == null)
		{
			AllTextClear();
			return;
		}
		
		bTextClear = false;
		
		SetRemainingTournaTime();
		SetTournaWinMoney();
		
		StartTournamentRankerImgDown();
		SetTourRanker();
	}

	public void TournamentInfoRenew(TournamentRES _tour)
	{
		// Shifts the pair: the view draws the previous response, and the new one waits in
		// TourResOld until the next call.
		TourRes = TourResOld;
		TourResOld = _tour;
		TournamentInfoRenewView();
	}
	
	public void SetTournaWinMoney()
	{
		int _money1 = 0;
		int _money2 = 0;
		int _money3 = 0;

		// Reads the prizes for ranks 1-3 of the selected entry; a rank that is missing leaves 0.
		for(int i = 0; i < TourRes.list[iTourListIdx].rank.Length; i++)
		{
			if(TourRes.list[iTourListIdx].rank[i].rank == 1)
				_money1 = TourRes.list[iTourListIdx].rank[i].prize;
			else if(TourRes.list[iTourListIdx].rank[i].rank == 2)
				_money2 = TourRes.list[iTourListIdx].rank[i].prize;
			else if(TourRes.list[iTourListIdx].rank[i].rank == 3)
				_money3 = TourRes.list[iTourListIdx].rank[i].prize;
		}

		txtTourna1Money.text = GameManager.instance.SetComma(_money1.ToString());
		txtTourna2Money.text = GameManager.instance.SetComma(_money2.ToString());
		txtTourna3Money.text = GameManager.instance.SetComma(_money3.ToString());
	}

	public long GetStopWatchTime()
	{
		return LocalStopwatch.ElapsedMilliseconds;
	}
	
	public void SetLocalTime()
	{
		// Reuses one stopwatch; Reset stops and zeroes it, so Start is still needed afterwards.
		if(LocalStopwatch == null) {
			LocalStopwatch	= new Stopwatch();
		} else {
			LocalStopwatch.Reset();
		}
		

		LocalStopwatch.Start();
		
		iBeforeStopWatchTime = 0;
	}

	public void SetRemainingTournaTime()
	{
		for(int i = 0; i < TourRes.list.Length; i++)
		{
			if(TourRes.list[i].bet_limit >= GameManager.instance.iCurBetMoeny)
			{
				iTourListIdx = i;
				break;
			}
		}

		// Only an online round sets the countdown; offline data leaves the timer as it is.
		if(TourRes.time.is_online == true) {
			int iTourRefreshTime = 0;
			int iSecond = 0;
			
			// end and curr are counted in minutes, and an end below curr gets 60 added. Example:
			// end 5, curr 58 gives 65, (65-58)*60 = 420 s, and subtracting the local clock's
			// current second (say 30) gives 390.
			if(TourRes.time.end < TourRes.time.curr) {
				iTourRefreshTime = TourRes.time.end + 60;
			} else {
				iTourRefreshTime = TourRes.time.end;
			}
			
			iSecond = (iTourRefreshTime - TourRes.time.curr) * 60;
			iSecond -= DateTime.Now.Second;
			
			iTourRemainTime = iSecond;
			SetLocalTime();
			// The start effect and hiding the wait area happen only on the first online update of
			// a round.
			if(TourStarted == false) {
				TourStarted = true;
				iTourEffState = 1;
				if(GameManager.instance.aniEffectRight_Tournament.gameObject.activeInHierarchy == false)
				{
					GameManager.instance.aniEffectRight_Tournament.gameObject.SetActive(true);
				}
				GameManager.instance.aniEffectRight_Tournament.Play("Effect_LED_Tournament_Start");
				ShowWaitArea(false);

			}
		}
	}

	
	public void SetTime(int _time) {
		// Example: 390 gives 6 minutes and 30 seconds, so slots 1-4 get the digits 0, 6, 3, 0.
		int iSecond = _time - (_time / 60 * 60);
		int iMinutes = _time / 60;
		
		int[] iArr = new int[4];
		iArr[0] = iMinutes / 10;
		iArr[1] = iMinutes % 10;
		iArr[2] = iSecond / 10;
		iArr[3] = iSecond % 10;
		
		for(int i = 0; i < 4; i++) {	
			// Only changed digits replay their animation.
			if(iArr[i] != iBeforeTime[i]) {
				SetNumber(i + 1, iArr[i]);
				iBeforeTime[i] = iArr[i];
			}
		}
	}
	
	private void SetNumber(int _objNum, int _num) {
		// Slot child "Number_0N" plays clip "Timetable_0D" for digit D.
		goTimeTable.transform.FindChild("Number_0" + (_objNum)).gameObject.GetComponent<Animation>().Play("Timetable_0" + _num);
	}
	
	private void SetNumberBar() {
		for(int i = 0; i < 4; i++) {
			// 10 is not a digit, so the next SetTime replays all four slots after the bar.
			iBeforeTime[i] = 10;
			isAniStarted[i] = false;
			goTimeTable.transform.FindChild("Number_0" + (i + 1)).gameObject.GetComponent<Animation>().Play("Timetable_Bar");
		}
	}

	public void SetTourRanker()
	{
		for(int i = 0; i < 3; i++)
		{
			// Fewer than three scores leave the later rows blank.
			if(TourRes.list[iTourListIdx].user_score.Length > i)
			{
				txtRanking[i].text = TourRes.list[iTourListIdx].user_score[i].rank.ToString();
				// score is a string, parsed to int before comma formatting.
				txtRankingScore[i].text = GameManager.instance.SetComma(int.Parse(TourRes.list[iTourListIdx].user_score[i].score).ToString());
				if(TourRes.list[iTourListIdx].user_score[i].at_uid.Equals(NetworkManager.instance.loginRES.tbl_user.at_uid))
				{
					goMeBox[i].SetActive(true);
					
					txtRanking[i].color = cSelText;
					txtRankingScore[i].color = cSelText;
					// Without a Facebook login the own row uses sprSamplePhoto[2]; other rows
					// alternate between sprSamplePhoto[0] and [1].
					if(FB.IsLoggedIn == false)
					{
						imgPhoto[i].sprite = sprSamplePhoto[2];
					}
				}
				else
				{
					goMeBox[i].SetActive(false);
					
					txtRanking[i].color = cNormalText;
					txtRankingScore[i].color = cNormalText;
					imgPhoto[i].sprite = sprSamplePhoto[i%2];
				}
			}
			else
			{
				txtRanking[i].text = string.Empty;
				txtRankingScore[i].text = string.Empty;
				goMeBox[i].SetActive(false);
				
				txtRanking[i].color = cNormalText;
				txtRankingScore[i].color = cNormalText;
				imgPhoto[i].sprite = sprSamplePhoto[i%2];
			}
		}
	}

	public void StartTournamentRankerImgDown()
	{
		// With no photo slots nothing is downloaded; otherwise Update starts again from slot 0.
		if(imgPhoto.Length == 0)
		{
			bAllImgDowned = true;
		}
		else
		{
			bAllImgDowned = false;
			iImgDownCompleteCnt = 0;
			iImgDownCnt = 0;
			iImgDownMaxCnt = 1;
		}
	}

	IEnumerator WWWImageDownload()
	{
		// Also reached when there are fewer scores than photo slots.
		if(iImgDownCompleteCnt >= TourRes.list[iTourListIdx].user_score.Length)
		{
			bAllImgDowned = true;
			yield return null;
		}
		else
		{
			string _strUid = TourRes.list[iTourListIdx].user_score[iImgDownCompleteCnt].at_uid;
			// A cached sprite fills the slot at once, with no request.
			if(dicPicture.ContainsKey(_strUid))
			{
				imgPhoto[iImgDownCompleteCnt].sprite = dicPicture[_strUid];
				iImgDownCnt--;
				iImgDownCompleteCnt++;
				if(iImgDownCompleteCnt >= imgPhoto.Length)
				{
					bAllImgDowned = true;
				}
			}
			else if(_strUid.Contains("FB:"))
			{
				string _strRealUid =  _strUid.Replace("FB:", string.Empty);
				// The "FB:" prefix is removed and the rest is substituted for {USER_ID} in the
				// picture link.
				string _url = NetworkManager.instance.strFacebookPictureLink.Replace("{USER_ID}", _strRealUid);
				WWW www = new WWW(_url);
				yield return www;
				iImgDownCnt--;
				if(iImgDownCnt<0) iImgDownCnt = 0;
				
				// On error the slot index does not advance, so a later frame requests the same
				// slot again.
				if(www.error == null)
				{
					Texture2D texture = new Texture2D(4, 4, TextureFormat.RGBA32, false);
					www.LoadImageIntoTexture(texture);
					Sprite spr = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero);
					imgPhoto[iImgDownCompleteCnt].sprite = spr;
					dicPicture.Add(_strUid, spr);
					if(_strUid.Equals(NetworkManager.instance.loginRES.tbl_user.at_uid)) // == 본인
					{
						sprDownMyPhoto = spr;
					}
					
					// Above 50 entries one entry is dropped, the first the enumeration yields;
					// break ends the loop right after the removal.
					if(dicPicture.Count > 50)
					{
						foreach(KeyValuePair<string, Sprite> temp in dicPicture)
						{
							dicPicture.Remove(temp.Key);
							break;
						}
					}
					
					iImgDownCompleteCnt++;
					if(iImgDownCompleteCnt >= imgPhoto.Length)
					{
						bAllImgDowned = true;
					}
				}
				
				www.Dispose();
				www = null;
				
			} else {
				iImgDownCnt--;
				if(iImgDownCnt<0) iImgDownCnt = 0;

				// Uids without the prefix get a sample photo, unless the slot already shows
				// icon_profile_00.
				if(imgPhoto[iImgDownCompleteCnt].sprite.name.Equals("icon_profile_00") == false)
				{
					imgPhoto[iImgDownCompleteCnt].sprite = sprSamplePhoto[iImgDownCompleteCnt%2];
				}
				iImgDownCompleteCnt++;
				if(iImgDownCompleteCnt >= imgPhoto.Length)
				{
					bAllImgDowned = true;
				}
			}
		}
	}
}
