// Stand-in for the Unity engine: WWW and WWWForm doing real HTTP GET/POST (HttpClient) and reading file paths, on a worker thread.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	/// <summary>Fields posted url-encoded, as the engine does for a form without binary data.</summary>
	public class WWWForm
	{
		readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
		public byte[] data
		{
			get { return Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value)))); }
		}
	}

	/// <summary>
	/// GET (or POST with a form) over HTTP, or a read of a file:// URL or plain path. The request runs on a worker
	/// thread; isDone turns true once its results are in place. error is null on success, else the failure
	/// ("404 Not Found", a connection or file error); bytes and text hold the body either way. A coroutine that
	/// yields it resumes when it is done.
	/// </summary>
	public class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly HttpClient http = new HttpClient();
		static readonly AutoResetEvent finished = new AutoResetEvent(false);
		static int inFlight;
		readonly CancellationTokenSource cancel = new CancellationTokenSource();
		volatile bool done;
		byte[] result = new byte[0];
		string failure;

		public WWW(string url) : this(url, (byte[])null) { }
		public WWW(string url, WWWForm form) : this(url, form.data) { }
		WWW(string url, byte[] postData)
		{
			this.url = url;
			Interlocked.Increment(ref inFlight);
			Task.Run(() => Fetch(postData));
		}

		// Called by the frame loop: while requests are in flight a frame lasts, in real time, until one of them
		// finishes or the frame's time has passed, so game time keeps pace with the network as in the engine.
		internal static void AwaitInFlight(float seconds)
		{
			if (Volatile.Read(ref inFlight) > 0) finished.WaitOne(TimeSpan.FromSeconds(Math.Max(seconds, 0f)));
		}

		public string url { get; private set; }
		public bool isDone { get { return done; } }
		public float progress { get { return done ? 1f : 0f; } }
		public string error { get { return done ? failure : null; } }
		public byte[] bytes { get { return done ? result : null; } }
		public string text { get { return done ? new UTF8Encoding(false).GetString(result).TrimStart('\uFEFF') : null; } }
		/// <summary>A new texture that has had LoadImage of the bytes.</summary>
		public Texture2D texture
		{
			get
			{
				var tex = new Texture2D(2, 2);
				if (done) tex.LoadImage(result);
				return tex;
			}
		}
		public override bool keepWaiting { get { return !done; } }
		public void Dispose() { cancel.Cancel(); }

		async Task Fetch(byte[] postData)
		{
			try
			{
				Uri uri;
				bool web = Uri.TryCreate(url, UriKind.Absolute, out uri) && (uri.Scheme == "http" || uri.Scheme == "https");
				if (!web)
				{
					string path = uri != null && uri.IsFile ? uri.LocalPath : url;
					if (File.Exists(path)) result = await File.ReadAllBytesAsync(path, cancel.Token);
					else failure = "Couldn't open file " + path;
					return;
				}
				var req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, uri);
				if (postData != null)
				{
					req.Content = new ByteArrayContent(postData);
					req.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
				}
				using (HttpResponseMessage resp = await http.SendAsync(req, cancel.Token))
				{
					result = await resp.Content.ReadAsByteArrayAsync(cancel.Token);
					if (!resp.IsSuccessStatusCode) failure = (int)resp.StatusCode + " " + resp.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				failure = e is OperationCanceledException ? "Request aborted" : (e.InnerException ?? e).Message;
			}
			finally
			{
				done = true;
				Interlocked.Decrement(ref inFlight);
				finished.Set();
			}
		}
	}
}
