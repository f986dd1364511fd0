using UnityEngine;

// What the game's scenes and art prefabs hold, which this repository has not (engine scenes and art are not
// part of it): the tests build the parts that their jobs use.
static class Art
{
    class Scenes : MonoBehaviour
    {
        void OnLevelWasLoaded(int level)
        {
            if (Application.loadedLevelName == "BigMap") new GameObject("MapControl").AddComponent<BigMapControl>();
        }
    }

    // A prefab (a blank) as the game loads it from its language's folder.
    public static GameObject Prefab(string path)
    {
        return (GameObject)Resources.Load(Utility.LanguageTypeToFolderString(EOA4Application.instance.m_NowLanguageType) + "/" + path);
    }

    // The big map scene's "MapControl", the story screen's dialogue labels (which the prefab limits to a few
    // lines) and the leader's avatar models (skinned meshes).
    public static void Hold()
    {
        Object.DontDestroyOnLoad(new GameObject("Scenes", typeof(Scenes)));
        foreach (UILabel label in Prefab("GUI/UIStory").GetComponent(System.Type.GetType("UIStory, Game")).GetComponentsInChildren<UILabel>(true))
        {
            label.maxLineCount = 3;
            label.width = 640;
        }
        Meshes("Body_Swordsman", "Parts_Sword");
    }

    // Models (avatar bodies and parts) that hold a skinned mesh.
    public static void Meshes(params string[] models)
    {
        foreach (string model in models)
        {
            if (Prefab("Character/" + model).transform.childCount > 0) continue;
            SkinnedMeshRenderer mesh = new GameObject("Mesh").AddComponent<SkinnedMeshRenderer>();
            mesh.sharedMesh = new Mesh();
            mesh.transform.parent = Prefab("Character/" + model).transform;
        }
    }

    // The save screen's prefab holds its slot buttons in the wrap list; the test builds them as the prefab would.
    public static void SaveSlots()
    {
        GameObject prefab = Prefab("GUI/UISaveLoad");
        Component ui = prefab.GetComponent(typeof(EOA4Application).Assembly.GetType("UISaveLoad"));
        UIWrapContentEX list = (UIWrapContentEX)ui.GetType().GetField("WCEXButtonList").GetValue(ui);
        if (list.transform.childCount > 0) return;
        SaveLoadButtonInfo[] buttons = new SaveLoadButtonInfo[4];
        for (int i = 0; i < buttons.Length; i++)
        {
            GameObject slot = new GameObject("Slot" + i);
            slot.transform.SetParent(list.transform, false);
            SaveLoadButtonInfo info = buttons[i] = slot.AddComponent<SaveLoadButtonInfo>();
            info.FileButton = slot.AddComponent<UIButton>();
            info.FileNumber = new GameObject("FileNumber").AddComponent<UILabel>();
            info.FileName = new GameObject("FileName").AddComponent<UILabel>();
            info.FileNumber.transform.SetParent(slot.transform, false);
            info.FileName.transform.SetParent(slot.transform, false);
        }
        ui.GetType().GetField("ButtonsList").SetValue(ui, buttons);
    }
}
