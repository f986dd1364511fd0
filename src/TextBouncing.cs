/*
 * Pulses the object's scale every 3.5 seconds, growing quickly to 1.1 and easing back to 1.
 */
using UnityEngine;
using System.Collections;

public class TextBouncing : MonoBehaviour {
    private Transform thisT;

    void Start() {
        thisT = transform;
        StartCoroutine(BounceRoutine());
    }

    IEnumerator BounceRoutine() {
        while (true) {
            // Started without waiting, so the 3.5 s interval counts from each pulse's start; one
            // pulse takes roughly 0.1 s up, a 0.1 s hold and 0.25 s down.
            StartCoroutine(Bounce());
            yield return new WaitForSeconds(3.5f);
        }
    }

    IEnumerator Bounce() {
        Vector3 size = new Vector3(1.1f, 1.1f, 1.1f);
        
        float duration = 0;

        while (duration < 1) {
            thisT.localScale = Vector3.Lerp(new Vector3(1, 1, 1), size, duration);
            // A factor of 10 makes the grow take about 0.1 s; the factor of 4 below makes the
            // shrink about 0.25 s.
            duration += Time.deltaTime * 10;
            yield return null;
        }
        
        yield return new WaitForSeconds(0.1f);
        
        duration = 0;
        
        while (duration < 1) {
            thisT.localScale = Vector3.Lerp(size, new Vector3(1, 1, 1), duration);
            duration += Time.deltaTime * 4;
            yield return null;
        }
    }
}
