/*
 * Shows the Arrow object when any collider enters this trigger, and hides it again after just over
 * five seconds or when Reset is called.
 */
using UnityEngine;

public class ActivateTrainArrow : MonoBehaviour
{
	public GameObject Arrow;
	bool Activated;
	float Tim = 0;

	private void Start()
	{
		Arrow.SetActive(false);
	}

	private void Update()
	{
		if (Activated)
		{
			Tim += Time.deltaTime;
			if (Tim > 5f)
			{
				Reset();
			}
		}
	}

	void ActivateArrow()
	{
		Activated = true;
		// Zeroing the timer here means a new entry while the arrow is showing restarts the five
		// seconds.
		Tim = 0;
		Arrow.SetActive(true);
	}

	private void OnTriggerEnter(Collider other)
	{
		ActivateArrow();
	}

	public void Reset()
	{
		Tim = 0;
		Activated = false;
		Arrow.SetActive(false);
	}
}
