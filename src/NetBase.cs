/*
 * Defines the shapes of server replies and data tables, all as public fields. NetBase carries the
 * common envelope of command, si, user row, error and server message, and each *RES type adds the
 * fields of one reply. The remaining classes are nested records for spin lines, levels, jackpots,
 * tournaments, shop items and Facebook id and name entries. Many numeric values, credits among
 * them, are kept as strings.
 */
using UnityEngine;

public class CreateUserRES : NetBase {
	//원래는 이 변수를 클라에서 사용하지않는다. 서버에서 처리함
	//==> 서버에서 하기로함. 일단 클라에서도 사용하기로함
	public bool is_create;

}

public class LoginRES : NetBase {
	public JackpotInfo[] jackpot_info;
	public string server_time;
	public string socket_io;
}

public class PingRES : NetBase {
	public JackpotInfo[] jackpot_info;
	public TournamentRES tournament;
}

public class FACEBOOK_INVITE_BONUS_RES : NetBase {
	public int invite_friend;
	public int bonus_credit;
	public string prev_credit;
	public string credit;
}

public class GameSpinRES : NetBase {
	public JackpotInfo[] jackpot_info;
	public TournamentRES tournament;
	public LevelUp level_up;

	public bool is_bigwin; //큰잭팟일시 true
	public Result result;
	public string[] reel_selected; //디버그&로그만 찍기. 보고싶어도 DB접근해서 가져가야함
	/// <summary>
	/// Jagged array, so each row is its own string array and rows may differ in length.
	/// </summary>
	public string[][] reel_9; //화면출력 하려면 필요함
	public string reel_index; //fake#=0~19 real#=0~9

}

public class Result {
	public Line[] line;

	public int re_spin_count;
	public int xp_add;//경험치플러스 계산은 서버에서 한다.
	public int total_win;
	public string bet;
	public int free_spin_count_add; //프리스핀 올라갈때
	public string free_spin_count;  //지금까지 스핀횟수

	/// <summary>
	/// Credits arrive as strings, so any arithmetic on them needs parsing first.
	/// </summary>
	public string new_credit;
	public string old_credit;

}

public class LevelUp {
	public int level;
	public int exp_total;
	public int exp_for_level_up; //********다음레벨로 가기위한 양 *****
	public int credit_bonus; //레벨당 보상 25000*uiLevel
}

public class Line {
	public string type;
	public int win;
	public string[] reels;
	public int no;
	//잭팟당첨시 해당 유저의 당첨금액 반영
	public string jackpot_user_credit; //deep delete버그로해서 타입을 sting으로 변경
}

public class JackpotInfo {
	public string kind; //2
	public string jackpot_credit; //3000000
	public int bet_limit; //50000
}

public class NetBase {
	public string eCmd;
	public int si;

	/// <summary>
	/// AndroidManager reads at_uid from this row on the login reply and sends it as the purchase
	/// payload.
	/// </summary>
	public TBL_User tbl_user;

	public string error;
	public string heapUsed;
	public string server_msg;
}

public class TBL_User {
	public string _id;
	public string at_region;
	public string tz;
	public string lang;
	public string device;
	public string at_uid;
	public string login_type; //페이스북 유저 아닌가?
	public string bv;
	public string hwid;
	public string gcm;
	public string nic;
	public string level;
	public string exp;
	public string free_spin_count;
	public string credit;
	public string at_login;  //마지막 로그인 타임스탬프?
	public string continue_daily_count; //지금 몇일째
	public string next_bonus_day; //데일리보너스 받은 다음 일 yyyymmdd
	public string next_bonus_hour;
	public string at_create_timestamp;
	public string daily_bonus;
	public string hourly_bonus;
	public string friends_bonus;
	public string free_spin_last_bet;
	public bool is_perchase;
}


public class TournamentRES {
	public Tournament_Time time;
	public Tournament_List[] list;
}
public class Tournament_Time {
	public int wait_time;
	public int run_time;
	public int curr;
	public int period;
	public int remain;
	public string tag;
	public int start;
	public int end;
	public bool is_online;
}
public class Tournament_List {
	public string grade;
	public int bet_limit;
	public Tournament_Rank[] rank;
	public Tournament_UserScore[] user_score;
}
public class Tournament_Rank {
	public int rank;
	public int prize;
}
public class Tournament_UserScore {
	public string at_uid;
	public string score;
	public int rank;
}

/// <summary>
/// Stands alone instead of deriving from NetBase, and here si is a string, whereas NetBase holds it
/// as an int.
/// </summary>
public class Bonus_Collect_Now {
	public string eCmd;
	public string SVR;
	public string IP;
	public string si;
	public string error;
	public string prev_credit;
	public string credit;
	public string heapUsed;
}


public class ExpRES {
	public string name;
	public Exp[] data;
}
public class Exp {
	public int level;
	/// <summary>
	/// These are decimal here, while LevelUp uses int for fields with the same names.
	/// </summary>
	public decimal exp_total;
	public decimal exp_for_level_up;
}


public class GameListRES {
	public GameList[] game_list;
}
public class GameList {
	public string game_type;
	public string file;
}


public class GameBetRES {
	public GameBet[] betInfo;
}
public class GameBet {
	public int bet;
	public string rating;
}


public class CashShopRES {
	public CashShop[] data;
}
public class CashShop {
	public string sid;
	public string nic;
	public string name;
	public string tier;
	public string type;
	public string price;

	public string round;
	public string hotdeal_price;
	public string original_credit;
	public string credit;
	public string is_active;
}

public class JackpotSocketInfo{
	public string cmd;
	/// <summary>
	/// A cmd appears both here and inside data, so the two levels can carry different values.
	/// </summary>
	public JackpotSocketData data;
}

public class JackpotSocketData{
	public string cmd;
	public string at_uid;
	public string jackpot_user_credit;
}

public class FBData
{
	public FB_INFO[] data;
}


public class FB_INFO
{
	public string id;
	public string name;
}
