/*
 * Runs a stage. stageGUID and questGUID must be set before begin, which records this state's name
 * in the game data, hides the first camera found under the application object and starts the stage
 * system with the current party. end stops the stage and shows that camera again.
 */
using UnityEngine;
using GameFramework;

public class StageState : EOA4ScenesState
{
    public int stageGUID;
    public int questGUID;

    public StageState(string name, string sceneName, GameApplication gameApplication)
        : base(name, sceneName, gameApplication)
    {

    }

    public override void begin()
    {
        Debug.Log("StageState BEGIN");

        base.begin();


        gameApplication.m_GameDataSystem.currentState = typeof(StageState).Name;

        Camera mainCamera = gameApplication.GetComponentInChildren<Camera>();
        if (null != mainCamera)
        {
            mainCamera.gameObject.SetActive(false);
        }

        gameApplication.m_StageSystem.Start(
            gameApplication,
            stageGUID,
            questGUID,
            gameApplication.m_GameDataSystem.GetRolesInParty());
    }

    public override void end()
    {

        Debug.Log("StageState END");

        gameApplication.m_StageSystem.Stop();

        Camera mainCamera = gameApplication.GetComponentInChildren<Camera>();
        if (null != mainCamera)
        {
            mainCamera.gameObject.SetActive(true);
        }
    }
}
