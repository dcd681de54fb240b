/*
 * Holds the client configuration in plain data classes with public fields and no logic: server
 * addresses and data file locations, numeric client settings, and the default game and bet.
 */
using UnityEngine;

public class Client_Config {

	public Server_Info server_info;
	public Clinet_Setting setting;
	public Server_Var SERVER_VAR;

}
public class Server_Info {
	public string SERVER_MODE;
	public string ServerVersion;
	public string node_app;
	public string ClientConfig;
	public string client_resouce_url;
	public string redirection_android;
	public string redirection_ios;
	public string baseURL;
	public string dataCashShop;
	public string dataExp;
	public string dataGameList;
	public string SMS_ANDROID;
	public string SMS_IOS;
}
public class Clinet_Setting {
	public int jackpot_ping;
	public int socket_reconnect_delay;
	public int sns_invite_bonus;
}
public class Server_Var {
	public string DEFAULT_GAME;
	public string DEFAULT_BET;
}
