using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The sprites of one atlas, looked up by name. Names holds sprites that have no art of their own:
/// each is answered with a blank sprite of that name, made once.
/// </summary>
public class GameSpriteAtlas : MonoBehaviour
{
    public List<Sprite> Sprites = new List<Sprite>();
    public List<string> Names = new List<string>();

    /// <summary>
    /// Null for a name the atlas does not hold.
    /// </summary>
    public Sprite GetSprite(string name)
    {
        var sprite = Sprites.Find(s => s != null && s.name == name);
        if (sprite == null && Names.Contains(name))
        {
            sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero, 100);
            sprite.name = name;
            Sprites.Add(sprite);
        }
        return sprite;
    }
}
