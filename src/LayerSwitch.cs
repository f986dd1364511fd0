/*
 * Moves a game object, and with recursive all objects under it, onto a layer.
 */
using UnityEngine;

public class LayerSwitch
{
    public static void changeLayer(GameObject target, int layer, bool recursive)
    {
        target.layer = layer;

        if (!recursive)
            return;

        foreach (Transform child in target.transform)
            changeLayer(child.gameObject, layer, true);
    }
}
