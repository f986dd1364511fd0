/*
 * Swaps a UISprite's sprite for a set time and then puts the original back. ChangeSprite reuses or
 * adds one SpriteSetRestore, calls Save to capture the sprite and restart the timer, then sets the
 * new name. The base Update later calls Restore and removes the component.
 */
using UnityEngine;

public class SpriteSetRestore : ChangeAndRestore {
    //最后使用的sprite名字
    private string m_orgSprite;
    public SpriteSetRestore()
    {
        m_orgSprite = null;
    }

    public override bool Save(float t)
    {
        UISprite sprite = gameObject.GetComponent<UISprite>();
        if (sprite == null)
        {
            return false;
        }

        base.Save(t);

        //保存最后使用Sprite的名字
        if (m_orgSprite == null)
        {
            // Captured only once per component, so a second change before the timer ends keeps the
            // first original. A sprite changed to B and then to C returns to A after the second
            // time.
            m_orgSprite = sprite.spriteName;
        }

        return true;
    }

    public override void Restore()
    {
        UISprite sprite = GetComponent<UISprite>();
        //恢复最后使用的Sprite
        sprite.spriteName = m_orgSprite;
    }

    public static bool ChangeSprite(GameObject obj, float time, string spritePath)
    {
        if (obj == null || time <= 0f)
        {
            return false;
        }

        UISprite sprite = obj.GetComponent<UISprite>();
        if (sprite == null)
        {
            return false;
        }
        SpriteSetRestore reSpri = obj.GetComponent<SpriteSetRestore>();
        if (reSpri == null)
        {
            // After Restore the component is destroyed, so the next change adds a fresh one that
            // captures whatever sprite is current at that point.
            reSpri = obj.AddComponent<SpriteSetRestore>();
        }
        //只允许一个SpriteSetRestore的实例，且恢复时的sprite为当前改变之前的sprite，如果连续两次改变一个sprite时候，不保存当前的控件，即：
        /************************************************
		 * 例如原始是zhujue_icon_ziti，改变两次为zhujue_icon_on_ziti
		 * 如果不判断控件上一次状态是否为改变也保存，那么结果为（其中1秒后改回状态）
		 * 改变第一次，保存zhujue_icon_ziti，1秒后改回zhujue_icon_ziti
		 * 改变第二次，保存zhujue_icon_on_ziti，1秒后改回zhujue_icon_on_ziti
		 * 因此，上面的逻辑是错的
		 * 即保存当前图片前要先判断这个图片是否被保存过了
         ***********************************************/
        if (false == reSpri.Save(time))
        {
            return false;
        }
        sprite.spriteName = spritePath;

        return true;
    }
}
