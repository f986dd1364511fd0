/*
 * One target's entry in a skill's results: the target object and whether the skill missed it.
 */
using UnityEngine;

public class ValueInfo
{
	public GameObject Target;
	public bool Miss;
}
