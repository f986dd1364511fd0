/*
 * The tuning of the battle camera, kept on the CameraControlPrefab resource; CameraControl copies it
 * when it starts.
 */
using UnityEngine;

public class CameraControlPrefab : MonoBehaviour
{
    public bool enableKeyPanning = true;
    public bool enableKeyRotate = true;
    public bool enableMousePanning = true;
    public bool enableMouseLeftRotateVertical = true;
    public bool enableMouseRightRotateHorizontal = true;
    public bool enableMouseWheelZoom = true;
    public float panSpeed = 10f;
    public int mousePanningZoneWidth = 10;
    public float zoomSpeed = 5f;
    public float rotateSpeed = 1f;
    public float autoMoveTime = 1.0f;
    public float cameraMinTime = 0.5f;
}
