// Stand-in for the 2D Toolkit (tk2d) plug-in: sprite, sprite collection, mask and resource loader.
using UnityEngine;

/// <summary>Stand-in for tk2d's sprite: holds its colour, scale and sprite; draws nothing.</summary>
public class tk2dSprite : MonoBehaviour
{
    public Color color = Color.white;
    public Vector3 scale = Vector3.one;

    /// <summary>The collection of the current sprite (set by SetSprite).</summary>
    public tk2dSpriteCollectionData Collection { get; private set; }

    /// <summary>Name of the current sprite in its collection.</summary>
    public string spriteName { get; private set; }

    /// <summary>Switches to the named sprite of another collection.</summary>
    public void SetSprite(tk2dSpriteCollectionData newCollection, string name)
    {
        Collection = newCollection;
        spriteName = name;
    }
}

/// <summary>Stand-in for tk2d's sprite collection asset (no images here).</summary>
public class tk2dSpriteCollectionData : MonoBehaviour
{
}

/// <summary>Stand-in for tk2d's UI mask: a component with no data the game reads.</summary>
public class tk2dUIMask : MonoBehaviour
{
}

/// <summary>Stand-in for tk2d's resource system.</summary>
public static class tk2dSystem
{
    /// <summary>The asset registered under that name (Resources.Load), or null.</summary>
    public static T LoadResourceByName<T>(string name) where T : Object
    {
        return Resources.Load<T>(name);
    }
}
