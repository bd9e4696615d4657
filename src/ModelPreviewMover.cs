using UnityEngine;

/// <summary>
/// Spins a preview model around its Y axis while the NGUI drag area is held. The speed is set by
/// how far the mouse has moved horizontally from the point where the press began.
/// </summary>
public class ModelPreviewMover : MonoBehaviour {

    [SerializeField]
    GameObject modelPreview;
    [SerializeField]
    float sensitivity;
    [SerializeField]
    UIEventListener uiListener;

    bool rotating;
    Vector3 pressMousePos;
	
    void Awake()
    {
        RegisterClicks();
    }

    void RegisterClicks()
    {
        uiListener.onPress += OnDragAreaClicked;
    }

    /// <summary>
    /// A press starts rotation; the release, or Update seeing the left button released, stops it.
    /// </summary>
    public void OnDragAreaClicked(GameObject sender, bool state)
    {
        Debug.Log(state);
        rotating = state;
        // Recorded on release as well as on press; only the press value is used while rotating.
        pressMousePos = new Vector3(Input.mousePosition.x, Input.mousePosition.y, Input.mousePosition.z);
    }

    void Update()
    {
        if (rotating && Input.GetMouseButtonUp(0))
        {
            rotating = false;
        }

        if (rotating)
        {
            UpdateRotate();
        }
    }

    void UpdateRotate()
    {
        // Measured from the press point, not the previous frame, so the model keeps turning while
        // the mouse stays off that point. For example, 50 pixels right with sensitivity 0.1 turns
        // it 5 degrees every frame.
        float deltaX = Input.mousePosition.x - pressMousePos.x;

        deltaX *= sensitivity;

        modelPreview.transform.Rotate(new Vector3(0, deltaX, 0));
    }

    
}
