/*
 * Each physics step, this matches the mesh to its WheelCollider's rotation, turned by the
 * collider's steer angle.
 */
using UnityEngine;

public class wheelBoardAlignment : MonoBehaviour
{

    public WheelCollider CorrespondingCollider;
    private float RotationValue;
    int wheelRotation = 0;


    void FixedUpdate()
    {
        transform.rotation = CorrespondingCollider.transform.rotation * Quaternion.Euler(RotationValue, CorrespondingCollider.steerAngle, wheelRotation);
    }

}
