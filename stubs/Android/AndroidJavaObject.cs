// Stand-in for the Android device behind the native plug-in: prints what the phone shows and returns dialog answers as the native side does.
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
	public class AndroidJavaObject
	{
		public AndroidJavaObject(string className, params object[] args) {
		}

		public void Call(string methodName, params object[] args) {
			AndroidDevice.Call(methodName, args);
		}

		public T Call<T>(string methodName, params object[] args) {
			object _result = AndroidDevice.Call(methodName, args);
			return _result is T ? (T)_result : default(T);
		}
	}

	public static class AndroidDevice
	{
		public class Dialog
		{
			public string Title, Body, Yes, No, Target;
		}

		public class Notification
		{
			public string Title, Message, Key;
			public long Seconds;
			public int Id;
		}

		// The dialog on screen, waiting for an answer.
		public static Dialog OpenDialog;
		public static readonly List<Notification> Notifications = new List<Notification>();

		internal static object Call(string _method, object[] _args) {
			switch (_method) {
			case "callDialog":
				OpenDialog = new Dialog { Title = (string)_args[0], Body = (string)_args[1], Yes = (string)_args[2], No = (string)_args[3], Target = (string)_args[4] };
				Debug.Log("[Phone] dialog \"" + OpenDialog.Title + "\": " + OpenDialog.Body + (OpenDialog.Yes != null ? " [yes: " + OpenDialog.Yes + "]" : "") + (OpenDialog.No != null ? " [no: " + OpenDialog.No + "]" : ""));
				break;
			case "callToast":
				Debug.Log("[Phone] toast: " + _args[0]);
				break;
			case "callShareDialog":
				Debug.Log("[Phone] share sheet \"" + _args[0] + "\": " + _args[1] + " [" + _args[2] + "]");
				break;
			case "setNotification":
				Notification _note = new Notification { Title = (string)_args[0], Message = (string)_args[1], Seconds = (long)_args[2], Key = (string)_args[3], Id = (int)_args[4] };
				Notifications.RemoveAll(_n => _n.Id == _note.Id);
				Notifications.Add(_note);
				Debug.Log("[Phone] notification #" + _note.Id + " in " + _note.Seconds + " s: " + _note.Title + " - " + _note.Message);
				break;
			case "ClearNotifications":
				if (_args.Length == 0)
					Notifications.Clear();
				else
					Notifications.RemoveAll(_n => _n.Id == (int)_args[0]);
				Debug.Log("[Phone] notifications cleared" + (_args.Length == 0 ? "" : " #" + _args[0]));
				break;
			case "GetCurrentLanguage":
				return CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
			case "GetKeyHash":
			case "GetInstallSource":
				return string.Empty;
			}
			return null;
		}

		// The player taps yes or no (a one-button dialog takes either as its button); the answer goes
		// to the object the call named, as the native side's UnitySendMessage does. False if no dialog is open.
		public static bool AnswerDialog(bool yes) {
			Dialog _dialog = OpenDialog;
			if (_dialog == null)
				return false;
			OpenDialog = null;
			if (yes && _dialog.Yes == null)
				yes = false;
			else if (!yes && _dialog.No == null)
				yes = true;
			Debug.Log("[Phone] dialog answered: " + (yes ? _dialog.Yes : _dialog.No));
			GameObject _target = GameObject.Find(_dialog.Target);
			if (_target != null)
				_target.SendMessage(yes ? "onDialogReturnedYes" : "onDialogReturnedNo");
			return true;
		}
	}
}
