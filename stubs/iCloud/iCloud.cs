// Stand-in for the iCloud key-value store plug-in: the change notice the save code handles, raised by the host or a test.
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

	public static void RaiseExternalChange(iCloudDataChanged _changed) {
		if (onExternalChange != null)
			onExternalChange(_changed);
	}
}
