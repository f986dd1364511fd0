/*
 * Sequencer event that, while active, makes targetCamera the only enabled camera apart from those
 * on the UI layer. FireEvent disables and remembers every other enabled camera. EndEvent turns the
 * target off and re-enables the remembered cameras.
 */
using UnityEngine;
using System.Collections.Generic;
using WellFired;

[USequencerEvent("Telsalia/切換Camera")]
[USequencerFriendlyName("切換Camera")]
public class CameraSwitchEvent : USEventBase
{
    public Camera targetCamera;

    /// <summary>
    /// Filled by FireEvent and emptied by EndEvent, so only cameras this event disabled are
    /// restored.
    /// </summary>
    List<Camera> turnOffCamera = new List<Camera>();

    public override void FireEvent()
    {
       
        foreach (Camera camera in Camera.allCameras)
        {
            if (camera.gameObject.layer == LayerManager.GetLayerUI())
                continue;

            if (camera.enabled)
            {
               
                turnOffCamera.Add(camera);
                camera.enabled = false;
                // The depth texture mode stays Depth after EndEvent, which restores only the
                // enabled flag.
                camera.depthTextureMode = DepthTextureMode.Depth;
                
            }
        }

       
        if (null != targetCamera)
        {
            targetCamera.enabled = true;
        }
    }

    public override void EndEvent()
    {
        if (null != targetCamera)
        {
            // The target is disabled before the list is restored. A target that was already
            // enabled at FireEvent is therefore in the list and ends up enabled again.
            targetCamera.enabled = false;
        }

        foreach (Camera camera in turnOffCamera)
        {
            camera.enabled = true;
        }
        turnOffCamera.Clear();
    }

    public override void ProcessEvent(float runningTime)
    {

    }
}
