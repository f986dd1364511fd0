/*
 * Declares a state that adds nothing to EOA4ScenesState except passing its constructor arguments
 * through.
 */
using UnityEngine;
using GameFramework;

/// <summary>
/// 全剧情动画回归测试
/// </summary>
public class UnitTestCutsceneState : EOA4ScenesState
{
    public UnitTestCutsceneState(string name, string sceneName, GameApplication gameApplication)
        : base(name, sceneName, gameApplication)
    {
        
    }
}
