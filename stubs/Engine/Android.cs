// Stand-in for the Android device behind AndroidJavaClass/AndroidJavaObject: the game's activity (billing, toast, quit).
using System;

namespace UnityEngine
{
	public static class AndroidActivityStandIn
	{
		static bool payNext;
		static int orders;
		// Only a test's own call makes the next buyItem answer paid.
		public static void PayNextPurchase() { payNext = true; }
		internal static void Reset() { payNext = false; }

		internal static void Call(string method, object[] args)
		{
			switch (method)
			{
				case "initIAP": return;
				case "buyItem":
					{
						bool paid = payNext;
						payNext = false;
						string result = "";
						if (paid)
						{
							orders++;
							long now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
							var info = new Newtonsoft.Json.Linq.JObject
							{
								["orderId"] = "GPA.standin." + now + "." + orders,
								["packageName"] = "com.standin.game",
								["productId"] = (string)args[0],
								["purchaseTime"] = now,
								["purchaseState"] = 0,
								["developerPayload"] = (string)args[1],
								["purchaseToken"] = Guid.NewGuid().ToString("N"),
							};
							result = "PurchaseInfo(type:inapp):" + info.ToString(Newtonsoft.Json.Formatting.None);
						}
						Host.Later(() => { GameObject g = Host.Lookup("AndroidManager", out _); if (g != null) g.SendMessage("onIabPurchaseFinished", result); });
						return;
					}
				case "messageBox": Console.WriteLine("Toast: " + args[0]); return;
				case "quitApplication": Application.Quit(); return;
			}
			throw new Exception("java.lang.NoSuchMethodError: no method with name='" + method + "'");
		}
	}

	public class AndroidJavaObject
	{
		internal readonly string className;
		internal AndroidJavaObject(string className, bool _) { this.className = className; }
		public void Call(string methodName, params object[] args)
		{
			// Only the object named activity accepts calls here; Unity's AndroidJavaObject.Call
			// invokes the named method on any Java object through JNI.
			if (className == "activity") AndroidActivityStandIn.Call(methodName, args);
			else throw new Exception("java.lang.NoSuchMethodError: no method with name='" + methodName + "' in " + className);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className, true) { }
		public T GetStatic<T>(string fieldName)
		{
			// Only UnityPlayer.currentActivity is answered; Unity's GetStatic reads any static
			// Java field.
			if (className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity" && typeof(T) == typeof(AndroidJavaObject))
				return (T)(object)new AndroidJavaObject("activity", true);
			throw new Exception("java.lang.NoSuchFieldError: no static field with name='" + fieldName + "' in " + className);
		}
	}
}
