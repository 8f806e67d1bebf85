// Stand-in for 2D Toolkit's sprites (tk2dBaseSprite, tk2dSprite, tk2dSlicedSprite, tk2dClippedSprite, sprite collections,
// tk2dSpriteFromTexture): sprite id, colour, scale and dimensions kept as values; bounds from a fixed 1x1 unit size.
using System.Collections.Generic;
using UnityEngine;

namespace tk2dRuntime
{
    // Present so that `using tk2dRuntime;` resolves; nothing of it is called.
    public interface ISpriteCollectionForceBuild { }
}

public class tk2dSpriteCollectionData : MonoBehaviour
{
    // Sprite names in id order; SetSprite(name) adds a name it does not know yet.
    public List<string> spriteNames = new List<string>();

    public bool IsValidSpriteId(int id) { return id >= 0; }

    public int GetSpriteIdByName(string name)
    {
        int id = spriteNames.IndexOf(name);
        if (id < 0) { spriteNames.Add(name); id = spriteNames.Count - 1; }
        return id;
    }
}

public class tk2dSpriteCollectionSize { }

public class tk2dBaseSprite : MonoBehaviour
{
    public enum Anchor { LowerLeft, LowerCenter, LowerRight, MiddleLeft, MiddleCenter, MiddleRight, UpperLeft, UpperCenter, UpperRight }

    // A sprite that was given no collection uses one shared collection without a game object.
    static tk2dSpriteCollectionData sharedCollection;

    [SerializeField] tk2dSpriteCollectionData collection;
    [SerializeField] int _spriteId;
    [SerializeField] Color _color = Color.white;
    [SerializeField] Vector3 _scale = Vector3.one;

    public tk2dSpriteCollectionData Collection
    {
        get
        {
            if (collection != null) return collection;
            return sharedCollection ?? (sharedCollection = new tk2dSpriteCollectionData());
        }
        set { collection = value; }
    }

    public int spriteId { get { return _spriteId; } set { _spriteId = value; } }
    public Color color { get { return _color; } set { _color = value; } }
    public Vector3 scale { get { return _scale; } set { _scale = value; } }

    public void SetSprite(int newSpriteId) { _spriteId = newSpriteId; }
    public void SetSprite(string spriteName) { _spriteId = Collection.GetSpriteIdByName(spriteName); }

    public void Build() { }

    // Local bounds: the sprite's size (1x1 units, or what a subclass says) times its scale, centred.
    public Bounds GetBounds()
    {
        var s = Size;
        return new Bounds(Vector3.zero, new Vector3(s.x * _scale.x, s.y * _scale.y, 0f));
    }

    protected virtual Vector2 Size { get { return new Vector2(1f, 1f); } }
}

public class tk2dSprite : tk2dBaseSprite { }

public class tk2dSlicedSprite : tk2dBaseSprite
{
    // Pixels; 50 pixels make one unit (the game's PixelsPerMeter).
    [SerializeField] Vector2 _dimensions = new Vector2(50f, 50f);

    public Vector2 dimensions { get { return _dimensions; } set { _dimensions = value; } }

    protected override Vector2 Size { get { return _dimensions / 50f; } }
}

public class tk2dClippedSprite : tk2dBaseSprite
{
    [SerializeField] Rect _clipRect = new Rect(0f, 0f, 1f, 1f);

    // The visible part of the sprite, 0..1 in each direction.
    public Rect ClipRect { get { return _clipRect; } set { _clipRect = value; } }

    public Vector2 clipTopRight
    {
        get { return new Vector2(_clipRect.x + _clipRect.width, _clipRect.y + _clipRect.height); }
        set { _clipRect = new Rect(_clipRect.x, _clipRect.y, value.x - _clipRect.x, value.y - _clipRect.y); }
    }

    protected override Vector2 Size { get { return new Vector2(_clipRect.width, _clipRect.height); } }
}

public class tk2dSpriteFromTexture : MonoBehaviour
{
    public Texture texture;
    public tk2dBaseSprite.Anchor anchor;

    // Makes the sprite for the texture: the object gets a tk2dSprite.
    public void Create(tk2dSpriteCollectionSize spriteCollectionSize, Texture texture, tk2dBaseSprite.Anchor anchor)
    {
        this.texture = texture;
        this.anchor = anchor;
        if (GetComponent<tk2dSprite>() == null) gameObject.AddComponent<tk2dSprite>();
    }
}
