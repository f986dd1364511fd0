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
        foreach (string model in new[] { "Body_Swordsman", "Parts_Sword" })
        {
            if (Prefab("Character/" + model).transform.childCount > 0) continue;
            SkinnedMeshRenderer mesh = new GameObject("Mesh").AddComponent<SkinnedMeshRenderer>();
            mesh.sharedMesh = new Mesh();
            mesh.transform.parent = Prefab("Character/" + model).transform;
        }
    }
}
