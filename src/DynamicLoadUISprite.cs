/*
 * On Awake, replaces an attached UISprite's atlas with ResourceManager's atlas of the same name.
 */
using UnityEngine;

public class DynamicLoadUISprite : MonoBehaviour
{
    void Awake()
    {
        UISprite sprite = GetComponent<UISprite>();
        if (null != sprite)
        {
            string name = string.Empty;
            if(sprite.atlas != null){
                sprite.atlas = ResourceManager.Instance.GetAtlas(sprite.atlas.name, true);
            }
        }
    }
}
