// Stand-in for the tk2d sprite components: blank sprites that hold their collection, sprite name, colour, scale, size and clip rect.
using UnityEngine;

public abstract class tk2dBaseSprite : MonoBehaviour {
	public tk2dSpriteCollectionData collection;
	public string spriteName;
	public Color color = Color.white;
	public Vector3 scale = Vector3.one;

	public bool SetSprite(string name) {
		spriteName = name;
		return true;
	}

	public bool SetSprite(tk2dSpriteCollectionData newCollection, string name) {
		collection = newCollection;
		return SetSprite(name);
	}

	// Blank art: every sprite is a unit square in local space, times its scale.
	public virtual Bounds GetBounds() {
		return new Bounds(Vector3.zero, new Vector3(Mathf.Abs(scale.x), Mathf.Abs(scale.y), 0f));
	}
}

public class tk2dSprite : tk2dBaseSprite {
}

public class tk2dSlicedSprite : tk2dBaseSprite {
	public Vector2 dimensions = new Vector2(50f, 50f);
}

public class tk2dClippedSprite : tk2dBaseSprite {
	public Rect ClipRect = new Rect(0f, 0f, 1f, 1f);
}

// Plays a clip by name; with blank art a clip has no frames, so it only records which clip runs.
public class tk2dSpriteAnimator : MonoBehaviour {
	public string clipName;

	public void Play() {
		Play(clipName);
	}

	public void Play(string name) {
		clipName = name;
	}
}

public class tk2dSpriteCollectionData : MonoBehaviour {
	public string spriteCollectionName;
}

public class tk2dFontData : MonoBehaviour {
	public float lineHeight = 1f;
}
