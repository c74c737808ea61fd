/*
 * Pulses the object's scale every frame: each axis gets 0 to 0.1 added to its starting scale,
 * cycling up and back every 1.2 seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class HouseAdsScaler : MonoBehaviour {

    private Image IMG;
    private Transform TR;
    private Vector3 ls;
    private bool S = false;
    void Start()
    {
        TR = transform;
        IMG = GetComponent<Image>();

        ls = transform.localScale;
    }


    // Update is called once per frame
    void Update()
    {

        TR.localScale = new Vector3(Mathf.PingPong(Time.time/6, 0.1f)+ls.x, Mathf.PingPong(Time.time / 6, 0.1f) + ls.y, Mathf.PingPong(Time.time / 6, 0.1f) + ls.z);


    }
}
