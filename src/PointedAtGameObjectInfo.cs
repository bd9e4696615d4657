using UnityEngine;

/// <summary>
/// Shows some info about the PhotonView of the object the mouse points at.
/// </summary>
[RequireComponent(typeof(InputToEvent))]
public class PointedAtGameObjectInfo : MonoBehaviour
{
    /// <summary>
    /// Mouse y is flipped because Input.mousePosition counts from the bottom-left and GUI rects
    /// from the top-left. The label sits 5 px right of and 15 px above the cursor.
    /// </summary>
    void OnGUI()
    {
        if (InputToEvent.goPointedAt != null)
        {
            PhotonView view = InputToEvent.goPointedAt.GetPhotonView();
            if (view != null)
            {
                // The last field reads "scene" for scene views, "mine" for local views, otherwise
                // the owner id.
                GUI.Label(new Rect(Input.mousePosition.x + 5, Screen.height - Input.mousePosition.y - 15, 300, 30), string.Format("ViewID {0} InstID {1} Lvl {2} {3}", view.viewID, view.instantiationId, view.prefix, (view.isSceneView) ? "scene" : ((view.isMine) ? "mine" : "owner: "+view.ownerId)));
            }
        }
    }
}
