/*
 * One cell of the battle grid: its place (row, column), the unit on it, whether units may stand on
 * it, its terrain (TileDBF GUID in tileEffectGUID) and its highlight. A click on it is the mouse
 * leaving the tile it was over and entering this one, then pressing and releasing the left button
 * on it; the stage hears these through the static mouse events.
 */
using UnityEngine;
using System.Collections.Generic;

public class Tile : MonoBehaviour
{
    public static StageSystem stageSystem;
    public static StageSystem.TileEvent onMouseEnter;
    public static StageSystem.TileEvent onMouseExit;
    public static StageSystem.TileEvent onMouseOver;
    public static StageSystem.TileMouseButtonEvent onMouseDown;
    public static StageSystem.TileMouseButtonEvent onMouseUp;
    static Tile hovered;

    public UnitTB unit;
    public bool walkable = true;
    public bool openForPlacement;
    public float angleForPlacement;
    public int tileEffectGUID;
    public int row;
    public int column;
    public List<Tile> neighbours = new List<Tile>();
    public _TileState state = _TileState.Default;

    public int getRow()
    {
        return row;
    }

    public int getColumn()
    {
        return column;
    }

    public bool isNoUnit()
    {
        return null == unit;
    }

    // Terrain that cannot be walked on closes the tile.
    public void Initialize()
    {
        TileDBF dbf = GameDataDB.TileDB.GetData(0 == tileEffectGUID ? 1 : tileEffectGUID);
        if (null != dbf && !dbf.IsWalk())
            walkable = false;
    }

    // The tiles one grid step away (sideways, not diagonal).
    public void Buildneighbours(float gridSize, float gridToTileSizeRatio)
    {
        neighbours.Clear();
        foreach (Tile t in stageSystem.gridManager.allTiles)
        {
            Vector3 d = t.transform.position - transform.position;
            d.y = 0f;
            if (t != this && d.magnitude <= gridSize * 1.01f)
                neighbours.Add(t);
        }
    }

    public void SetState(_TileState newState)
    {
        state = newState;
    }

    void OnClick()
    {
        // The pointer comes to the tile from wherever the last click left it (a button, another tile).
        if (null != hovered && null != onMouseExit)
            onMouseExit(hovered);
        hovered = this;
        if (null != onMouseEnter)
            onMouseEnter(this);
        if (null != onMouseOver)
            onMouseOver(this);
        if (null != onMouseDown)
            onMouseDown(this, 0);
        if (null != onMouseUp)
            onMouseUp(this, 0);
    }
}
