/*
 * Each time it is enabled, gives its camera a depth texture. Once CameraControl exists with an
 * ImageEffect prefab, it copies that prefab's components onto this object a single time.
 */
using UnityEngine;

public class CloneImageEffect : MonoBehaviour
{
    private bool created = false;

    void Awake()
    {
        // Clears only the touch-effect bit and keeps the rest of the existing mask.
        camera.cullingMask &= ~(1 << LayerManager.GetLayerTouchEffect());
    }

    void OnEnable()
    {
        if (camera)
        {
            camera.depthTextureMode = DepthTextureMode.Depth;
        }

        if (created)
        {
            return;
        }

        if (null != CameraControl.instance && null!= CameraControl.instance.ImageEffect)
        {
            GameObject imageEffect = GameObject.Instantiate(CameraControl.instance.ImageEffect) as GameObject;
            Component[] comps = imageEffect.GetComponentsInChildren<Component>();
            foreach (Component comp in comps)
            {
                if (typeof(Transform) != comp.GetType() && typeof(Camera)!=comp.GetType())
                {
                    Utility.CopyComponent(comp, this.gameObject);
                }
            }
            GameObject.Destroy(imageEffect);

            // Set only after a copy, so enables that happen before CameraControl is ready try
            // again later.
            created = true;
        }
    }
}
