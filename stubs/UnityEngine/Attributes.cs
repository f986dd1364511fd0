// Stand-in for the Unity engine: attributes and small enums the scripts name.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenuAttribute : Attribute { public AddComponentMenuAttribute(string menuName) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspectorAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeFieldAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public sealed class RequireComponentAttribute : Attribute { internal readonly Type m_Type; public RequireComponentAttribute(Type requiredComponent) { m_Type = requiredComponent; } }

    [Flags] public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSave = 4, NotEditable = 8, HideAndDontSave = 13 }
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
    public enum Space { World, Self }
    public enum ThreadPriority { Low, BelowNormal, Normal, High = 4 }
}

// The scripts import these namespaces without using a type of them; a placeholder makes each exist.
namespace UnityEngine.UI { internal static class Placeholder { } }
namespace UnityEngine.Events { internal static class Placeholder { } }
namespace UnityEngine.EventSystems { internal static class Placeholder { } }
