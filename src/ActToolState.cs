using UnityEngine;
using GameFramework;

/// <summary>
/// Act editing tool: the tool lives in its scene (UnitTestActTool); the state only stands for it
/// </summary>
public class ActToolState : EOA4ScenesState
{
    public ActToolState(string name, string sceneName, GameApplication gameApplication)
        : base(name, sceneName, gameApplication)
    {
    }
}
