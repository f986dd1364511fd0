/*
 * Base for temporary changes: Save(t) starts a timer of t seconds and activates the object, and
 * once Update sees the time run out it calls the subclass's Restore and destroys this component.
 */
using UnityEngine;

public abstract class ChangeAndRestore : MonoBehaviour {
    //执行时间
    private float existTime = 0.0f;
    //执行时间
    private float elapsedTime = 0.0f;
    //中断
    public abstract void Restore();
    public virtual bool Save(float t)
    {
        if (t <= 0.0f)
        {
            return false;
        }
        //设置执行时间
        existTime = t;
        //执行时间初始化
        elapsedTime = 0.0f;
        gameObject.SetActive(true);

        return true;
    }

    public void Update()
    {
        //执行时间增量
        elapsedTime += Time.deltaTime;
        //若执行时间大于等于设置时间 则将此实例恢复，并且销毁此实例
        if (elapsedTime >= existTime)
        {
            Restore();
            Object.DestroyObject(this);
        }
    }
}
