/*
 * Starts a new game with no GUI of its own: begin runs a coroutine that calls StartNewGame at once
 * and finishes without yielding a frame, and end only logs.
 */
using UnityEngine;
using System.Collections;

public class NewGameState : EOA4ScenesState
{
    public NewGameState(string name, string sceneName, GameFramework.GameApplication gameApplication)
        : base(name, sceneName, gameApplication)
    {

    }

    public override void begin()
    {
        Debug.Log("NewGameState BEGIN");

        base.begin();


        gameApplication.StartCoroutine(loadNewGameScene());
    }

    private IEnumerator loadNewGameScene()
    {
        gameApplication.StartNewGame();
        
        yield break;
    }

    public override void end()
    {
        Debug.Log("NewGameState End");
    }

    public override void update()
    {
        base.update();
    }
}
