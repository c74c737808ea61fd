/*
 * Drives a physics car forward up to a speed cap and holds it at train crossings while the
 * matching GameManager flag is closed. A crossing trigger sets CarStopTrigger to that crossing's
 * number and makes the body kinematic, and FixedUpdate frees it once that flag clears. The finish
 * trigger disables the car and updates the crossed count, while hitting a train plays a crash and
 * can start game over.
 */
using UnityEngine;

public class Car : MonoBehaviour
{
	[HideInInspector] private GameManager GM;
	[HideInInspector] private Rigidbody RB;

	[Header("BASIC")]
	public float MaxSpeed = 10f;
	public float Acceleration = 2f;

	[HideInInspector] public int CarStopTrigger;

	private void Awake()
	{
		RB = GetComponent<Rigidbody>();
		GM = FindObjectOfType<GameManager>();
	}

	private void FixedUpdate()
	{
		if (GM.PauseGame)
		{
			return;
		}

		// Force is added only while speed is at or below MaxSpeed, so one step can push speed
		// slightly past the cap.
		if (RB.velocity.magnitude <= MaxSpeed)
		{
			RB.AddRelativeForce(Vector3.forward * Acceleration);
		}

		// Zero means the car is not held; 1 to 4 name the crossing whose flag must open before the
		// body is made non-kinematic again.
		if(CarStopTrigger > 0)
		{			
			if (CarStopTrigger == 1 && !GM.CrossingClosed_1)
			{
				RB.isKinematic = false;
				CarStopTrigger = 0;
			}
			if (CarStopTrigger == 2 && !GM.CrossingClosed_2)
			{
				RB.isKinematic = false;
				CarStopTrigger = 0;
			}
			if (CarStopTrigger == 3 && !GM.CrossingClosed_3)
			{
				RB.isKinematic = false;
				CarStopTrigger = 0;
			}
			if (CarStopTrigger == 4 && !GM.CrossingClosed_4)
			{
				RB.isKinematic = false;
				CarStopTrigger = 0;
			}
		}
	}

	private void OnTriggerEnter(Collider other)
	{
		if (other.CompareTag("CarStopTrigger_TrainCrossing_1"))
		{
			if (GM.CrossingClosed_1)
			{
				CarStopTrigger = 1;
				RB.isKinematic = true;
			}
		}

		if (other.CompareTag("CarStopTrigger_TrainCrossing_3"))
		{
			if (GM.CrossingClosed_2)
			{
				CarStopTrigger = 2;
				RB.isKinematic = true;
			}
		}

		if (other.CompareTag("CarStopTrigger_TrainCrossing_2"))
		{
			if (GM.CrossingClosed_3)
			{
				CarStopTrigger = 3;
				RB.isKinematic = true;
			}
		}

		if (other.CompareTag("CarStopTrigger_TrainCrossing_4"))
		{
			if (GM.CrossingClosed_4)
			{
				CarStopTrigger = 4;
				RB.isKinematic = true;
			}
		}

		if (other.CompareTag("CarFinishTrigger"))
		{
			DisableCar();

			GM.CarsCrossed++;
			GM.CarsLeft.text = GM.SetCarsLeftText();
		}
	}

	private void OnCollisionEnter(Collision other)
	{
		if (other.transform.CompareTag("Train"))
		{
			GM.SM.CrashSound();

			RB.constraints = RigidbodyConstraints.None;

			// Game over starts only while neither end screen is showing and the game is not
			// paused, so later train hits do not start it again.
			if (!GM.UI_LevelFailed.activeSelf && !GM.UI_LevelFinished.activeSelf && !GM.PauseGame)
			{
				GM.StartCoroutine(GM.GameOver());
			}
		}
	}

	public void DisableCar()
	{
		// These lookups cover calls made before Awake, which does not run while the object has
		// never been active.
		if(RB == null)
		{
			RB = GetComponent<Rigidbody>();
		}
		if (GM == null)
		{
			GM = FindObjectOfType<GameManager>();
		}


		RB.isKinematic = true;

		gameObject.SetActive(false);

		GM.ActiveCars--;
	}

	public void EnableCar(Transform Pos)
	{
		if (RB == null)
		{
			RB = GetComponent<Rigidbody>();
		}
		if (GM == null)
		{
			GM = FindObjectOfType<GameManager>();
		}

		RB.isKinematic = false;

		gameObject.SetActive(true);

		transform.position = Pos.position;
		transform.eulerAngles = Pos.eulerAngles;
		// Y and Z rotation stay locked while driving; a train hit clears all constraints.
		RB.constraints = RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
	}
}
