/*
 * Yaws this object from its starting local rotation by the wheel's normalizedTurn, so ±1 gives
 * ±360 degrees.
 */
using UnityEngine;

public class cabSteering : MonoBehaviour {

    Quaternion origRotation;
    public TouchSteering wheelDegree;

    void Start()
    {
        origRotation = transform.localRotation;

    }

    void Update()
    {
        transform.localRotation = origRotation * Quaternion.Euler(0, wheelDegree.normalizedTurn * 360, 0);

    }
}
