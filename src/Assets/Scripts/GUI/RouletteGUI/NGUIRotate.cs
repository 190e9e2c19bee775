using UnityEngine;

// Turns its object around the screen's axis while active.
public class NGUIRotate : MonoBehaviour
{
	public bool isActive;
	public float m_degreesPerSecond = 90f;

	void Update()
	{
		if (isActive)
			transform.localRotation = transform.localRotation * Quaternion.Euler(0f, 0f, -m_degreesPerSecond * Time.deltaTime);
	}
}
