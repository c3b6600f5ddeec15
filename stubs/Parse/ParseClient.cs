// Stand-in for the Parse client SDK: ParseClient set-up, the platform hooks behaviour and ParseException.
using System;
using UnityEngine;

namespace Parse
{
	public static class ParseClient
	{
		public class Configuration
		{
			public string ApplicationId { get; set; }
			public string WindowsKey { get; set; }
			public string Server { get; set; }
		}

		// Nothing to connect: the store is in-process.
		public static void Initialize(Configuration configuration) {
		}
	}

	public class ParseInitializeBehaviour : MonoBehaviour
	{
		// The SDK's main-thread hooks; the in-process store needs none.
		public static void startPlatformHooks(MonoBehaviour host) {
		}
	}

	public class ParseException : Exception
	{
		public enum ErrorCode
		{
			OtherCause = -1,
			ConnectionFailed = 100,
			ObjectNotFound = 101,
			ScriptFailed = 141,
			AccountAlreadyLinked = 208,
			InvalidSessionToken = 209
		}

		public ParseException(ErrorCode code, string message) : base(message) {
			Code = code;
		}

		public ErrorCode Code { get; private set; }
	}
}
