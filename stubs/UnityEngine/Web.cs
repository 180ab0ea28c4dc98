// Stand-in for the game engine's web request (WWW, over HttpClient with the system's proxy
// settings, and file:// reads), JsonUtility (over System.Text.Json, fields included) and the
// real-time wait a coroutine yields.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WaitForSecondsRealtime
	{
		public float seconds;

		public WaitForSecondsRealtime(float time) { seconds = time; }
	}

	public class WWW : IDisposable
	{
		static HttpClient client;
		static readonly System.Collections.Generic.List<Task> pending = new System.Collections.Generic.List<Task>();
		readonly Task request;
		byte[] data;
		string failure;

		public string url { get; private set; }

		public WWW(string url)
		{
			this.url = url;
			request = Task.Run(() => Fetch());
			lock (pending) pending.Add(request);
		}

		/// <summary>Lets every request started so far finish, so none answers into a later scene.</summary>
		internal static void Settle()
		{
			Task[] all;
			lock (pending) { all = pending.ToArray(); pending.Clear(); }
			Task.WaitAll(all);
		}

		async Task Fetch()
		{
			try
			{
				if (url.StartsWith("file://"))
				{
					data = File.ReadAllBytes(url.Substring("file://".Length));
					return;
				}
				if (client == null) client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
				using (HttpResponseMessage response = await client.GetAsync(url))
				{
					data = await response.Content.ReadAsByteArrayAsync();
					if (!response.IsSuccessStatusCode) failure = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				failure = e.Message;
			}
		}

		internal void Wait() { request.Wait(); }

		public bool isDone { get { return request.IsCompleted; } }

		public string error { get { return failure; } }

		public byte[] bytes { get { return data; } }

		public string text { get { return data == null ? string.Empty : Encoding.UTF8.GetString(data); } }

		public Texture2D texture
		{
			get
			{
				Texture2D texture = new Texture2D();
				texture.LoadImage(data);
				return texture;
			}
		}

		/// <summary>Lets go of the downloaded data.</summary>
		public void Dispose() { data = null; }
	}

	public static class JsonUtility
	{
		static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

		public static T FromJson<T>(string json) { return JsonSerializer.Deserialize<T>(json, options); }

		public static string ToJson(object obj) { return JsonSerializer.Serialize(obj, obj.GetType(), options); }
	}
}
