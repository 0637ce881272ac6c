// Stand-in for the Unity engine (not Unity itself): WWW, a real HTTP GET through HttpClient. See
// README.md.
using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	/// <summary>Downloads a URL; a coroutine that yields it waits until the download is done.</summary>
	public class WWW
	{
		private static readonly HttpClient client = new HttpClient();
		private readonly Task<byte[]> download;

		public WWW(string url) { download = Get(url); }

		private static async Task<byte[]> Get(string url)
		{
			using (HttpResponseMessage response = await client.GetAsync(url))
			{
				response.EnsureSuccessStatusCode();
				return await response.Content.ReadAsByteArrayAsync();
			}
		}

		public bool isDone { get { return download.IsCompleted; } }

		/// <summary>Null on success, else what failed.</summary>
		public string error { get { return !isDone ? null : download.IsFaulted ? download.Exception.GetBaseException().Message : null; } }
		public string text { get { return isDone && error == null ? System.Text.Encoding.UTF8.GetString(download.Result) : string.Empty; } }
		public Texture2D texture { get { return new Texture2D(isDone && error == null ? download.Result : new byte[0]); } }

		public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }
		public static string UnEscapeURL(string s) { return WebUtility.UrlDecode(s); }
	}
}
