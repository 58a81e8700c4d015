/*
 * Builds a sprite covering a whole texture, with a given pivot or one centred at (0.5, 0.5).
 */
using UnityEngine;

public static class SpriteCreator
{
    public static Sprite Create(Texture2D tex, Vector2 pivot)
    {
        return Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), pivot);
    }
    public static Sprite Create(Texture2D tex)
    {
        return Create(tex, new Vector2(.5f, .5f));
    }
}
