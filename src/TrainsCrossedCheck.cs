/*
 * Counts trains passing through a trigger zone. Each train that enters is recorded, and when it
 * leaves, its entry is removed and GameManager.TrainsCrossed is raised; Reset clears the record,
 * so a train inside during a reset is not counted on exit.
 */
using UnityEngine;
using System.Collections.Generic;

public class TrainsCrossedCheck : MonoBehaviour {
    public List<Transform> TrainList = new List<Transform>();

    GameManager GM;
    public bool Blocked;

    public int ObjectsInside;

    private void Awake()
    {
        GM = FindObjectOfType<GameManager>();
    }

    public void Reset()
    {
        TrainList.Clear();
        Blocked = false;
        ObjectsInside = 0;
    }

    private void OnTriggerEnter(Collider other)
    {
            if (other.CompareTag("Train"))
            {
                TrainList.Add(other.transform);
            }
    }

    private void OnTriggerExit(Collider other)
    {
            if (other.CompareTag("Train"))
            {
                for (int i = 0; i < TrainList.Count; i++)
                {
                    // Instance IDs match the exact train object, so several trains inside at once
                    // are told apart.
                    if(TrainList[i].transform.GetInstanceID()== other.transform.GetInstanceID())
                    {
                        TrainList.RemoveAt(i);
                        GM.TrainsCrossed++;
                    }
                }
            }
    }
}
