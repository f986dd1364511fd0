using UnityEngine;

// What the game's scenes and art prefabs hold, which this repository has not (engine scenes and art are not
// part of it): the tests build the parts that their jobs use.
static class Art
{
    class Scenes : MonoBehaviour
    {
        void OnLevelWasLoaded(int level)
        {
            if (Application.loadedLevelName == "BigMap") BigMap();
        }
    }

    // The big map scene's "MapControl": one node a zone row, 10 apart in a line, with a road from each to the next
    // (2 s a walk), the map's camera, and the moving object under a parent scaled x10, as BigMapState implies (it
    // clamps the object's local position to the map and puts it at the avatar's position divided by 10).
    static void BigMap()
    {
        BigMapControl map = new GameObject("MapControl").AddComponent<BigMapControl>();
        Node last = null;
        GameDataDB.ZoneDB.ResetByOrder();
        for (int i = 0; i < GameDataDB.ZoneDB.GetDataSize(); i++)
        {
            ZoneDBF zone = GameDataDB.ZoneDB.GetDataByOrder();
            Node node = new GameObject("Node" + zone.GUID).AddComponent<Node>();
            node.ZoneDBFGUID = zone.GUID;
            node.transform.parent = map.transform;
            node.transform.localPosition = new Vector3(i * 10f, 0f, 0f);
            node.gameObject.AddComponent<BoxCollider>();
            map.allNodes.Add(node);
            if (last != null)
            {
                MapPath path = new GameObject("Path" + last.ZoneDBFGUID + "_" + zone.GUID).AddComponent<MapPath>();
                path.transform.parent = map.transform;
                path.begin = last;
                path.end = node;
                path.cpBezierAnimator = path.gameObject.AddComponent<CameraPathBezierAnimator>();
                path.cpBezierAnimator.animationTime = 2f;
                map.allPaths.Add(path);
            }
            last = node;
        }
        map.mainCamera = new GameObject("MapCamera").AddComponent<Camera>();
        map.mainCamera.transform.parent = map.transform;
        Transform scaled = new GameObject("MoveParent").transform;
        scaled.parent = map.transform;
        scaled.localScale = new Vector3(10f, 10f, 10f);
        map.moveObject = new GameObject("MoveObject");
        map.moveObject.transform.parent = scaled;
    }

    // A prefab (a blank) as the game loads it from its language's folder.
    public static GameObject Prefab(string path)
    {
        return (GameObject)Resources.Load(Utility.LanguageTypeToFolderString(EOA4Application.instance.m_NowLanguageType) + "/" + path);
    }

    // The big map scene's "MapControl", the story screen's dialogue labels (which the prefab limits to a few
    // lines), the AI's loading panel (hidden until shown) and the leader's avatar models (skinned meshes).
    public static void Hold()
    {
        Object.DontDestroyOnLoad(new GameObject("Scenes", typeof(Scenes)));
        Prefab("GUI/UIAILoading").SetActive(false);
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

    // A prefab's array or list fields with n slots each, as the prefab holds them: children named after the field
    // carrying the element type (a serializable element gets a child for each of its parts). A field the prefab
    // already fills is kept.
    public static void Slots(Component prefab, int n, params string[] fields)
    {
        foreach (string name in fields)
        {
            System.Reflection.FieldInfo f = prefab.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
            if (f.GetValue(prefab) is System.Collections.IList filled && filled.Count > 0) continue;
            System.Type type = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType.GetGenericArguments()[0];
            System.Collections.IList items = f.FieldType.IsArray ? System.Array.CreateInstance(type, n) : (System.Collections.IList)System.Activator.CreateInstance(f.FieldType);
            for (int i = 0; i < n; i++)
            {
                GameObject slot = new GameObject(name + i);
                slot.transform.parent = prefab.transform;
                object item = Part(slot, type);
                if (item == null)
                {
                    item = System.Activator.CreateInstance(type, true);
                    foreach (System.Reflection.FieldInfo part in type.GetFields())
                    {
                        if (part.FieldType != typeof(GameObject) && !typeof(Component).IsAssignableFrom(part.FieldType)) continue;
                        GameObject kid = new GameObject(part.Name);
                        kid.transform.parent = slot.transform;
                        object value = Part(kid, part.FieldType);
                        if (value is UIToggle) ((UIToggle)value).activeSprite = kid.AddComponent<UISprite>();
                        part.SetValue(item, value);
                    }
                }
                if (items is System.Array) items[i] = item; else items.Add(item);
            }
            f.SetValue(prefab, items);
        }
    }

    // An object as a part of that type: the object, its transform or a component added to it; null for another type.
    static object Part(GameObject go, System.Type type)
    {
        if (type == typeof(GameObject)) return go;
        if (type == typeof(Transform)) return go.transform;
        return typeof(Component).IsAssignableFrom(type) ? go.AddComponent(type) : null;
    }

    // Named children as a screen's prefab holds them: labels, sprites and progress bars, by the name's start.
    public static void Kids(Component parent, params string[] names)
    {
        foreach (string name in names)
        {
            GameObject kid = new GameObject(name);
            kid.transform.parent = parent.transform;
            kid.AddComponent(name.StartsWith("Label") ? typeof(UILabel) : name.StartsWith("Sprite") ? typeof(UISprite) : typeof(UISlider));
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
