using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A named set of UI sprites on a window (icons by id). A name it does not hold gets a blank
/// sprite of that name, so a missing icon shows empty rather than failing.
/// </summary>
public class SpriteAtlas : MonoBehaviour
{
    public List<Sprite> sprites = new List<Sprite>();

    public Sprite GetSprite(string name)
    {
        for (int i = 0; i < sprites.Count; i++)
        {
            if (sprites[i] != null && sprites[i].name == name)
                return sprites[i];
        }

        Sprite blank = new Sprite();
        blank.name = name;
        return blank;
    }
}
