/*
 * Any collision with an object not tagged noHit hides the control buttons and fails the level.
 */
using UnityEngine;

public class hitSomething : MonoBehaviour {



	
    public controlScript guiController;

    public void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.tag == "noHit")
            return;
		guiController.destroyButtons();
        guiController.fireFailed();
    }
}
