// Stand-in for the iCloud key-value store plug-in: the change notice the save code handles, raised only by a test calling RaiseExternalChange (the host has no command for it).
using System;

public enum iCloudChangeReason
{
	iCloudServerChange,
	iCloudAccountChange
}

public class iCloudString
{
	public string key;
	public string newValue;
}

public class iCloudDataChanged
{
	public iCloudChangeReason Reason;
	public iCloudString[] ChangedValues;
}

public static class iCloudStore
{
	public static event Action<iCloudDataChanged> onExternalChange;

	// Handlers of objects gone with an earlier engine run (an earlier app start in this process) are dropped.
	public static void RaiseExternalChange(iCloudDataChanged _changed) {
		if (onExternalChange == null)
			return;
		foreach (Action<iCloudDataChanged> _handler in onExternalChange.GetInvocationList()) {
			if (_handler.Target is UnityEngine.Object && (UnityEngine.Object)_handler.Target == null)
				onExternalChange -= _handler;
			else
				_handler(_changed);
		}
	}
}
