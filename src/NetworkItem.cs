/*
 * The owning client streams position and X rotation. Every other client stores these as targets
 * and eases toward them each frame.
 */
using UnityEngine;

//Synchronizes the position and rotation of an item that is
//available to the player in game.

public class NetworkItem : Photon.MonoBehaviour
{
    private float targetItemAxis = 0f;
    private Vector3 targetItemPos = Vector3.zero;

    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.isWriting)
        {
            stream.SendNext(transform.position);
            // The receiving side must read values in this same order: position first, then the X
            // angle.
            stream.SendNext(transform.eulerAngles.x);
        }
        else
        {
            targetItemPos = (Vector3)stream.ReceiveNext();
            targetItemAxis = (float)stream.ReceiveNext();
        }
    }


    void Update()
    {
        SyncSmooth();
    }

    private void SyncSmooth()
    {
        // The owner's transform is authoritative, so it is never overwritten.
        if (photonView.isMine)
            return;

        // Moves a share of deltaTime*5 of the remaining gap each frame, about 8 percent at 60 fps.
        transform.position = Vector3.Lerp(transform.position, targetItemPos, Time.deltaTime * 5);

        Vector3 currentRotation = transform.eulerAngles;
        // LerpAngle takes the short way across the 0/360 wrap.
        currentRotation.x = Mathf.LerpAngle(currentRotation.x, targetItemAxis, Time.deltaTime * 5);
        transform.eulerAngles = currentRotation;
    }
}
