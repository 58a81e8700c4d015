/*
 * Rotates a texture a quarter turn into a new texture of swapped size, remapping the pixel array
 * through a shared static angle.
 */
using UnityEngine;

public class TextureRotator : MonoBehaviour
{
    static int rotationDegrees;

    public static Texture2D Rotate(Texture2D sourceTex, int orientation)
    {
        rotationDegrees = orientation;
        Texture2D texRotated = new Texture2D(sourceTex.height, sourceTex.width,sourceTex.format,false);
        Color32[] pix = sourceTex.GetPixels32();
        pix = RotateTextureGrid(pix, sourceTex.width, sourceTex.height);
        texRotated.SetPixels32(pix);
        texRotated.Apply();
        return texRotated;
    }

    static Color32[] RotateTextureGrid(Color32[] tex, int wid, int hi)
    {
        Color32[] outTex = new Color32[wid * hi];
       
        // Only -90 and 90 move pixels; any other angle returns the array with every colour at its
        // default. For a 3x2 source, pixel (i 0, j 0) lands at index 1 for -90 and at index 4 for
        // 90.
        if (rotationDegrees == -90)
        {
            for (int j = 0; j < hi; ++j)
                for (int i = 0; i < wid; ++i)
                {
                    outTex[(hi - 1) - j + i * hi] = tex[i + j * wid];
                }
        }
        else if (rotationDegrees == 90)
        {
            for (int j = 0; j < hi; ++j)
                for (int i = 0; i < wid; ++i)
                {
                    outTex[j + ((wid - 1) - i) * hi] = tex[i + j * wid];
                }
        }
        return outTex;
    }
}
