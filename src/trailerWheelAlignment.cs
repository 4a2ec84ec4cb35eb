/*
 * Each physics step, this poses the trailer wheel mesh from its WheelCollider's rotation, steer
 * angle and accumulated roll. Colliders named Fr or Rr turn the mesh 180 degrees about z.
 */
using UnityEngine;

public class trailerWheelAlignment : MonoBehaviour
{

    public WheelCollider CorrespondingCollider;
    private float rotationValue;
    int wheelRotation = 0;


	void Start () {
        if (CorrespondingCollider.name == "Fr" || CorrespondingCollider.name == "Rr")
            wheelRotation = 180;
        else
            wheelRotation = 0;

	}


    void FixedUpdate()
    {
        transform.rotation = CorrespondingCollider.transform.rotation * Quaternion.Euler(rotationValue, CorrespondingCollider.steerAngle, wheelRotation);
        // rpm × 6 is degrees per second (360 / 60).
        rotationValue += CorrespondingCollider.rpm * 6 * Time.deltaTime;
    }

}
