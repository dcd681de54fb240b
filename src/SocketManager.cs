using System;
using UnityEngine;
using WebSocketSharp;
using SocketIO;

/// <summary>
/// Socket manager.
/// </summary>
public class SocketManager : MonoBehaviour
{
    /// <summary>
    /// Singleton
    /// </summary>
    private static SocketManager _instance;

    /// <summary>
    /// Singleton Instance.
    /// </summary>
    /// <value>The instance.</value>
	public static SocketManager instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType(typeof(SocketManager)) as SocketManager;
				
				if (_instance == null)
				{
					_instance = new GameObject("SocketManager").AddComponent<SocketManager>();
				}
			}
			
			return _instance;
		}
	}

	/// <summary>
	/// The socket.
	/// </summary>
	public SocketIOComponent socket;

	/// <summary>
	/// The jackpot info.
	/// </summary>
	JackpotSocketInfo jackpotInfo;

	/// <summary>
	/// Init the specified ip and _reConnectDelay.
	/// </summary>
	/// <param name="ip">Ip.</param>
	/// <param name="_reConnectDelay">_re connect delay.</param>
	public void Init( string ip , int _reConnectDelay )
	{
		// Port 9002 and the Engine.IO v4 websocket path are fixed; only the host comes from the
		// caller.
		socket.url = "ws://"+ip+":9002/socket.io/?EIO=4&transport=websocket";
		socket.reconnectDelay = _reConnectDelay;

		socket.Init();
		// Handlers are registered before Connect so no early event is missed.
		socket.On("open", Open);
		socket.On("SlotServer", OnSlotServer);
		socket.On("error", Error);
		socket.On("close", Close);
		socket.Emit("SlotClient");

		socket.Connect();
	}


	/// <summary>
	/// Open the specified e.
	/// </summary>
	/// <param name="e">E.</param>
	public void Open(SocketIOEvent e)
	{
		Debug.Log("[SocketIO] Open received: " + e.name + " data=" + e.data as string);

	}
	
	/// <summary>
	/// Ons the slot server.
	/// </summary>
	/// <param name="e">E.</param>
	public void OnSlotServer(SocketIOEvent e)
	{
		if(e.data == null)
			return;

		// Only payloads containing R_JACKPOT are parsed; any other SlotServer message is ignored.
		if(e.data.ToString().Contains("R_JACKPOT"))
		{
			try{
				// Parse or popup errors are swallowed, so a malformed jackpot message is dropped
				// without notice.
				jackpotInfo = JsonFx.Json.JsonReader.Deserialize<JackpotSocketInfo>(e.data.ToString());
				GameManager.instance.SetJackpotPopup( jackpotInfo.data );
			}catch{}
		}
	}

	/// <summary>
	/// Error the specified e.
	/// </summary>
	/// <param name="e">E.</param>
	public void Error(SocketIOEvent e)
	{
	}
	
	/// <summary>
	/// Close the specified e.
	/// </summary>
	/// <param name="e">E.</param>
	public void Close(SocketIOEvent e)
	{
	}
}
