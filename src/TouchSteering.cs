/*
 * Turns a touch-dragged on-screen steering wheel into a steering value. On a repeating timer,
 * RotateWheelIfTouched asks isGameObjectTouched whether a touch's ray hits an object with this
 * object's name. While the wheel is held, the change in the touch's angle around the wheel centre,
 * scaled by a saved speed, adds to angleSum. Once it is released, angleSum decays toward zero.
 * Each tick, angleSum is written to the vehicle as normalizedTurn and shown by rotating this
 * transform.
 */
using UnityEngine;

[System.Serializable] 
public class TouchInfos
{
    public bool isTouched;
    public RaycastHit hitInfo;
    public Touch touchInfo;

    public TouchInfos(bool isTouched, RaycastHit hitInfo, Touch touchInfo)
    {
        this.isTouched = isTouched;
        this.hitInfo = hitInfo;
        this.touchInfo = touchInfo;
    }

    public TouchInfos(bool isTouched)
    {
        this.isTouched = isTouched;
    }
}

[System.Serializable] 
public class TouchSteering : MonoBehaviour
{

    public Camera camToUse;
	public DriveScript vehicleScript;
    float firstAngle;
    float previousAngle;
    float angleSum;
	public float normalizedTurn;
    public int MAX_ROTATION = 360;
    Transform myTransform;
    /// <summary>
    /// This cached 1 / MAX_ROTATION maps an angleSum of ±MAX_ROTATION to ±1.
    /// </summary>
    float ONE_UPON_MAX_ROTATION;
	float steeringSpeed;
	float steeringReturn;

    public TouchSteering()
    {

        ONE_UPON_MAX_ROTATION = 1f / MAX_ROTATION;

    }

    void Start()
    {
        myTransform = transform;
        // A MAX_ROTATION set in the inspector arrives after the constructor, so the factor is taken
        // again here.
        ONE_UPON_MAX_ROTATION = 1f / MAX_ROTATION;

        // The call repeats every 0.0333 s, about 30 times a second, starting 0.1 s after Start.
        InvokeRepeating("RotateWheelIfTouched", 0.1f, 0.033333335f);
		// A saved steeringSpeedValue of 50 gives a factor of 1, so one degree of finger sweep
		// turns the wheel one degree. A missing key reads as 0, and then dragging does not move
		// the wheel.
		steeringSpeed = PlayerPrefs.GetFloat("steeringSpeedValue")/50;
		steeringReturn = 1 - (PlayerPrefs.GetFloat("steeringReturnValue")/100);
    }



    public virtual void RotateWheelIfTouched()
	{

        RaycastHit hitInfo = new RaycastHit();

        TouchInfos infos = isGameObjectTouched(name);
        if (infos.isTouched)
        {
            hitInfo = infos.hitInfo;

            // Touches within 0.02 units of the centre are ignored, since the angle swings sharply
            // there.
            if (Vector3.Distance(hitInfo.point, myTransform.position) > 0.02f)
            {
                // A firstAngle of 0 marks a new grab, so the first hit only sets the reference
                // angle and the wheel does not jump.
                if (firstAngle == 0)
                {
                    firstAngle = Mathf.Atan2(hitInfo.point.x - myTransform.position.x, hitInfo.point.y - myTransform.position.y) * Mathf.Rad2Deg;
                    previousAngle = (360 + firstAngle) % 360;

                }
                else
                {
                    // Atan2(dx, dy) gives the angle from the +y axis toward +x, which is converted
                    // to degrees and shifted into the 0..360 range.
                    float tempAngle = (360 + (Mathf.Atan2(hitInfo.point.x - myTransform.position.x, hitInfo.point.y - myTransform.position.y)) * Mathf.Rad2Deg) % 360;


                    // Si on a 180 => 20 deg ou l'inverse
                    if (Mathf.Abs(tempAngle - previousAngle) > 300)
                    {
                        // This handles crossing the 0/360 seam. A previous angle of 350 and a new
                        // one of 10 give -340, which is corrected to +20 before scaling; the
                        // reverse case gives -20.
                        if (tempAngle - previousAngle < 0)
                        {
                            angleSum = angleSum + ((360 + (tempAngle - previousAngle))*steeringSpeed);
                        }
                        else
                            angleSum = angleSum + ((tempAngle - previousAngle - 360)*steeringSpeed);
                    }
                    else
                    {
					angleSum = angleSum + ((tempAngle - previousAngle)*steeringSpeed);
                    }

                    angleSum = Mathf.Clamp(angleSum, -MAX_ROTATION, MAX_ROTATION);
                    previousAngle = tempAngle;
                }
            }
        }
        else
        {
                firstAngle = 0;
                previousAngle = 0;
				// On release, a return factor of 0.9 turns an angleSum of 100 into 90, then 81,
				// and so on, and it snaps to 0 once it falls below 1.
				angleSum = angleSum * steeringReturn;

				if(Mathf.Abs(angleSum) < 1)
	                angleSum = 0;
        }

        normalizedTurn = angleSum * ONE_UPON_MAX_ROTATION;
		vehicleScript.steeringInput = normalizedTurn;
        myTransform.eulerAngles = new Vector3(0, 0, -angleSum);
    }



    /// <summary>
    /// Returns the first touch whose ray's nearest collider is named objName, so a hit on another
    /// object in front counts as not touched.
    /// </summary>
    public virtual TouchInfos isGameObjectTouched(string objName)
    {
        foreach (Touch t in Input.touches)
        {
            Ray ray = camToUse.ScreenPointToRay(t.position);

            RaycastHit hitInfo = new RaycastHit();



            if (Physics.Raycast(ray, out hitInfo))
            {

                if (hitInfo.collider.gameObject.name == objName)
                    return new TouchInfos(true, hitInfo, t);
            }
        }
        return new TouchInfos(false);
    }

    /// <summary>
    /// Returns true when any touch exists and a ray through position hits some collider; the
    /// touches' own positions are not used.
    /// </summary>
    public virtual bool checkTouch(Vector2 position)
    {
        foreach (Touch t in Input.touches)
        {
            Ray ray = camToUse.ScreenPointToRay(position);
            RaycastHit hitInfo = new RaycastHit();
            if (Physics.Raycast(ray, out hitInfo))
            {
                return true;
            }
        }
        return false;
    }
}
