using UnityEngine;

/// <summary>Example gui that shows while connecting and the current connection status.</summary>
public class ShowStatusWhenConnecting : MonoBehaviour
{
    public GUISkin Skin;

    void OnGUI()
    {
        if (this.Skin != null)
        {
            GUI.skin = this.Skin;
        }

        float width = 400;
        float height = 100;
        Rect area = new Rect((Screen.width - width)/2, (Screen.height - height)/2, width, height);
        GUILayout.BeginArea(area, GUI.skin.box);
        // The skin must define at least one custom style, or this index throws.
        GUILayout.Label("Connecting" + this.GetConnectingDots(), GUI.skin.customStyles[0]);

        GUILayout.Label("Status: " + PhotonNetwork.connectionStateDetailed);
        GUILayout.EndArea();

        // Once disabled, OnGUI no longer runs, so this check also ends all drawing.
        if (PhotonNetwork.connectionStateDetailed == PeerState.Joined)
        {
            // by disabling this component, the UI disappears
            this.enabled = false;
        }
    }

    /// <summary>
    /// Just some cosmetics
    /// </summary>
    private string GetConnectingDots()
    {
        string dots = string.Empty;
        // Cycles through 0 to 3 dots, a full cycle every 4/3 s. At t = 1.0 s: 3 % 4 = 3 dots. At t
        // = 1.5 s: 4.5 % 4 = 0.5, which floors to 0.
        int glyphRange = Mathf.FloorToInt((Time.timeSinceLevelLoad * 3) % 4);
        for (int i=0; i<glyphRange; i++)
        {
            dots += " .";
        }
        return dots;
    }
}
