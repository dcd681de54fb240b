// Stands in for the Facebook SDK (FB, FBResult, Facebook.HttpMethod): a plain sign-in whose user and friends are the FacebookStandIn settings.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Facebook
{
	public enum HttpMethod { GET, POST, DELETE }
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isUnityShown);
	public delegate void FacebookDelegate(FBResult result);
}

public static class FacebookStandIn { public static string UserId = "100000000000001"; public static string UserName = "Test Player"; public static string[] Friends = {"100000000000002:Friend Two", "100000000000003:Friend Three"}; } // "id:name"

public class FBResult
{
	public FBResult(string text, string error) { Text = text; Error = error; }
	public string Text { get; private set; }
	public string Error { get; private set; }
}

public static class FB
{
	static int requests;
	public static bool IsLoggedIn { get; private set; }
	public static string UserId { get { return IsLoggedIn ? FacebookStandIn.UserId : ""; } }

	static void Answer(Facebook.FacebookDelegate callback, JToken text)
	{
		FBResult result = IsLoggedIn ? new FBResult(text.ToString(Newtonsoft.Json.Formatting.None), null) : new FBResult("", "not logged in");
		if (callback != null) Host.Later(() => callback(result));
	}

	static IEnumerable<string[]> Friends() { return FacebookStandIn.Friends.Select(f => f.Split(new[] { ':' }, 2)); }

	public static void Init(Facebook.InitDelegate onInitComplete, Facebook.HideUnityDelegate onHideUnity = null, string authResponse = null)
	{
		if (onInitComplete != null) Host.Later(() => onInitComplete());
	}

	public static void Login(string scope = "", Facebook.FacebookDelegate callback = null)
	{
		// This signs in at once with no dialog and ignores scope, whereas the SDK asks the user
		// and grants only the permissions named in scope.
		IsLoggedIn = true;
		Answer(callback, new JObject { ["id"] = FacebookStandIn.UserId });
	}

	public static void Logout() { IsLoggedIn = false; }

	public static void API(string query, Facebook.HttpMethod method, Facebook.FacebookDelegate callback = null, Dictionary<string, string> formData = null)
	{
		// Only the paths me and me/friends are answered, from FacebookStandIn, and method and
		// formData are ignored; the SDK sends any Graph API query.
		string path = query.Split('?')[0].Trim('/');
		if (path == "me")
			Answer(callback, new JObject { ["id"] = FacebookStandIn.UserId, ["name"] = FacebookStandIn.UserName });
		else if (path == "me/friends")
			Answer(callback, new JObject { ["data"] = new JArray(Friends().Select(f => new JObject { ["id"] = f[0], ["name"] = f.Length > 1 ? f[1] : "" })) });
		else if (callback != null)
			Host.Later(() => callback(new FBResult("", "unknown query " + query)));
	}

	public static void AppRequest(string message, string[] to = null, List<object> filters = null, string[] excludeIds = null, int? maxRecipients = null, string data = "", string title = "", Facebook.FacebookDelegate callback = null)
	{
		IEnumerable<string> ids = to ?? Friends().Select(f => f[0]);
		if (excludeIds != null) ids = ids.Except(excludeIds);
		if (maxRecipients > 0) ids = ids.Take(maxRecipients.Value);
		Answer(callback, new JObject { ["request"] = FacebookStandIn.UserId + (++requests), ["to"] = new JArray(ids.ToArray()) });
	}
}
