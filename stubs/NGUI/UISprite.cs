// Stand-in for NGUI's sprites (UIBasicSprite, UISprite, UITexture), UIAtlas, UISpriteData and
// UISpriteAnimation: a sprite keeps its atlas, sprite name and flip. The art is missing, so an atlas
// lists no sprites: a sprite measures as its widget, and an animation finds no frames.
using UnityEngine;

public class UIBasicSprite : UIWidget
{
    public enum Flip { Nothing, Horizontally, Vertically, Both }

    public Flip flip;
}

public class UISprite : UIBasicSprite
{
    public string spriteName;

    public UIAtlas atlas { get; set; }
    public override Material material { get { return atlas != null ? atlas.spriteMaterial : null; } }
    public override Texture mainTexture { get { return material != null ? material.mainTexture : null; } }

    public UISpriteData GetAtlasSprite()
    {
        return atlas != null ? new UISpriteData { width = width, height = height } : null;
    }
}

public class UITexture : UIBasicSprite { }

public class UIAtlas : MonoBehaviour
{
    public Material spriteMaterial;
}

public class UISpriteData
{
    public int width;
    public int height;
}

public class UISpriteAnimation : MonoBehaviour
{
    public void RebuildSpriteList() { }
}
