/*
 * MonoBehaviour holding a Unity-serialized array of shaders.
 */
using UnityEngine;

public class Shaders : MonoBehaviour {

    public Shader[] list;
}
