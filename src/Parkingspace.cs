/*
 * Counts the ParkingTrigger-tagged colliders that are inside this trigger and tells the controller
 * the level is done when an entry brings the count to four.
 */
using UnityEngine;

public class Parkingspace : MonoBehaviour {

    int parkingTriggerCount;
    public string nextLevelName;
    public controlScript controllerGui;

    void OnTriggerEnter(Collider coll)
    {
        if (coll.tag == "ParkingTrigger")
        {
            parkingTriggerCount++;
            
            // This fires on every entry that reaches four, and fireDone ignores the repeats.
            if (parkingTriggerCount == 4)
            {
            	controllerGui.fireDone();
            }
        }
    }


    void OnTriggerExit(Collider coll)
    {
        if (coll.tag == "ParkingTrigger")
            parkingTriggerCount--;


    }

}
