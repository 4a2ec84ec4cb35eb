/*
 * At start, moves the Rigidbody's center of mass to the marker's local position.
 */
using UnityEngine;

public class setMass : MonoBehaviour {



    public Transform centerOfMass;
	// Use this for initialization
	void Start () {
        GetComponent<Rigidbody>().centerOfMass = centerOfMass.localPosition;
	}
	

}
