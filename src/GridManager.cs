/*
 * The battle grid of a stage. Initialize takes the Tile children laid out under it or, with none,
 * builds width x length tiles gridSize apart (tileTypes: TileDBF GUID per cell, row by row, named
 * Tile_row_column; placementTiles: the names of the tiles open for the party). It finds tiles by
 * cell, name or position, measures grid distance, range and line of sight, and keeps the tile
 * highlights: the selected tile, the walkable and hostile tiles of a move, the ability range and
 * the area of effect, and the cursor over the hovered tile.
 */
using UnityEngine;
using System.Collections.Generic;

public class GridManager : MonoBehaviour
{
    public static StageSystem stageSystem;

    public int width = 8;
    public int length = 8;
    public float gridSize = 2f;
    public float gridToTileSizeRatio = 0.95f;
    public int[] tileTypes = new int[0];
    public string[] placementTiles = new string[0];
    public List<Tile> allTiles = new List<Tile>();
    public List<Tile> allPlaceableTiles = new List<Tile>();
    public List<Tile> DestinationList = new List<Tile>();

    Tile selectedTile;
    List<Tile> walkableList = new List<Tile>();
    List<Tile> hostileList = new List<Tile>();
    List<Tile> abilityRangeList = new List<Tile>();
    List<Tile> aoeList = new List<Tile>();
    _TileState aoeState = _TileState.Default;
    GameObject indicatorCursor;
    bool showGridLine = true;

    public void Initialize()
    {
        allTiles.Clear();
        allTiles.AddRange(GetComponentsInChildren<Tile>(true));
        if (allTiles.Count == 0)
            BuildTiles();
        allPlaceableTiles = new List<Tile>();
        foreach (Tile t in allTiles)
        {
            if (t.openForPlacement || System.Array.IndexOf(placementTiles, t.name) >= 0)
            {
                t.openForPlacement = true;
                allPlaceableTiles.Add(t);
            }
        }
        if (null == indicatorCursor)
        {
            indicatorCursor = new GameObject("IndicatorCursor");
            indicatorCursor.transform.parent = transform;
            indicatorCursor.SetActive(false);
        }
        resetPlacementUnit();
    }

    void BuildTiles()
    {
        for (int r = 0; r < length; r++)
        {
            for (int c = 0; c < width; c++)
            {
                GameObject go = new GameObject("Tile_" + r + "_" + c);
                go.transform.parent = transform;
                go.transform.localPosition = new Vector3(c * gridSize, 0f, r * gridSize);
                BoxCollider box = go.AddComponent<BoxCollider>();
                box.size = new Vector3(gridSize * gridToTileSizeRatio, 0.1f, gridSize * gridToTileSizeRatio);
                Tile tile = go.AddComponent<Tile>();
                tile.row = r;
                tile.column = c;
                int i = r * width + c;
                tile.tileEffectGUID = i < tileTypes.Length ? tileTypes[i] : 0;
                allTiles.Add(tile);
            }
        }
    }

    public Tile GetTile(int row, int column)
    {
        foreach (Tile t in allTiles)
        {
            if (t.row == row && t.column == column)
                return t;
        }
        return null;
    }

    public Tile GetTile(string name)
    {
        foreach (Tile t in allTiles)
        {
            if (t.name == name)
                return t;
        }
        return null;
    }

    // The tile whose cell holds the position (height aside).
    public Tile GetTile(Vector3 position)
    {
        float half = gridSize * 0.5f;
        foreach (Tile t in allTiles)
        {
            if (Mathf.Abs(t.transform.position.x - position.x) <= half && Mathf.Abs(t.transform.position.z - position.z) <= half)
                return t;
        }
        return null;
    }

    // Steps between two tiles, sideways only.
    public static int Distance(Tile a, Tile b)
    {
        return Mathf.Abs(a.row - b.row) + Mathf.Abs(a.column - b.column);
    }

    public static List<Tile> GetTilesWithinRange(Tile srcTile, int minRange, int maxRange)
    {
        List<Tile> tiles = new List<Tile>();
        foreach (Tile t in stageSystem.gridManager.allTiles)
        {
            int distance = Distance(srcTile, t);
            if (distance >= minRange && distance <= maxRange)
                tiles.Add(t);
        }
        return tiles;
    }

    // No closed tile lies on the straight line between the two.
    public static bool IsInLOS(Tile a, Tile b)
    {
        int n = Mathf.Max(Mathf.Abs(b.row - a.row), Mathf.Abs(b.column - a.column));
        for (int i = 1; i < n; i++)
        {
            int r = Mathf.RoundToInt(a.row + (b.row - a.row) * (float)i / n);
            int c = Mathf.RoundToInt(a.column + (b.column - a.column) * (float)i / n);
            Tile t = stageSystem.gridManager.GetTile(r, c);
            if (null != t && !t.walkable)
                return false;
        }
        return true;
    }

    // The highlight a tile shows: the strongest of the lists it is in.
    void Refresh(Tile t)
    {
        if (null == t)
            return;
        _TileState s = _TileState.Default;
        if (walkableList.Contains(t))
            s = _TileState.Walkable;
        if (hostileList.Contains(t))
            s = _TileState.Hostile;
        if (abilityRangeList.Contains(t))
            s = _TileState.AbilityRange;
        if (aoeList.Contains(t))
            s = aoeState;
        if (t == selectedTile)
            s = _TileState.Selected;
        t.SetState(s);
    }

    void Set(List<Tile> list, List<Tile> tiles)
    {
        List<Tile> old = new List<Tile>(list);
        list.Clear();
        if (null != tiles)
            list.AddRange(tiles);
        foreach (Tile t in old)
            Refresh(t);
        foreach (Tile t in list)
            Refresh(t);
    }

    public void selectTile(Tile tile)
    {
        Tile old = selectedTile;
        selectedTile = tile;
        Refresh(old);
        Refresh(tile);
    }

    public void deSelectTile()
    {
        selectTile(null);
    }

    // The tiles the unit can walk to from the tile, and the hostile units next to them.
    public void resetWalkableList(Tile tile, UnitTB unit)
    {
        List<Tile> walk = new List<Tile>();
        foreach (Tile t in allTiles)
        {
            if (t != tile && unit.canMoveable(t))
                walk.Add(t);
        }
        List<Tile> reach = new List<Tile>(walk);
        reach.Add(tile);
        List<Tile> hostile = new List<Tile>();
        foreach (Tile t in allTiles)
        {
            if (null != t.unit && !t.unit.IsDestroyed() && unit.isEnemy(t.unit) && IsNextToAny(t, reach))
                hostile.Add(t);
        }
        Set(walkableList, walk);
        Set(hostileList, hostile);
    }

    // One of the tiles is a step away from the tile.
    static bool IsNextToAny(Tile tile, List<Tile> tiles)
    {
        foreach (Tile t in tiles)
        {
            if (Distance(t, tile) == 1)
                return true;
        }
        return false;
    }

    public void clearWalkableList()
    {
        Set(walkableList, null);
    }

    public void clearHostileList()
    {
        Set(hostileList, null);
    }

    // Marks the tiles of the units that are not the player's.
    public void InitializeindicatorHostile()
    {
        List<Tile> hostile = new List<Tile>();
        foreach (Tile t in allTiles)
        {
            if (null != t.unit && !t.unit.isPlayerFaction())
                hostile.Add(t);
        }
        Set(hostileList, hostile);
    }

    // Shows the party's placement tiles again, none selected.
    public void resetPlacementUnit()
    {
        deSelectTile();
        Set(walkableList, allPlaceableTiles);
    }

    public void setTilesInAbilityRange(List<Tile> tiles)
    {
        Set(abilityRangeList, tiles);
    }

    public void clearTilesInAbilityRange()
    {
        Set(abilityRangeList, null);
    }

    public void setAOETileGroup(List<Tile> tiles, _TileState state)
    {
        aoeState = state;
        Set(aoeList, tiles);
    }

    public void clearAOETileGroup()
    {
        Set(aoeList, null);
    }

    public bool isInAOETileGroup(Tile tile)
    {
        return aoeList.Contains(tile);
    }

    public void showIndicatorCursor(Tile tile)
    {
        indicatorCursor.transform.position = tile.transform.position;
        indicatorCursor.SetActive(true);
    }

    public void hideIndicatorCursor()
    {
        indicatorCursor.SetActive(false);
    }

    public void OnMoveStateHoverEnter(Tile tile)
    {
        showIndicatorCursor(tile);
    }

    public void OnMoveStateHoverExit()
    {
        hideIndicatorCursor();
    }

    public void OnSelectRolesHoverEnter(Tile tile)
    {
        OnSelectRolesHoverOver(tile);
    }

    public void OnSelectRolesHoverOver(Tile tile)
    {
        if (tile.openForPlacement)
            showIndicatorCursor(tile);
        else
            hideIndicatorCursor();
    }

    public void OnSelectRolesHoverExit()
    {
        hideIndicatorCursor();
    }

    public void OnSelectTargetHoverEnter(Tile tile)
    {
        showIndicatorCursor(tile);
    }

    public void OnSelectTargetHover(Tile tile)
    {
        showIndicatorCursor(tile);
    }

    public void OnSelectTargetHoverExit()
    {
        hideIndicatorCursor();
    }

    public void ChangeGridLineRenderer(bool show)
    {
        showGridLine = show;
    }
}
