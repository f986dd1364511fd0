using UnityEngine;

/// <summary>
/// The party of a debug new game (EOA4Application.CreateTestGameData): roleID[i] joins with
/// armyID[i], all at Level.
/// </summary>
public class TestGameData : MonoBehaviour
{
    public int[] roleID = new int[0];
    public int[] armyID = new int[0];
    public int Level = 1;
}
