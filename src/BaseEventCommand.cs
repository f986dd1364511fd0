/*
 * Holds one static event-system reference shared by every command class deriving from this one.
 */
using UnityEngine;

public class BaseEventCommand 
{
   
    public static EOA4EventSystem eventSystem = null;

}
