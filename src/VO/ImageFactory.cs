/*
 * Builds a one-pixel, single-colour ARGB texture that callers stretch over a rectangle to draw a
 * flat fill.
 */
using UnityEngine;

namespace DallaNo
{
    public class ImageFactory
    {
        public static Texture2D CreateTexture(float r, float g, float b, float a)
        {
            Texture2D pix = new Texture2D(1, 1, TextureFormat.ARGB32, false);

            pix.SetPixel(0, 0, new Color(r, g, b, a));
            pix.Apply();

            return pix;
        }
    }
}
