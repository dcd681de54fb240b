// Stand-in for the Unity engine's WWW and WWWForm: real HTTP GET and form POST on a background task.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWWForm
	{
		internal List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
	}

	public class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient();
		readonly Task task;
		byte[] data = new byte[0];
		public string error { get; private set; }
		public bool isDone { get { return task.IsCompleted; } }
		public string text { get { return isDone ? System.Text.Encoding.UTF8.GetString(data) : ""; } }

		public WWW(string url) : this(url, (WWWForm)null) { }
		public WWW(string url, WWWForm form)
		{
			task = Task.Run(async () =>
			{
				try
				{
					using (HttpResponseMessage r = form == null ? await client.GetAsync(url) : await client.PostAsync(url, new FormUrlEncodedContent(form.fields)))
					{
						data = await r.Content.ReadAsByteArrayAsync();
						if (!r.IsSuccessStatusCode) error = (int)r.StatusCode + " " + r.ReasonPhrase;
					}
				}
				catch (Exception e) { error = e.InnerException != null ? e.InnerException.Message : e.Message; }
			});
		}

		// Reads a PNG's size from its header; anything else gives the engine's 8x8 "?" texture size.
		public void LoadImageIntoTexture(Texture2D tex)
		{
			// Only width and height are set and no pixels are loaded; Unity also decodes JPG data,
			// which here gets the 8x8 size.
			byte[] b = data;
			bool png = b.Length >= 24 && b[0] == 0x89 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G' && b[12] == 'I' && b[13] == 'H' && b[14] == 'D' && b[15] == 'R';
			tex.width = png ? b[16] << 24 | b[17] << 16 | b[18] << 8 | b[19] : 8;
			tex.height = png ? b[20] << 24 | b[21] << 16 | b[22] << 8 | b[23] : 8;
		}
		public void Dispose() { }
	}
}
