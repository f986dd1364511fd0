/*
 * Scrolls the texture coordinates of the object's materials (main texture and mask) at the set
 * speeds. The stand-in engine draws nothing and its materials have no texture offset, so the
 * speeds are only kept here.
 */
using UnityEngine;

public class M_UVScroller_All_Mask : MonoBehaviour {
	public float mainTextureHorizontalSpeed;
	public float mainTextureVerticalSpeed;
}
