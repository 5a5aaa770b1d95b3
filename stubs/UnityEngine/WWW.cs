// Stands in for the Unity engine's WWW (UnityEngine.dll), which can't run here: a real HTTP GET
// through .NET's HttpClient, which follows the machine's http_proxy setting.
using System;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine {
	public class WWW {
		static readonly HttpClient client = new HttpClient();
		readonly CancellationTokenSource cancel = new CancellationTokenSource();
		readonly Task<byte[]> download;
		public readonly string url;

		public WWW(string url) {
			this.url = url;
			download = client.GetByteArrayAsync(url, cancel.Token);
		}
		public bool isDone { get { return download.IsCompleted; } }
		public float progress { get { return isDone ? 1f : 0f; } }
		public byte[] bytes { get { return download.IsCompletedSuccessfully ? download.Result : new byte[0]; } }
		public int bytesDownloaded { get { return bytes.Length; } }
		public string text { get { return Encoding.UTF8.GetString(bytes); } }
		public string error { get { return download.IsFaulted ? download.Exception.InnerException.Message : null; } }
		public Texture2D texture { get { Texture2D t = new Texture2D(2, 2); t.LoadImage(bytes); return t; } }
		public void LoadImageIntoTexture(Texture2D tex) { tex.LoadImage(bytes); }
		/// <summary>Cancels the request if it is still running.</summary>
		public void Dispose() { cancel.Cancel(); }
	}
}
