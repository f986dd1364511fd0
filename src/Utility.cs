/*
 * Helpers of the screens and scenes: sprites change through the atlas loader (an empty atlas or
 * sprite name, or a texture-manager ID with no row, clears the sprite), textures through the texture
 * and material loaders; renderers are switched to a transparent shader; a component is copied onto
 * another object with its public fields; a language maps to its resource folder; a vector gives its
 * angle in degrees from the x axis, from 0 up to 360.
 */
using System.Reflection;
using UnityEngine;

public class Utility
{
    public static void ChangeAtlasSprite(UISprite sprite, string atlasName, string spriteName)
    {
        if (string.IsNullOrEmpty(atlasName) || string.IsNullOrEmpty(spriteName))
        {
            sprite.atlas = null;
            sprite.spriteName = string.Empty;
            return;
        }

        sprite.atlas = ResourceManager.Instance.GetAtlas(atlasName);
        sprite.spriteName = spriteName;
    }

    public static void ChangeAtlasSprite(UISprite sprite, int textureID)
    {
        TextureManagerDBF data = GameDataDB.TextureManagerDB.GetData(textureID);

        if (data == null)
            ChangeAtlasSprite(sprite, null, null);
        else
            ChangeAtlasSprite(sprite, data.AtlasName, data.TextureName);
    }

    public static void ChangeButtonSprite(UIButton button, string normalSprite, string hoverSprite, string pressedSprite, string disabledSprite, string atlasName)
    {
        ChangeAtlasSprite(button.GetComponentInChildren<UISprite>(), atlasName, normalSprite);

        button.normalSprite = normalSprite;
        button.hoverSprite = hoverSprite;
        button.pressedSprite = pressedSprite;
        button.disabledSprite = disabledSprite;
    }

    public static void ChangeTexture(UITexture texture, string textureName, string materialName)
    {
        texture.mainTexture = ResourceManager.Instance.GetTexture(textureName);

        if (!string.IsNullOrEmpty(materialName))
            texture.material = ResourceManager.Instance.GetMaterial(materialName);
    }

    public static void ChangeTransparentShader(Renderer[] renderers)
    {
        Shader shader = Shader.Find("Transparent/Diffuse");

        foreach (Renderer renderer in renderers)
        {
            foreach (Material material in renderer.materials)
                material.shader = shader;
        }
    }

    public static void CopyComponent(Component original, GameObject destination)
    {
        System.Type type = original.GetType();
        Component copy = destination.AddComponent(type);

        foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
            field.SetValue(copy, field.GetValue(original));
    }

    public static string LanguageTypeToFolderString(ENUM_LanguageType language)
    {
        switch (language)
        {
            case ENUM_LanguageType.TraditionalChinese: return "zh_TW";
            case ENUM_LanguageType.SimplifiedChinese: return "zh_CN";
            case ENUM_LanguageType.Japanese: return "ja_JP";
            case ENUM_LanguageType.English: return "en_US";
            default: return string.Empty;
        }
    }

    public static float VectorToAngle(Vector2 vector)
    {
        float angle = Mathf.Atan2(vector.y, vector.x) * Mathf.Rad2Deg;
        return angle < 0f ? angle + 360f : angle;
    }
}
