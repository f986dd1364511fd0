using UnityEngine;

public class motionData
{
    public string actName;
    public GameObject sourceActor;
}
