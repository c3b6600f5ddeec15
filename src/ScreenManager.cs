using UnityEngine;

/// <summary>
/// Screen size for the UI slides (units of the UI's local positions: screen pixels).
/// </summary>
public class ScreenManager : MonoSingleton<ScreenManager>
{
	public float Width { get; private set; }
	public float Height { get; private set; }
	public float HalfWidth { get; private set; }
	// Top edge, measured from the screen centre.
	public float Top { get; private set; }

	protected override void init() {
		initScreenResolution();
	}

	public void initScreenResolution() {
		Width = Screen.width;
		Height = Screen.height;
		HalfWidth = Width / 2f;
		Top = Height / 2f;
	}
}
