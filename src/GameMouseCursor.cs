/*
 * The mouse cursor the game shows: its current type, and the size of its image (none for no cursor).
 */
using UnityEngine;

public class GameMouseCursor
{
    private const float CURSOR_SIZE = 32f;

    public static readonly GameMouseCursor instance = new GameMouseCursor();

    public CursorType current = CursorType.Normal;

    public Vector2 GetCursorSize()
    {
        return current == CursorType.None ? Vector2.zero : new Vector2(CURSOR_SIZE, CURSOR_SIZE);
    }
}
