/*
 * Each helper reads the whole vector, replaces one axis and writes the vector back.
 */
using UnityEngine;

// Sets one component of a transform's position, keeping the other two.
public static class TransformExtension
{
	public static void SetLocalX(this Transform _t, float _x) {
		// Vector3 is a struct, so localPosition must be assigned whole.
		Vector3 _p = _t.localPosition;
		_t.localPosition = new Vector3(_x, _p.y, _p.z);
	}

	public static void SetLocalY(this Transform _t, float _y) {
		Vector3 _p = _t.localPosition;
		_t.localPosition = new Vector3(_p.x, _y, _p.z);
	}

	public static void SetLocalZ(this Transform _t, float _z) {
		Vector3 _p = _t.localPosition;
		_t.localPosition = new Vector3(_p.x, _p.y, _z);
	}

	/// <summary>
	/// Works on the world position, unlike the local setters.
	/// </summary>
	public static void SetZ(this Transform _t, float _z) {
		Vector3 _p = _t.position;
		_t.position = new Vector3(_p.x, _p.y, _z);
	}
}
