/*
 * Lets UI events show, hide or flip this object through public parameterless methods.
 */
using UnityEngine;

public class ToggleGameObject : MonoBehaviour {

	public void Active()
    {
        this.gameObject.SetActive(true);
    }

    public void Deactive()
    {
        this.gameObject.SetActive(false);
    }

    public void Toggle()
    {
        // activeSelf reads only this object's own flag.
        this.gameObject.SetActive(!this.gameObject.activeSelf);
    }
}
