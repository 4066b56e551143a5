// Stand-in for Unity's WWW: real HTTP(S) through HttpClient (GET, or POST with the given body);
// a self-signed certificate is accepted only from a loopback host. To make runs repeat, a request
// started in one frame is complete when the next frame begins (StandIn.Net waits for it).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		internal Task<(int code, string reason, byte[] body)> task;
		internal bool done;
		byte[] data = new byte[0];
		string err;
		AssetBundle bundle;
		readonly bool wantsBundle;

		public WWW(string url) : this(url, null, false) { }
		public WWW(string url, byte[] postData) : this(url, postData, false) { }
		public WWW(string url, WWWForm form) : this(url, form.data, false, form.contentType) { }
		WWW(string url, byte[] postData, bool bundle, string contentType = "application/x-www-form-urlencoded")
		{
			this.url = url;
			wantsBundle = bundle;
			task = Net.Send(url, postData, contentType);
			Net.pending.Add(this);
		}
		/// <summary>
		/// The hash, crc and version are ignored and nothing is cached here, while Unity's
		/// LoadFromCacheOrDownload keeps a versioned cache.
		/// </summary>
		public static WWW LoadFromCacheOrDownload(string url, Hash128 hash, uint crc) => new WWW(url, null, true);
		public static WWW LoadFromCacheOrDownload(string url, int version) => new WWW(url, null, true);

		public string url { get; }
		public bool isDone => done;
		/// <summary>
		/// Progress jumps straight from 0 to 1 here, while Unity reports fractions during the
		/// download.
		/// </summary>
		public float progress => done ? 1f : 0f;
		public string error => err;
		public byte[] bytes => data;
		public string text => Encoding.UTF8.GetString(data);
		public AssetBundle assetBundle
		{
			get
			{
				if (!done || err != null) return null;
				// The bundle here only gets a name, the file name of the URL's path, and the
				// downloaded bytes are not loaded as Unity would load them.
				return bundle ??= new AssetBundle { name = Path.GetFileName(new Uri(url, UriKind.RelativeOrAbsolute).IsAbsoluteUri ? new Uri(url).AbsolutePath : url) };
			}
		}
		/// <summary>
		/// Dispose does nothing here, while Unity's aborts an unfinished request and frees it.
		/// </summary>
		public void Dispose() { }

		internal void Finish()
		{
			done = true;
			if (task.IsFaulted) err = (task.Exception.InnerException ?? task.Exception).Message;
			else if (task.IsCanceled) err = "Request timeout";
			else
			{
				var (code, reason, body) = task.Result;
				data = body ?? new byte[0];
				if (code < 200 || code >= 300) err = $"{code} {reason}";
			}
		}
	}

	public sealed class WWWForm
	{
		readonly MemoryStream body = new MemoryStream();
		readonly string boundary = "----StandInBoundary" + Guid.NewGuid().ToString("N");
		void Part(string head, byte[] content)
		{
			var h = Encoding.UTF8.GetBytes($"--{boundary}\r\n{head}\r\n\r\n");
			body.Write(h); body.Write(content); body.Write(Encoding.UTF8.GetBytes("\r\n"));
		}
		public void AddField(string fieldName, string value) => Part($"Content-Disposition: form-data; name=\"{fieldName}\"", Encoding.UTF8.GetBytes(value ?? ""));
		public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
		public void AddBinaryData(string fieldName, byte[] contents) => AddBinaryData(fieldName, contents, fieldName + ".dat", "application/octet-stream");
		public void AddBinaryData(string fieldName, byte[] contents, string fileName) => AddBinaryData(fieldName, contents, fileName, "application/octet-stream");
		public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType) =>
			Part($"Content-Disposition: form-data; name=\"{fieldName}\"; filename=\"{fileName}\"\r\nContent-Type: {mimeType}", contents);
		internal string contentType => "multipart/form-data; boundary=" + boundary;
		public byte[] data { get { if (body.Length == 0) return new byte[0]; var d = new MemoryStream(); body.WriteTo(d); d.Write(Encoding.UTF8.GetBytes($"--{boundary}--\r\n")); return d.ToArray(); } }
	}
}

namespace UnityEngine.StandIn
{
	static class Net
	{
		internal static readonly List<WWW> pending = new List<WWW>();
		static HttpClient client;

		internal static void Reset() => pending.Clear();

		static HttpClient Client() => client ??= new HttpClient(new HttpClientHandler
		{
			ServerCertificateCustomValidationCallback = (req, cert, chain, errors) =>
				errors == System.Net.Security.SslPolicyErrors.None || req.RequestUri.IsLoopback,
		}) { Timeout = TimeSpan.FromSeconds(60) };

		internal static Task<(int, string, byte[])> Send(string url, byte[] post, string contentType)
		{
			if (url.StartsWith("file://"))
				return Task.Run(() => (200, "OK", File.ReadAllBytes(new Uri(url).LocalPath)));
			return Task.Run(async () =>
			{
				var req = new HttpRequestMessage(post == null ? HttpMethod.Get : HttpMethod.Post, url);
				if (post != null)
				{
					req.Content = new ByteArrayContent(post);
					req.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
				}
				using var res = await Client().SendAsync(req).ConfigureAwait(false);
				return ((int)res.StatusCode, res.ReasonPhrase, await res.Content.ReadAsByteArrayAsync().ConfigureAwait(false));
			});
		}

		// Completes every request started before this frame (waiting up to 30 s of real time).
		internal static void CompletePending()
		{
			if (pending.Count == 0) return;
			var deadline = DateTime.UtcNow.AddSeconds(30);
			foreach (var w in pending.ToArray())
			{
				var left = deadline - DateTime.UtcNow;
				try { w.task.Wait(left > TimeSpan.Zero ? left : TimeSpan.Zero); } catch { }
				if (!w.task.IsCompleted) continue;
				w.Finish();
				pending.Remove(w);
			}
		}
	}
}
