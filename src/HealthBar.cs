/*
 * Keeps a UI slider bar tied to a world position; update, called each frame, shows or hides the
 * slider's parent object, places it through the worldToUI converter and writes current divided by
 * max to the slider only when either value changed.
 */
using UnityEngine;

public class HealthBar {
	private UISlider HP;
	/// <summary>
	/// Subtracted from the root position, so the bar sits 0.3 units lower: root (2, 1, 5) is
	/// converted as (2, 0.7, 5).
	/// </summary>
	private Vector3 offset = new Vector3(0.0f, 0.3f, 0.0f);

	private float currentValue;
	private float maxValue;
	private bool valueChange;
	private Vector3 rootPosition;

	public bool visible;

	public delegate Vector3 convertPosition(Vector3 position);
	public event convertPosition worldToUI;
	
	public HealthBar(UISlider ui, Vector3 position)
	{
		HP = ui;
		rootPosition = new Vector3( position.x, position.y, position.z);
	}
	
	public void setCurrent(float current)
	{
		if (currentValue != current) {
			currentValue = current;
			valueChange = true;
		}
	}
	public void setMax(float max)
	{
		if (maxValue != max) {
			maxValue = max;
			valueChange = true;
		}
	}
	public void setPosition(Vector3 position)
	{
		rootPosition = new Vector3( position.x, position.y, position.z);
	}
	
	private void updatePosition()
	{
		if (visible) {
			if (!HP.transform.parent.gameObject.activeSelf)
				HP.transform.parent.gameObject.SetActive(true);
			if (null != worldToUI)
				HP.transform.parent.position = worldToUI(rootPosition - offset);
		} else
			HP.transform.parent.gameObject.SetActive(false);
	}
	
	public void update()
	{
		updatePosition();
		
		if (valueChange) {
			HP.value = currentValue / maxValue;
			valueChange = false;
		}
	}
	public void destroy()
	{
		if (null != HP){
			GameObject.Destroy(HP.transform.parent.gameObject);
		}
	}
}
