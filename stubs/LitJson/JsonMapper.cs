// Hand-on for the game's bundled LitJson copy: passes ToJson/ToObject to the NuGet package LitJson 0.19.0.
namespace EvmeVanLitJson
{
	public static class JsonMapper
	{
		// LitJson 0.19 exports float and imports int/double into float itself: nothing to register.
		public static string ToJson(object obj) {
			return LitJson.JsonMapper.ToJson(obj);
		}

		// Empty or missing text gives the default value; malformed text throws.
		public static T ToObject<T>(string json) {
			if (string.IsNullOrWhiteSpace(json))
				return default(T);
			return LitJson.JsonMapper.ToObject<T>(json);
		}
	}
}
