// Stands in for the Pushwoosh push-notification plug-in: a plain push service; the typed `push TEXT` command delivers a message.
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public class Pushwoosh : MonoBehaviour
{
	public static string ApplicationCode;
	public static string GcmProjectNumber;

	public delegate void RegistrationSuccessHandler(string token);
	public delegate void RegistrationErrorHandler(string error);
	public delegate void NotificationHandler(string payload);
	public event RegistrationSuccessHandler OnRegisteredForPushNotifications;
	public event RegistrationErrorHandler OnFailedToRegisteredForPushNotifications;
	public event NotificationHandler OnPushNotificationsReceived;

	static Pushwoosh instance;
	public static Pushwoosh Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType(typeof(Pushwoosh)) as Pushwoosh;
				if (instance == null)
					instance = new GameObject("PushNotifications").AddComponent<Pushwoosh>();
			}
			return instance;
		}
	}

	public string HWID { get { return Hash(Host.DeviceId); } }
	public string PushToken { get; private set; }

	static string Hash(string s) { return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(s))).ToLowerInvariant(); }

	void Awake()
	{
		Host.OnPush = text => { if (OnPushNotificationsReceived != null) OnPushNotificationsReceived(text); };
	}

	public void RegisterForPushNotifications()
	{
		// The token is a hash of the device id and is made without contacting any push service,
		// whereas the plug-in registers with the platform's push service.
		string token = Hash("token:" + HWID);
		Host.Later(() => { PushToken = token; if (OnRegisteredForPushNotifications != null) OnRegisteredForPushNotifications(token); });
	}

	public void UnregisterForPushNotifications() { Host.Later(() => PushToken = null); }
}
