using UnityEngine;

/// <summary>
/// Turns the inputs that controlScript and TouchSteering set into the truck's wheel torques and
/// steer angle.
/// </summary>
public class DriveScript : MonoBehaviour {

    public float gasInput;
    public bool brakeInput;
    public float steeringInput;
    public WheelCollider truckFl;
    public WheelCollider truckFr;
    public WheelCollider truckRl;
    public WheelCollider truckRr;
    public WheelCollider truckRl2;
    public WheelCollider truckRr2;
    public float maxSteerAngle = 30;
    public float maxTorque = 400;
    public float maxBrakeTorque = 1000;

    void FixedUpdate()
    {
        // The front pair steers and the four rear wheels drive; the brake holds all six.
        truckFl.steerAngle = truckFr.steerAngle = steeringInput * maxSteerAngle;
        foreach (WheelCollider wheel in new[] { truckRl, truckRr, truckRl2, truckRr2 })
            wheel.motorTorque = gasInput * maxTorque;
        foreach (WheelCollider wheel in new[] { truckFl, truckFr, truckRl, truckRr, truckRl2, truckRr2 })
            wheel.brakeTorque = brakeInput ? maxBrakeTorque : 0;
    }
}
