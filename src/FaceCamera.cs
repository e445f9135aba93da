/*
 * Each frame turns the object around its vertical axis so that its back faces the active camera.
 */
using UnityEngine;

public class FaceCamera : MonoBehaviour {

    private Vector3 targetposition;

    private void Update()
    {
        {
            targetposition = Singleton<MultiplayerLevelManager>.Instance.GetActiveCamera().position;
            // Using the object's own height keeps the look direction level, so it turns but never
            // tilts.
            targetposition.y = transform.position.y;

            transform.LookAt(targetposition);
            transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y + 180f, transform.eulerAngles.z);
        }
        
    }
}
