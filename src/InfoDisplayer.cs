using UnityEngine;

//	Use this to show some infomation about something in a prompt then block the background.
public class InfoDisplayer : MonoBehaviour 
{
    [SerializeField] private GameObject infoDisplayerObject;
    [SerializeField] private UILabel infoLabel;
    
    /// <summary>
    /// Sending "OnClick" plays the panel's UIPlayAnimation as if it had been clicked.
    /// </summary>
    public void DisplayInfo(string info)
    {
        NGUITools.SetActive(infoDisplayerObject, true);
        infoDisplayerObject.GetComponent<UIPlayAnimation>().SendMessage("OnClick");

        GUIBlocker.Instance.BlockGUI();

        infoLabel.text = info;
    }

    /// <summary>
    /// Only releases the GUI block; the panel's own close is left to its UI.
    /// </summary>
    public void DismissInfo()
    {
        GUIBlocker.Instance.UnBlockGUI();
    }
}
