using UnityEngine;

/// <summary>
/// Spins the wheel a fixed 8 degrees per frame while the body moves faster than 0.1, so the spin
/// rate follows frame rate, not speed.
/// </summary>
public class WheelRotation : MonoBehaviour {

    public Rigidbody RB;
    Transform Tr;
	// Use this for initialization
	void Start () {
        Tr = transform;
	}
	
	// Update is called once per frame
	void Update () {
        if(RB.velocity.magnitude>0.1f)
        {
            Tr.Rotate(8,0,0);
        } 
	}
}
