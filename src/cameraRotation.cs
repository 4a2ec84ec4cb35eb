using UnityEngine;

/// <summary>
/// Keeps the main camera distance units behind its target, turned as the target is.
/// </summary>
public class cameraRotation : MonoBehaviour {

    public Transform target;
    public float distance = 12;
    public float min = 10;
    public float max = 14;

    void LateUpdate()
    {
        distance = Mathf.Clamp(distance, min, max);
        transform.rotation = target.rotation;
        transform.position = target.position - target.rotation * Vector3.forward * distance;
    }
}
