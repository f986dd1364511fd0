/*
 * Carries an actName string and a sourceActor GameObject together as one value.
 */
using UnityEngine;

public struct motionData
{
    public string actName;
    public GameObject sourceActor;
}
