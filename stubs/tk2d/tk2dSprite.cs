// Stand-in for the 2D Toolkit (tk2d) plugin's sprites: sprite collections, sprites, clipped sprites
// and the sprite animator. No meshes are built; a sprite keeps its collection, sprite id, color and
// scale, a clipped sprite its clip rect, and the animator steps its clip's frames over time.
using System;
using UnityEngine;

// A collection: the sprite names, in id order.
public class tk2dSpriteCollectionData : MonoBehaviour
{
	public string[] spriteNames = new string[0];
}

[RequireComponent(typeof(MeshRenderer))]
public class tk2dBaseSprite : MonoBehaviour
{
	[SerializeField] protected tk2dSpriteCollectionData collection;
	[SerializeField] protected int _spriteId;
	[SerializeField] protected Color _color = Color.white;
	[SerializeField] protected Vector3 _scale = Vector3.one;

	public tk2dSpriteCollectionData Collection { get => collection; set => collection = value; }
	public int spriteId { get => _spriteId; set => _spriteId = Mathf.Clamp(value, 0, collection.spriteNames.Length - 1); }
	public Color color { get => _color; set => _color = value; }
	public Vector3 scale { get => _scale; set => _scale = value; }
	public bool SetSprite(string spriteName)
	{
		int id = Array.IndexOf(collection.spriteNames, spriteName);
		if (id != -1) spriteId = id;
		else Debug.LogError("SetSprite - Sprite not found in collection: " + spriteName);
		return id != -1;
	}

	public bool SetSprite(tk2dSpriteCollectionData newCollection, string spriteName)
	{
		collection = newCollection;
		return SetSprite(spriteName);
	}
}

public class tk2dSprite : tk2dBaseSprite { }

// The part of the sprite shown, in 0..1 of its size.
public class tk2dClippedSprite : tk2dBaseSprite
{
	[SerializeField] protected Rect _clipRect = new Rect(0, 0, 1, 1);
	public Rect ClipRect { get => _clipRect; set => _clipRect = value; }
}

// A clip: sprite names of the sprite's collection shown at fps; a clip that does not loop stops on
// its last frame after frames.Length / fps seconds. Play() plays the current or else the first clip.
[Serializable]
public class tk2dSpriteAnimationClip
{
	public string name;
	public string[] frames;
	public float fps = 30;
	public bool loop;
}

public class tk2dSpriteAnimator : MonoBehaviour
{
	public tk2dSpriteAnimationClip[] clips = new tk2dSpriteAnimationClip[0];
	tk2dSpriteAnimationClip current;
	float clipTime;

	public bool IsPlaying(string name) => current != null && current.name == name;

	public void Play() => Play(current ?? clips[0]);
	public void Play(string name) => Play(Array.Find(clips, c => c.name == name));
	void Play(tk2dSpriteAnimationClip clip)
	{
		current = clip;
		clipTime = 0;
		ShowFrame(0);
	}
	public void Stop() => current = null;

	void Update()
	{
		if (current == null) return;
		clipTime += Time.deltaTime;
		int f = (int)(clipTime * current.fps);
		if (f >= current.frames.Length)
		{
			if (!current.loop) { ShowFrame(current.frames.Length - 1); current = null; return; }
			f %= current.frames.Length;
		}
		ShowFrame(f);
	}

	void ShowFrame(int f)
	{
		if (current.frames.Length > 0) GetComponent<tk2dBaseSprite>().SetSprite(current.frames[f]);
	}
}
