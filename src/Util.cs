using System;
using UnityEngine;
using EvmeVanLitJson;

// Small helpers: view loading, text meshes, JSON arrays and weighted picks.
public static class Util
{
	// A new instance of the popup view Resources/PopUp/<name>.
	public static GameObject getPopUp(string _name) {
		return (GameObject)UnityEngine.Object.Instantiate(Resources.Load("PopUp/" + _name));
	}

	// A new instance of the unlock view Resources/UnlockPopUp/<name>.
	public static GameObject getUnlockPopUp(string _name) {
		return (GameObject)UnityEngine.Object.Instantiate(Resources.Load("UnlockPopUp/" + _name));
	}

	// Sets the text and widens maxChars so the whole text shows.
	public static void Settk2dTextMesh(tk2dTextMesh _mesh, string _text) {
		if(_mesh.maxChars < _text.Length) {
			_mesh.maxChars = _text.Length;
		}
		_mesh.text = _text;
	}

	// The collection on the prefab at a Resources path, or null when there is none.
	public static tk2dSpriteCollectionData getSpriteDataFromPath(string _path) {
		GameObject _prefab = Resources.Load(_path) as GameObject;
		return _prefab != null ? _prefab.GetComponent<tk2dSpriteCollectionData>() : null;
	}

	public static tk2dFontData getFontDataFromPath(string _path) {
		GameObject _prefab = Resources.Load(_path) as GameObject;
		return _prefab != null ? _prefab.GetComponent<tk2dFontData>() : null;
	}

	// A JSON array of objects (LitJson: public members, enums as numbers); empty text gives null.
	public static T[] readData<T>(string _json) {
		return JsonMapper.ToObject<T[]>(_json);
	}

	// A random index, each drawn with odds in proportion to its weight.
	public static int Choose(int[] _weights) {
		int _total = 0;
		for(int i = 0; i < _weights.Length; i++) {
			_total += _weights[i];
		}
		int _roll = UnityEngine.Random.Range(0, _total);
		for(int i = 0; i < _weights.Length; i++) {
			if(_roll < _weights[i]) {
				return i;
			}
			_roll -= _weights[i];
		}
		return _weights.Length - 1;
	}

	public static void RemoveAt<T>(ref T[] _array, int _index) {
		T[] _result = new T[_array.Length - 1];
		Array.Copy(_array, 0, _result, 0, _index);
		Array.Copy(_array, _index + 1, _result, _index, _array.Length - _index - 1);
		_array = _result;
	}

	// The scale that fits the sprite's larger side to _size.
	public static Vector3 FishSpriteScaleRatio(tk2dBaseSprite _sprite, float _size) {
		Vector3 _scaled = _sprite.GetBounds().size;
		float _side = Mathf.Max(_scaled.x / Mathf.Abs(_sprite.scale.x), _scaled.y / Mathf.Abs(_sprite.scale.y));
		float _ratio = _size / _side;
		return new Vector3(_ratio, _ratio, 1f);
	}
}
