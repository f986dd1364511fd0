// Stand-in for the TextureScale utility script: Point rescales a texture's pixels by nearest neighbour.
using UnityEngine;

public static class TextureScale
{
    public static void Point(Texture2D tex, int newWidth, int newHeight)
    {
        int w = tex.width, h = tex.height;
        Color32[] src = tex.GetPixels32();
        Color32[] dst = new Color32[newWidth * newHeight];
        for (int y = 0; y < newHeight; y++)
            for (int x = 0; x < newWidth; x++)
                dst[y * newWidth + x] = src[y * h / newHeight * w + x * w / newWidth];
        tex.Resize(newWidth, newHeight);
        tex.SetPixels32(dst);
        tex.Apply();
    }
}
