// Stand-in for Unity's engine (UnityEngine): WWW, doing real HTTP GETs with HttpClient in the
// background; a coroutine that yields a WWW resumes once it is done.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW
	{
		static readonly HttpClient client = new HttpClient();
		static readonly List<Task> pending = new List<Task>();
		// A frame lasts real time while requests are in flight, so simulated waits give the server time to answer.
		internal static void WaitFrame(float dt)
		{
			lock (pending) pending.RemoveAll(t => t.IsCompleted);
			Task[] p; lock (pending) p = pending.ToArray();
			if (p.Length > 0) Task.WaitAny(p, (int)(dt * 1000));
		}
		volatile bool done;
		byte[] data = new byte[0];
		public string error { get; private set; }
		public bool isDone => done;
		public string text => Encoding.UTF8.GetString(data);
		public Texture2D texture { get { var t = new Texture2D(2, 2); t.LoadImage(data); return t; } }

		public WWW(string url)
		{
			var task = Task.Run(async () =>
			{
				try
				{
					using var resp = await client.GetAsync(url);
					data = await resp.Content.ReadAsByteArrayAsync();
					if (!resp.IsSuccessStatusCode) error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
				}
				catch (Exception e) { error = e.Message; }
				done = true;
			});
			lock (pending) pending.Add(task);
		}
		public static string EscapeURL(string s) => WebUtility.UrlEncode(s);
	}
}
