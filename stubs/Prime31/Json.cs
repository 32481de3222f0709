// Stands in for Prime31's Json helper, which can't be had here; the work is handed on to Newtonsoft.Json.
using Newtonsoft.Json;

namespace Prime31 {
	public static class Json {
		public static string encode(object obj) {
			return JsonConvert.SerializeObject(obj);
		}

		/// <summary>Null on empty or malformed input.</summary>
		public static T decode<T>(string json) where T : class {
			if (string.IsNullOrEmpty(json)) return null;
			try {
				return JsonConvert.DeserializeObject<T>(json);
			}
			catch (JsonException) {
				return null;
			}
		}
	}
}
