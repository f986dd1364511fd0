// Stand-in for the Unity engine: asset loading. The game's art, sound and prefabs don't exist here, so every
// load of a name gives a blank placeholder named after what was asked (an empty name gives nothing): a typed load a
// blank of that type, an untyped load a blank of the type that the game keeps in that folder, else a blank prefab.
// A component added to an instance of a blank prefab gets a blank child for each null serialized reference field
// (and each empty element of an array the class sizes itself), named after the field and carrying its type. A
// serializable class field gets an instance whose first Transform or GameObject field is a child named after the
// field, which also carries the components of the types only one of its fields has; its other references are
// blanks under that child. A null serialized array or list becomes empty. Asked for a component it lacks, a blank
// object gets it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    internal static class Assets
    {
        static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();
        const int MaxBlankDepth = 3;

        // The type of the asset files that the game keeps in a Resources folder, by the folder's name.
        static readonly Dictionary<string, string> s_FolderTypes = new Dictionary<string, string>
        {
            { "Music", "UnityEngine.AudioClip" }, { "Sound", "UnityEngine.AudioClip" }, { "OS", "UnityEngine.AudioClip" },
            { "Texture", "UnityEngine.Texture2D" }, { "Material", "UnityEngine.Material" }, { "ActData", "ActData" },
        };

        static readonly Dictionary<string, Type> s_FolderTypeCache = new Dictionary<string, Type>();

        static Type TypeOfFolder(string path)
        {
            string[] parts = path.Split('/');
            if (parts.Length < 2 || !s_FolderTypes.TryGetValue(parts[parts.Length - 2], out string typeName)) return typeof(Object);
            if (s_FolderTypeCache.TryGetValue(typeName, out Type found)) return found;
            found = typeof(Object);
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
                if (assembly.GetType(typeName) is Type type) { found = type; break; }
            return s_FolderTypeCache[typeName] = found;
        }

        internal static Object Blank(string path, Type type)
        {
            if (type == typeof(Object)) type = TypeOfFolder(path);
            string key = path + "|" + type.FullName;
            if (s_Cache.TryGetValue(key, out Object cached) && !Object.IsNull(cached)) return cached;
            string name = path.Substring(Math.Max(path.LastIndexOf('/'), path.LastIndexOf(':')) + 1);
            if (name.Length == 0) return null;
            Object asset;
            if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                GameObject prefab = new GameObject(name, true) { m_Blank = true };
                asset = typeof(Component).IsAssignableFrom(type) ? prefab.AddComponent(type) : prefab;
            }
            else
            {
                asset = (Object)Activator.CreateInstance(type, true);
                asset.name = name;
            }
            return s_Cache[key] = asset;
        }

        internal static void FillBlankFields(Component c)
        {
            if (c.gameObject.m_BlankDepth >= MaxBlankDepth) return;
            FillFields(c, c.gameObject);
        }

        // The serialized fields of a component or of a serializable class that it holds.
        static void FillFields(object c, GameObject owner)
        {
            for (Type t = c.GetType(); t != null && t.Assembly != typeof(Object).Assembly && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeFieldAttribute>() == null || f.IsDefined(typeof(NonSerializedAttribute))) continue;
                    // As the engine's serializer does, a null serialized array or list comes out empty.
                    if (f.GetValue(c) == null && (f.FieldType.IsArray || f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>)))
                        f.SetValue(c, f.FieldType.IsArray ? Array.CreateInstance(f.FieldType.GetElementType(), 0) : Activator.CreateInstance(f.FieldType));
                    if (f.FieldType.IsArray && f.GetValue(c) is Array array && typeof(Object).IsAssignableFrom(f.FieldType.GetElementType()) && !f.FieldType.GetElementType().IsAbstract)
                    {
                        // An array the class sizes itself: each empty element gets a blank as well.
                        for (int i = 0; i < array.Length; i++)
                            if (Object.IsNull((Object)array.GetValue(i))) array.SetValue(BlankFor(f.Name + i, f.FieldType.GetElementType(), owner), i);
                        continue;
                    }
                    if (f.GetValue(c) == null && IsSerializableClass(f.FieldType))
                    {
                        // The serializer never leaves a serializable class null: its references are blanks under a child named after the field.
                        GameObject group = new GameObject(f.Name) { m_Blank = true, m_BlankDepth = owner.m_BlankDepth + 1, layer = owner.layer };
                        group.transform.SetParent(owner.transform, false);
                        object inner = Activator.CreateInstance(f.FieldType, true);
                        FieldInfo root = Array.Find(f.FieldType.GetFields(BindingFlags.Instance | BindingFlags.Public), g => g.FieldType == typeof(Transform) || g.FieldType == typeof(GameObject));
                        if (root != null) root.SetValue(inner, root.FieldType == typeof(Transform) ? (object)group.transform : group);
                        FieldInfo[] refs = f.FieldType.GetFields(BindingFlags.Instance | BindingFlags.Public);
                        foreach (FieldInfo g in refs)
                            if (typeof(Component).IsAssignableFrom(g.FieldType) && g.FieldType != typeof(Transform) && !g.FieldType.IsAbstract && Array.FindAll(refs, h => h.FieldType == g.FieldType).Length == 1)
                                g.SetValue(inner, group.AddComponent(g.FieldType));
                        if (group.m_BlankDepth < MaxBlankDepth) FillFields(inner, group);
                        f.SetValue(c, inner);
                        continue;
                    }
                    if (!typeof(Object).IsAssignableFrom(f.FieldType) || f.FieldType.IsAbstract) continue;
                    if (!Object.IsNull((Object)f.GetValue(c))) continue;
                    f.SetValue(c, BlankFor(f.Name, f.FieldType, owner));
                }
        }

        static bool IsSerializableClass(Type type)
        {
            return type.IsClass && type.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(type) && !typeof(Delegate).IsAssignableFrom(type)
                && type.Assembly != typeof(object).Assembly && type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
        }

        static Object BlankFor(string name, Type type, GameObject owner)
        {
            if (type != typeof(GameObject) && !typeof(Component).IsAssignableFrom(type))
                return Blank(owner.name + "/" + name, type);
            GameObject child = new GameObject(name) { m_Blank = true, m_BlankDepth = owner.m_BlankDepth + 1, layer = owner.layer };
            child.transform.SetParent(owner.transform, false);
            if (type == typeof(GameObject)) return child;
            if (type == typeof(Transform)) return child.transform;
            return child.AddComponent(type);
        }
    }

    public static class Resources
    {
        public static Object Load(string path) { return Assets.Blank(path, typeof(Object)); }
        public static Object Load(string path, Type systemTypeInstance) { return Assets.Blank(path, systemTypeInstance); }
        public static T Load<T>(string path) where T : Object { return (T)Assets.Blank(path, typeof(T)); }
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(null, true); }
    }

    public sealed class AssetBundle : Object
    {
        string m_Path;
        AssetBundle() { }

        // The game's bundle files are art that can't exist here: every bundle opens, with blank assets.
        public static AssetBundle CreateFromFile(string path)
        {
            return new AssetBundle { m_Path = path, name = Path.GetFileNameWithoutExtension(path) };
        }
        public Object mainAsset { get { return Assets.Blank(m_Path + ":" + name, typeof(Object)); } }
        public Object Load(string name) { return Assets.Blank(m_Path + ":" + name, typeof(Object)); }
        public Object Load(string name, Type type) { return Assets.Blank(m_Path + ":" + name, type); }
        public void Unload(bool unloadAllLoadedObjects) { m_Destroyed = true; }
    }
}
