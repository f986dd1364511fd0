/*
 * Developer tool that draws the stage grid with one sprite square per cell, marks the walkable
 * tiles and saves a stage screenshot. CreateSquares builds the squares and then calls setGround,
 * which finds squares by the same row-major key. CutMap later waits, captures and saves the image,
 * then removes this GUI.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UICutStageMapTool : NGUIChildGUI {

    const string GUI_SMARTOBJECT_NAME = "UICutStageMapTool";

    public GameObject CloneSquare;
    public GameObject SquareContainer;
    private int width;
    private int height;
    /// <summary>
    /// Keyed by column + row * Column, e.g. with 20 columns, row 2 column 3 is key 43.
    /// </summary>
    Dictionary<int,GameObject> Squares  = new Dictionary<int, GameObject>();

    UICutStageMapTool() : base(GUI_SMARTOBJECT_NAME)
    {
    }

    public override void Initialize()
    {
        base.Initialize ();
        LabelTitle.text = GameDataDB.GetString(5501);
    }

    public override void Show()
    {
           Debug.LogWarning("Show");
        base.Show();
    }

    public void CreateSquares(int Column, int Row)
    {
        // Built only once; later calls are ignored.
        if (Squares.Count != 0)
            return;

        width = Column;
        height = Row;
        for (int i = 0; i < Row; i++)
        {
            for (int j = 0; j < Column;j++)
            {
                GameObject go = NGUITools.AddChild(SquareContainer,CloneSquare);
                go.SetActive(true);
                UISprite go_sprite = go.GetComponent<UISprite>();
                // Each copy is offset from the template by whole sprite sizes, columns along x and
                // rows along y.
                go.transform.localPosition = CloneSquare.transform.localPosition + new Vector3(go_sprite.width * j, go_sprite.height * i,0);
                SquareData data = new SquareData();
                data.Column = j;
                data.Row = i;
                Squares.Add(j + i * Column,go);
            }
        }
        
        // Moves the container by half of (40 minus the count) squares on each axis in integer
        // math, e.g. 30 columns of 32-pixel squares shift it 160 right.
        SquareContainer.transform.localPosition += new Vector3(
            CloneSquare.GetComponent <UISprite>().width * (40 - Column) / 2, 
            CloneSquare.GetComponent<UISprite>().height * (40 - Row) / 2
            ,0); 
    
        setGround();
    }
    /// <summary>
    /// The key is row * gridManager.width + column, so CreateSquares must get that width as Column,
    /// and every walkable tile must lie inside the grid.
    /// </summary>
    public void setGround()
    {
        List<int> data = new List<int>();
        foreach (Tile tile in EOA4Application.instance.m_StageSystem.gridManager.allTiles)
        {
            if (tile.walkable)
            {
                int index = tile.getRow() * EOA4Application.instance.m_StageSystem.gridManager.width + tile.getColumn();
                data.Add(index);
            }
        }

        foreach(int id in data)
        {
            UISprite sprite = Squares[id].GetComponent<UISprite>();
            sprite.spriteName = "MoveIcon";
        }
    }

    public void CutMap()
    {
        StartCoroutine(SaveAlbumScreenShot());
    }

    /// <summary>
    /// Waits three seconds and runs the capture to completion, then saves the image and an "_s"
    /// copy, e.g. stage 12 gives eoa4Stage12.png and eoa4Stage12_s.png in a ScreenShot folder
    /// beside the data path.
    /// </summary>
    public IEnumerator SaveAlbumScreenShot()
    {

        yield return new WaitForSeconds(3);
        yield return EOA4Application.instance.StartCoroutine(EOA4Application.instance.BeginScreenShot(false));
        string m_ScreenShotPath = Application.dataPath + "/../ScreenShot/";
        string path = string.Format(m_ScreenShotPath + "eoa4Stage" + EOA4Application.instance.m_StageSystem.stageGUID.ToString() + ".png");
        string thumbnailPath = string.Format(m_ScreenShotPath + "eoa4Stage" + EOA4Application.instance.m_StageSystem.stageGUID.ToString() + "_s.png");
        EOA4Application.instance.SaveScreenShot(path, thumbnailPath);
        EOA4Application.instance.ClearScreenShot();

        // One frame passes after clearing before the GUI is deleted.
        yield return null;
        EOA4Application.instance.guiManager.DeleteGUI(typeof(UICutStageMapTool).Name);
    } 
}
