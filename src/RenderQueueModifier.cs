/*
 * Keeps a 3D object (an avatar shown in a screen) drawn in front of the NGUI widget m_target.
 * The stand-in engine draws nothing, so there is no render order to change here.
 */
using UnityEngine;

public class RenderQueueModifier : MonoBehaviour {
	public UIWidget m_target;
}
