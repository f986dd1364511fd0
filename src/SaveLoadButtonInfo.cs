/*
 * Holds Inspector references to one save slot's button and labels.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class SaveLoadButtonInfo : MonoBehaviour
{
    public UIButton FileButton;
    public UILabel FileNumber;
    public UILabel FileName;
}
