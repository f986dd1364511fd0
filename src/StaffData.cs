/*
 * Holds Inspector references to a title label and name-list label.
 */
using UnityEngine;

public class StaffData : MonoBehaviour
{
    public UILabel Title;
    public UILabel NameList;
}
