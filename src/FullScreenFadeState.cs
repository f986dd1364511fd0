/*
 * Shows backgroundPic and fades it from 1 to 0 over duration, passing PopState as the completion
 * callback so the state removes itself; set both fields before pushing.
 */
using GameFramework;
using UnityEngine;

public class FullScreenFadeState : EOA4ScenesState
{
    public Texture2D backgroundPic;
    public float duration;

    public FullScreenFadeState(string name, string sceneName, GameApplication gameApplication)
        : base(name, sceneName, gameApplication)
    {
    }

    public override void begin()
    {
        base.begin();
		gameApplication.StartToFade(backgroundPic, 1, 0, duration, gameApplication.PopState);		//gameApplication.PopState is delegate
    }
}
