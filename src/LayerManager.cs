/*
 * The numbers of the project's layers, looked up by layer name.
 */
using UnityEngine;

/// <summary>
/// Looks up the numbers of the project's named layers, calling LayerMask.NameToLayer on every call
/// with nothing cached, so a layer name missing from the project settings gives -1.
/// </summary>
public class LayerManager
{
    public static int GetLayerUI()
    {
        // The layer is found only by its exact name, so each string here must match a layer name
        // in the project settings.
        return LayerMask.NameToLayer("UI");
    }

    public static int GetLayerTile()
    {
        return LayerMask.NameToLayer("Tile");
    }

    public static int GetLayerUnitAI()
    {
        return LayerMask.NameToLayer("UnitAI");
    }

    public static int GetLayerUnitAIInvisible()
    {
        return LayerMask.NameToLayer("UnitAIInvisible");
    }

    public static int GetLayerUnitDie()
    {
        return LayerMask.NameToLayer("UnitDie");
    }

    public static int GetLayerSuperSkill()
    {
        return LayerMask.NameToLayer("SuperSkill");
    }

    public static int GetLayerTouchEffect()
    {
        return LayerMask.NameToLayer("TouchEffect");
    }

    public static int GetLayerChangeJob()
    {
        return LayerMask.NameToLayer("ChangeJob");
    }
}
