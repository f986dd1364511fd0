/*
 * Plays the motions set in data (the first only for PlayMotionType.single): each actor moves to
 * nextLayer and plays its act; the environment named is loaded for them and currentCamera is off
 * meanwhile. When the last act is done the state fades to black, clears data and pops.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GameFramework;

public class PlayMotionState : EOA4ScenesState
{
    private const float FADE_TIME = 0.5f;

    public List<motionData> data = new List<motionData>();
    public string environment;
    public Camera currentCamera;
    public int nextLayer;
    public PlayMotionType type;

    public PlayMotionState(string name, string sceneName, GameApplication gameApplication)
        : base(name, sceneName, gameApplication)
    {
    }

    public override void begin()
    {
        base.begin();
        gameApplication.StartCoroutine(PlayMotions());
    }

    private IEnumerator PlayMotions()
    {
        GameObject env = string.IsNullOrEmpty(environment) ? null : ResourceManager.Instance.GetFightObject(environment);
        if (env != null)
            LayerSwitch.changeLayer(env, nextLayer, true);
        if (currentCamera != null)
            currentCamera.enabled = false;

        gameApplication.StartToFade(null, 1f, 0f, FADE_TIME, null);

        int count = type == PlayMotionType.single ? Mathf.Min(1, data.Count) : data.Count;
        for (int i = 0; i < count; i++)
        {
            GameObject actor = data[i].sourceActor;
            if (actor == null)
                continue;

            LayerSwitch.changeLayer(actor, nextLayer, true);
            actor.SetActive(true);

            M_ActProcessor processor = ActSystem.Instance.GetActProcessor(ResourceManager.Instance.GetActData(data[i].actName), actor);
            while (processor != null && processor.enabled)
                yield return null;

            if (i < count - 1)
                actor.SetActive(false);
        }

        gameApplication.StartToFade(null, 0f, 1f, FADE_TIME, null);
        yield return new WaitForSeconds(FADE_TIME);

        if (env != null)
            Object.Destroy(env);
        if (currentCamera != null)
            currentCamera.enabled = true;
        data.Clear();

        if (gameApplication.GetCurrentGameState() == this)
            PopState();
        gameApplication.StartToFade(null, 1f, 0f, FADE_TIME, null);
    }
}
