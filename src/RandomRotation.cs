/*
 * Randomizes a decoration on Awake: shows exactly one child, picks a random yaw and nudges the
 * position from its start point.
 */
using UnityEngine;

public class RandomRotation : MonoBehaviour {
    public Transform[] TreeList;
    private Vector3 StartPos;
    // Use this for initialization
    void Awake()
    {
        StartPos = transform.localPosition;
        // GetComponentsInChildren includes this object's own transform at index 0, which is why
        // the loops and the pick start at 1.
        TreeList = transform.GetComponentsInChildren<Transform>();
        Rot();
    }

    public void Rot()
    {
        for(int i =1; i<TreeList.Length; i++)
        {
            TreeList[i].gameObject.SetActive(false);
        }

        TreeList[Random.Range(1, TreeList.Length)].gameObject.SetActive(true);

            transform.eulerAngles = new Vector3(transform.eulerAngles.x, Random.Range(0, 360), transform.eulerAngles.z);

        // The integer overload of Random.Range excludes its maximum, so each offset is -1 or 0.
        transform.localPosition = new Vector3(StartPos.x + Random.Range(-1, 1), StartPos.y, StartPos.z + Random.Range(-1, 1));
    }
}
