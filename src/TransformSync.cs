/*
 * Keeps a networked plane's position, rotation, propeller RPM and landing gear matched across
 * players through Photon. The owning client writes these four values on each serialization tick;
 * other clients read them into fields, and Update eases the transform toward them and passes the
 * rest to PlaneVisuals.
 */
using UnityEngine;


public class TransformSync : Photon.MonoBehaviour
{
    private Vector3 pos;
    private Quaternion rot;
    private float rpm;
    private bool landingGearStatus;

    private Transform myTransform;
    private PlaneVisuals planeVisuals;

    private void Awake () {
        myTransform = transform;
    }

    private void Start () {
        Debug.Log("START " + gameObject.name);
        planeVisuals = gameObject.GetComponent<PlaneVisuals>();

        if (!photonView.isMine) {
            Debug.Log("IS MINE " + gameObject.name);
            planeVisuals.PreparePlaneToShow();
            // Reads the plane data that the owner stored as a serialized string under the Plane
            // custom property.
            MyPlane enemyPlaneData = MultiplayerSerialization.Deserialize<MyPlane>((string) photonView.owner.CustomProperties["Plane"]);
            planeVisuals.UpdateVisualUpgrades(enemyPlaneData.upgradeVisual);
            planeVisuals.SetMultiplayerName(photonView.owner.NickName);
            gameObject.name = photonView.owner.NickName + "_" + photonView.owner.CustomProperties["Color"];
            gameObject.transform.SetParent(MultiplayerLevelManager.Instance.gameObject.transform);
        }
    }

    private void Update () {
        if (!photonView.isMine) {
            // Each frame covers a Time.deltaTime*5 share of the remaining gap, about 0.083 at 60
            // fps, so the plane glides between updates instead of jumping.
            myTransform.position = Vector3.Lerp(myTransform.position, this.pos, Time.deltaTime * 5);
            myTransform.rotation = Quaternion.Slerp(myTransform.rotation, this.rot, Time.deltaTime * 5);
            planeVisuals.UpdatePropellars(rpm);
            planeVisuals.UpdateLandingTrain(landingGearStatus);
        }
    }

    private void OnPhotonSerializeView ( PhotonStream stream, PhotonMessageInfo info ) {
        if (stream.isWriting) {
            // The reader takes values back by position with casts, so this order must match the
            // else branch exactly.
            stream.SendNext(myTransform.position);
            stream.SendNext(myTransform.rotation);
            stream.SendNext(planeVisuals.GetRPM());
            stream.SendNext(planeVisuals.GetLandingGearStatus());
        }
        else {
            pos = (Vector3) stream.ReceiveNext();
            rot = (Quaternion) stream.ReceiveNext();
            rpm = (float) stream.ReceiveNext();
            landingGearStatus = (bool) stream.ReceiveNext();
        }
    }
}
