/*
 * The game's key input, read from Input, which keeps each frame's key state by itself; and the
 * height of the on-screen input area, which this platform does not show.
 */
using UnityEngine;

public class GameInput
{
    public static void Initialize()
    {
    }

    public static void Update()
    {
    }

    public static bool GetKeyDown(KeyCode key)
    {
        return Input.GetKeyDown(key);
    }

    public static int GetHeight()
    {
        return 0;
    }
}
