/*
 * Debug drawing helpers for the scene view.
 */
using UnityEngine;

public class DebugDraw
{
    // A cross of three lines of the given size centred on the position.
    public static void Cross(Vector3 position, Color color, float size)
    {
        float h = size * 0.5f;
        Debug.DrawLine(position - Vector3.right * h, position + Vector3.right * h, color);
        Debug.DrawLine(position - Vector3.up * h, position + Vector3.up * h, color);
        Debug.DrawLine(position - Vector3.forward * h, position + Vector3.forward * h, color);
    }
}
