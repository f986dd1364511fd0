/*
 * Puts a round blob shadow under a target, reusing a child already of that name or loading a new
 * effect, and shows or hides it.
 */
using UnityEngine;

public class UnitShadow
{
    // 在角色腳下掛上圓形影子
    public GameObject SetGameObjectBlobShadow(GameObject target, bool enable)
    {
        if (null == target)
            return null;

        Transform old = target.transform.Find(GameDefine.ROLE_BLOBSHADOW);
        GameObject shadow = null != old ? old.gameObject : ResourceManager.Instance.GetEffect(GameDefine.ROLE_BLOBSHADOW);
        if (null != shadow)
        {
            shadow.name = GameDefine.ROLE_BLOBSHADOW;
            shadow.transform.parent = target.transform;
            shadow.transform.localPosition = Vector3.zero;
            shadow.SetActive(enable);
        }
        // Returns the target, not the shadow, and null only when the target is null.
        return target;
    }
}
