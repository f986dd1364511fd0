/*
 * The stage of a boss that changes form in steps: SetStep shows the step's object and hides the
 * others.
 */
using UnityEngine;

public class BossStatus : MonoBehaviour
{
	public GameObject[] Steps = new GameObject[0];
	public int Step;

	public void SetStep(int step)
	{
		Step = step;
		for (int i = 0; i < Steps.Length; i++)
		{
			if (null != Steps[i])
			{
				Steps[i].SetActive(i == step);
			}
		}
	}
}
