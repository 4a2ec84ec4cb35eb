/*
 * Hitches the trailer the first time a Trailer-tagged collider enters this trigger. It frees the
 * trailer's Rigidbody, hides both supports, joins the trailer with a new CharacterJoint, plays a
 * sound and moves the camera back. isAttached stops a second joint from being added.
 */
using UnityEngine;
using System.Collections;

public class attachTrailer : MonoBehaviour {

    private CharacterJoint trailerJoint;
    public Transform trailerModel;
    public bool isAttached = false;
    public GameObject support;
    public GameObject support2;
    public GameObject attachPointTrailer;
    public GameObject midPoint;
    public GameObject mainCam;


    IEnumerator OnTriggerEnter(Collider other)
    {
        if (other.tag == "Trailer" && !isAttached)
        {
            isAttached = true;

            // The Rigidbody is made non-kinematic so that the joint can move the trailer.
            trailerModel.GetComponent<Rigidbody>().isKinematic = false;
            support.SetActive(false);
            support2.SetActive(false);
            trailerJoint = gameObject.AddComponent<CharacterJoint>();
            trailerJoint.connectedBody = trailerModel.GetComponent<Rigidbody>();
            trailerJoint.connectedAnchor = attachPointTrailer.transform.position;
            // The limits are structs, so each copy is edited and then assigned back. A limit of
            // 177 degrees lets the trailer swing almost all the way around.
            var swing1 = trailerJoint.swing1Limit;
            swing1.limit = 177;
            trailerJoint.swing1Limit = swing1;

            var swing2 = trailerJoint.swing2Limit;
            swing2.limit = 177;
            trailerJoint.swing2Limit = swing2;

            GetComponent<AudioSource>().PlayOneShot(GetComponent<AudioSource>().clip, 1f);
            midPoint.transform.localPosition = new Vector3(midPoint.transform.localPosition.x, midPoint.transform.localPosition.y, midPoint.transform.localPosition.z - 11);
            mainCam.GetComponent<cameraRotation>().distance = 18;
            mainCam.GetComponent<cameraRotation>().min = 18;
            mainCam.GetComponent<cameraRotation>().max = 20;
            // Waits one second of scaled time, then removes the AudioSource.
            yield return new WaitForSeconds(1);
            Destroy(GetComponent<AudioSource>());

        }
    }
}
