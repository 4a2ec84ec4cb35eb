/*
 * Exposes inspector fields for the truck's DriveScript, the trailer's six WheelColliders and a
 * trailerGranted flag.
 */
using UnityEngine;

public class trailerForce : MonoBehaviour {

    public DriveScript truckHandler;
    public WheelCollider trailerFl;
    public WheelCollider trailerFr;
    public WheelCollider trailerRl;
    public WheelCollider trailerRr;
    public WheelCollider trailerRl2;
    public WheelCollider trailerRr2;
    public bool trailerGranted;


    void FixedUpdate () {

       
	}

}
