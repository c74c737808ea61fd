using UnityEngine;

/// <summary>
/// Adds a pulse of 0 to 0.2 on every axis to the start scale, taking 0.2 seconds each way.
/// </summary>
public class ObjectScaler : MonoBehaviour {

    Transform Tr;

    Vector3 ls;
	// Use this for initialization
	void Start () {
        Tr = transform;
        ls = Tr.localScale;
	}
	
	// Update is called once per frame
	void Update () {
        Tr.localScale = new Vector3(Mathf.PingPong(Time.time,0.2f)+ls.x, Mathf.PingPong(Time.time, 0.2f)+ls.y, Mathf.PingPong(Time.time, 0.2f)+ls.z);
	}
}
