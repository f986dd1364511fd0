/*
 * Holds folder paths and reference point names set in the Inspector.
 */
using UnityEngine;

public class ActToolSetting : MonoBehaviour {
	public string rootFolder;
	public string outFolder;
	public string CameraEnvironmentFolder;
	public string[] referencePoint;
}
