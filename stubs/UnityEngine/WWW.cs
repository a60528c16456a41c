// Stand-in for the engine's WWW and WWWForm: real HTTP. A URL is first rewritten through
// WWW.UrlMap (prefix -> local base, set by the player's --map), so no request leaves this
// machine: a host that is neither mapped nor on the loopback gives an error.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWWForm
	{
		readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }

		public byte[] data
		{
			get { return System.Text.Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value)))); }
		}

		internal HttpContent Content() { return new FormUrlEncodedContent(fields); }
	}

	public class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

		/// <summary>URL prefix to local base, e.g. "https://www.games-host.example/" to "http://127.0.0.1:5000/".</summary>
		public static readonly List<KeyValuePair<string, string>> UrlMap = new List<KeyValuePair<string, string>>();

		readonly Task task;
		byte[] body;
		string err;

		public string url { get; private set; }

		public WWW(string url) : this(url, (WWWForm)null) { }

		public WWW(string url, WWWForm form) : this(url, form == null ? null : form.Content()) { }

		public WWW(string url, byte[] postData) : this(url, postData, null) { }

		public WWW(string url, byte[] postData, Dictionary<string, string> headers) : this(url, new ByteArrayContent(postData ?? new byte[0])) { }

		/// <summary>A GET when content is null, else a POST of it.</summary>
		WWW(string url, HttpContent content)
		{
			this.url = url;
			string target = Map(url);
			if (target == null)
			{
				err = "Could not resolve host: not mapped to this machine (" + url + ")";
				task = Task.CompletedTask;
				return;
			}
			task = Fetch(target, content);
		}

		/// <summary>The URL this request really goes to, or null when its host is not on this machine.</summary>
		public static string Map(string url)
		{
			foreach (var m in UrlMap)
				if (url.StartsWith(m.Key, StringComparison.OrdinalIgnoreCase))
					return m.Value + url.Substring(m.Key.Length);
			Uri u;
			if (Uri.TryCreate(url, UriKind.Absolute, out u) && (u.IsLoopback || u.Scheme == "file")) return url;
			return null;
		}

		async Task Fetch(string target, HttpContent content)
		{
			try
			{
				HttpResponseMessage r = content == null ? await client.GetAsync(target) : await client.PostAsync(target, content);
				body = await r.Content.ReadAsByteArrayAsync();
				if (!r.IsSuccessStatusCode) err = (int)r.StatusCode + " " + r.ReasonPhrase;
			}
			catch (Exception e)
			{
				err = e.InnerException != null ? e.InnerException.Message : e.Message;
			}
		}

		public bool isDone { get { return task.IsCompleted; } }
		public float progress { get { return isDone ? 1f : 0f; } }
		public string error { get { Wait(); return err; } }
		public byte[] bytes { get { Wait(); return body ?? new byte[0]; } }
		public string text { get { Wait(); return body == null ? "" : System.Text.Encoding.UTF8.GetString(body); } }

		/// <summary>Images are blank: a texture of the engine's default size.</summary>
		public Texture2D texture { get { Wait(); return new Texture2D(body == null ? 8 : 2, body == null ? 8 : 2); } }

		void Wait() { if (!task.IsCompleted) task.Wait(); }

		public void LoadImageIntoTexture(Texture2D tex) { Wait(); }

		public void Dispose() { }

		public static string EscapeURL(string s) { return System.Net.WebUtility.UrlEncode(s); }
	}
}
