/*
 * A tile and a facing, kept so a unit can be put back there.
 */
using UnityEngine;

public class UnitPosition
{
    public Tile tile;
    public Quaternion rotation;

    public UnitPosition(Tile Tile, Quaternion Rotation)
    {
        tile = Tile;
        rotation = Rotation;
    }
}
