/*
 * Drives a pooled train: it speeds up under physics until it reaches a random top speed chosen at
 * spawn, and it returns to the pool at a distant finish trigger. Enable and Disable keep
 * GameManager.ActiveTrains in step.
 */
using UnityEngine;

public class Train : MonoBehaviour {

    public float MaxSpeed = 10;
    public float Acceleration = 2;

    private float ActualMaxSpeed = 1;

    private Vector3 StartPos;

    GameManager GM;
    Rigidbody RB;
    private void Awake()
    {
        RB = GetComponent<Rigidbody>();
        GM = FindObjectOfType<GameManager>();
    }

    private void FixedUpdate()
    {
        if (GM.PauseGame)
            return;

        // Force is added only while speed is at or below the cap, so speed hovers just above
        // ActualMaxSpeed and no braking is applied.
        if (RB.velocity.magnitude <= ActualMaxSpeed)
        {
            RB.AddRelativeForce(Vector3.forward * Acceleration);
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if(other.CompareTag("TrainFinishTrigger"))
        {
            // A finish trigger within 40 units of the spawn point is ignored, so a train can pass
            // one near its start without being removed.
            if(Vector3.Distance(other.transform.position,StartPos)>40)
            {
                DisableTrain();
            }
        }
    }

    public void DisableTrain()
    {
        // RB and GM are fetched here too, so the method still works when Awake has not run, as for
        // a train that has never been active.
        if (RB == null)
        {
            RB = GetComponent<Rigidbody>();
        }

        if (GM == null)
        {
            GM = FindObjectOfType<GameManager>();
        }

        RB.isKinematic = true;
        gameObject.SetActive(false);
        GM.ActiveTrains--;
    }

    public void EnableTrain(Transform Pos)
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

        // With MaxSpeed 10 the cap falls between about 6.67 and 15.
        ActualMaxSpeed = Random.Range(MaxSpeed - MaxSpeed / 3, MaxSpeed + MaxSpeed / 2);

        StartPos = Pos.position;
    }
}
