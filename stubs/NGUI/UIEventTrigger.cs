// Stand-in for NGUI's UIEventTrigger: a press runs onPress and its release onRelease, with
// UIEventTrigger.current set to the trigger.
using System.Collections.Generic;
using UnityEngine;

public class UIEventTrigger : MonoBehaviour
{
    public static UIEventTrigger current;

    public List<EventDelegate> onPress = new List<EventDelegate>();
    public List<EventDelegate> onRelease = new List<EventDelegate>();

    void OnPress(bool pressed)
    {
        UIEventTrigger previous = current;
        current = this;
        EventDelegate.Execute(pressed ? onPress : onRelease);
        current = previous;
    }
}
