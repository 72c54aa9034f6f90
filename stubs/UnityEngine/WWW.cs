// Stand-in for the Unity engine: WWW (an HTTP GET, file:// or an EngineHost.serverFolder file, done within the frame that asks:
// the host runs frames faster than real time, so a request in the background would lag behind the game's clock).
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
	public class WWW
	{
		static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		bool finished;
		byte[] data;
		string err;

		public WWW(string url)
		{
			this.url = url;
			Uri u;
			Uri.TryCreate(url, UriKind.Absolute, out u);
			fetch(u, EngineHost.serverFolder);
		}

		public string url { get; private set; }
		public bool isDone { get { return finished; } }
		public string error { get { return finished ? err : null; } }
		public string text
		{
			get
			{
				if (!finished || data == null) return "";
				using (StreamReader r = new StreamReader(new MemoryStream(data), Encoding.UTF8, true)) return r.ReadToEnd();
			}
		}

		public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }

		void fetch(Uri u, string folder)
		{
			try
			{
				if (u == null) throw new UriFormatException("Invalid URL: " + url);
				string file = null;
				if (u.IsFile) file = u.LocalPath;
				else if (folder != null) file = Path.Combine(folder, u.Host, Uri.UnescapeDataString(u.AbsolutePath).TrimStart('/'));
				if (file != null)
				{
					if (File.Exists(file)) data = File.ReadAllBytes(file);
					else err = "404 Not Found";
				}
				else
				{
					HttpResponseMessage res = http.GetAsync(u).GetAwaiter().GetResult();
					data = res.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
					if (!res.IsSuccessStatusCode) err = (int)res.StatusCode + " " + res.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				err = e.Message;
			}
			finished = true;
		}
	}
}
