/*
 * A road of the big map between two nodes; its animator times the walk along it.
 */
using UnityEngine;

public class MapPath : MonoBehaviour
{
    public Node begin;
    public Node end;
    public CameraPathBezierAnimator cpBezierAnimator;
}
