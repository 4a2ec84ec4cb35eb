/*
 * Each physics step, this poses the wheel mesh from its WheelCollider's rotation, steer angle and
 * accumulated roll. Meshes for Frc, Rrc and Rr2c are turned 180 degrees about z.
 */
using UnityEngine;

public class WheelAlignmentScript : MonoBehaviour
{

    public WheelCollider CorrespondingCollider;
    private float RotationValue;
    int wheelRotation = 0;

    // Use this for initialization
    void Start()
    {
		if(CorrespondingCollider.name == "Frc" || CorrespondingCollider.name == "Rrc" || CorrespondingCollider.name == "Rr2c")
			wheelRotation = 180;
    }

    void FixedUpdate()
    {
        transform.rotation = CorrespondingCollider.transform.rotation * Quaternion.Euler(RotationValue, CorrespondingCollider.steerAngle, wheelRotation);
        // rpm × 6 is degrees per second (360 / 60).
        RotationValue += CorrespondingCollider.rpm * 6 * Time.deltaTime;
    }

}
