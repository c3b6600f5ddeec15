// Stand-in for the tk2d text mesh: holds the text it would draw, its colour, scale and font.
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour {
	public string text = "";
	public Color color = Color.white;
	public Vector3 scale = Vector3.one;
	public int maxChars = 16;
	public tk2dFontData font;

	// Each character is half a line height wide; lines split on '\n'.
	public Bounds GetEstimatedMeshBoundsForString(string str) {
		float lh = font != null ? font.lineHeight : 1f;
		string[] lines = (str ?? "").Split('\n');
		int longest = 0;
		foreach (string l in lines) {
			longest = Mathf.Max(longest, l.Length);
		}
		return new Bounds(Vector3.zero, new Vector3(longest * lh * 0.5f * scale.x, lines.Length * lh * scale.y, 0f));
	}
}
