/*
 * Stage root component that holds the camera, grid and unit loader references; Initialize sets up
 * those three in order and then each tile and any unit standing on it, while enabling or disabling
 * this object toggles the three objects once initialized is true.
 */
using UnityEngine;

public class StageInfo : MonoBehaviour {
    public CameraControl cameraControl;
    public GridManager gridManager;
    public UnitsLoader unitsLoader;
	[HideInInspector]
	public AISystem AISys;
	[HideInInspector]
    public bool initialized;
    public GameObject Openning;

    public string DeadEvent;
    public string PurgeEvent;
    public string RoundEvent;

	// Use this for initialization
	void Awake () {
        // Adds an AISystem component to this GameObject and keeps the reference in AISys.
        AISys = gameObject.AddComponent<AISystem>();
	}
	
    void OnEnable()
    {
        // Nothing in this class sets initialized, so until another caller does, enable and disable
        // leave the three objects untouched.
        if (initialized)
        {
            if (null != cameraControl)
                cameraControl.gameObject.SetActive(true);
            if (null != gridManager)
                gridManager.gameObject.SetActive(true);
            if (null != unitsLoader)
                unitsLoader.gameObject.SetActive(true);
        }
    }

    void OnDisable()
    {
        if (initialized)
        {
            if (null != cameraControl)
                cameraControl.gameObject.SetActive(false);
            if (null != gridManager)
                gridManager.gameObject.SetActive(false);
            if (null != unitsLoader)
                unitsLoader.gameObject.SetActive(false);
        }
    }

    public void Initialize()
    {
        cameraControl.Initialize();
        gridManager.Initialize();
        unitsLoader.Initialize();

        // Neighbours are built tile by tile in list order, and a tile's unit is initialized right
        // after its tile.
        foreach (Tile tile in gridManager.allTiles)
        {
            tile.Initialize();
            tile.Buildneighbours(gridManager.gridSize, gridManager.gridToTileSizeRatio);

            if (tile.unit)
            {
                tile.unit.Initialize();
            }
        }
    }

    
}
