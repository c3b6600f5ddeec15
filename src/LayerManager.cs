/// <summary>
/// Tags of scene objects the code looks up.
/// </summary>
public static class LayerManager
{
	public const string tk2dUICameraTag = "tk2dUICamera";
}
