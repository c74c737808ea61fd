/*
 * Counts colliders inside this trigger and reports the spawn point as blocked while at least one
 * remains.
 */
using UnityEngine;

public class CarSpawn : MonoBehaviour
{
	public bool Blocked;
	public int ObjectsInside;

	/// <summary>
	/// Zeroes the count, which otherwise depends on matching enter and exit events.
	/// </summary>
	public void Reset()
	{
		Blocked = false;
		ObjectsInside = 0;
	}

	private void OnTriggerEnter(Collider other)
	{
		ObjectsInside++;

		Blocked = true;
	}

	private void OnTriggerExit(Collider other)
	{
		ObjectsInside--;

		if (ObjectsInside == 0)
		{
			Blocked = false;
		}
	}
}
