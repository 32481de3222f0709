// Stands in for Unity's WWW, WWWForm and Resources (UnityEngine), which can't be had here: WWW does
// real HTTP (synchronously, done when a coroutine yields it) and Resources reads the folder copied
// from src/Resources.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;

namespace UnityEngine {
	public class WWW : YieldInstruction, IDisposable {
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		public string text = string.Empty;
		public string error;
		HttpResponseMessage response;

		public WWW(string url) : this(url, null, null) {
		}

		public WWW(string url, byte[] postData, Dictionary<string, string> headers) {
			try {
				HttpRequestMessage request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
				if (postData != null) request.Content = new ByteArrayContent(postData);
				if (headers != null) {
					foreach (KeyValuePair<string, string> header in headers) {
						if (header.Key == "Content-Type") request.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(header.Value);
						else request.Headers.TryAddWithoutValidation(header.Key, header.Value);
					}
				}
				response = client.Send(request);
				text = new StreamReader(response.Content.ReadAsStream(), Encoding.UTF8).ReadToEnd();
				if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
			}
			catch (Exception e) {
				error = e.Message;
			}
		}

		/// <summary>Releases the download.</summary>
		public void Dispose() {
			if (response != null) response.Dispose();
			response = null;
		}

		public static string EscapeURL(string s) {
			return WebUtility.UrlEncode(s);
		}

		public static string UnEscapeURL(string s) {
			return WebUtility.UrlDecode(s);
		}
	}

	public class WWWForm {
		readonly List<string> fields = new List<string>();

		public void AddField(string fieldName, string value) {
			fields.Add(Uri.EscapeDataString(fieldName) + "=" + Uri.EscapeDataString(value ?? string.Empty));
		}

		public void AddField(string fieldName, int i) {
			AddField(fieldName, i.ToString());
		}

		public byte[] data {
			get { return Encoding.UTF8.GetBytes(string.Join("&", fields)); }
		}
	}

	public class AsyncOperation : YieldInstruction {
	}

	public class ResourceRequest : AsyncOperation {
		public Object asset;
	}

	public class TextAsset : Object {
		public string text;
	}

	public class Texture : Object {
	}

	public class Texture2D : Texture {
	}

	public static class Resources {
		public static string folder = Path.Combine(AppContext.BaseDirectory, "Resources");

		public static T Load<T>(string path) where T : Object {
			return (T)Load(path, typeof(T));
		}

		/// <summary>The file of that name, whatever its extension, as a TextAsset, Texture2D or Material.</summary>
		public static Object Load(string path, Type type) {
			string directory = Path.Combine(folder, Path.GetDirectoryName(path));
			if (!Directory.Exists(directory)) return null;
			string[] files = Directory.GetFiles(directory, Path.GetFileName(path) + ".*");
			if (files.Length == 0) return null;
			Object asset;
			// Only a TextAsset gets the file's contents. A Material or Texture2D holds just the
			// name, and any other type also yields a Texture2D, whereas Unity loads the real asset
			// or gives null for a mismatched type.
			if (type == typeof(TextAsset)) asset = new TextAsset { text = File.ReadAllText(files[0]) };
			else if (type == typeof(Material)) asset = new Material();
			else asset = new Texture2D();
			asset.name = Path.GetFileName(path);
			return asset;
		}

		public static ResourceRequest LoadAsync<T>(string path) where T : Object {
			// The request holds its asset at once, whereas in Unity the asset is ready only when
			// the request completes.
			return new ResourceRequest { asset = Load(path, typeof(T)) };
		}
	}
}
