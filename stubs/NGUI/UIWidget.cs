// Stand-in for NGUI's UIRect, UIWidget and UIPanel: they keep their colour, alpha, depth, size and clip
// region. Nothing is drawn, so a widget has no draw call and nothing to rebuild.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    public abstract float alpha { get; set; }
}

public class UIWidget : UIRect
{
    public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

    public Color color = Color.white;
    public int depth;
    public int width = 100;
    public int height = 100;

    public override float alpha { get { return color.a; } set { color.a = value; } }
    public virtual Material material { get; set; }
    public virtual Texture mainTexture { get; set; }
    public UIDrawCall drawCall { get { return null; } }

    public void SetDirty() { }
}

public class UIDrawCall : MonoBehaviour
{
    public Material baseMaterial;
    public Material dynamicMaterial;
}

public class UIPanel : UIRect
{
    public int depth;
    public Vector4 baseClipRegion;
    public Vector2 clipOffset;
    float mAlpha = 1f;

    public override float alpha { get { return mAlpha; } set { mAlpha = value; } }
}
