/*
 * Turns desktop keys, or device tilt on Android and iPhone, into TiltControls inputs on the same
 * object. Update reads keys only when touch controls are off: it sends lane switches once per
 * press and tilt on every held frame. FixedUpdate reads the accelerometer only when touch controls
 * are on. tilting is cleared at the start of each Update and set by whichever path sends a tilt.
 */
using UnityEngine;

public class InputManager : MonoBehaviour 
{
	public float inputThreshold = 0.01f;
	public bool useXboxController;
	public float tiltSensativity = 2.0f;
	public float swipeVerticalBias = 1.0f;
	[SerializeField]
	private float minSwipeDist = 0.25f;
	/// <summary>
	/// When true, W and S switch lanes and D and A tilt; when false, A and D switch lanes and W and
	/// S tilt. Arrow keys work in both layouts.
	/// </summary>
	public bool isHorizontalTilt = false;
	[HideInInspector]
	public bool tilting = false;
    private bool useTouchControls;
    private int swipeIndex = -1;
    private Vector2 startPos = Vector2.zero;
	private float inputX;
	private TiltControls controls;
    private Rect buttons;
    private float tapDown;
	
	void Start () 
	{
		controls = GetComponent<TiltControls>();
        // use tilt controls on mobile devices
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
		{
            useTouchControls = true;
        }
        // Multiplying by dots per inch turns the serialized distance, read as inches, into pixels.
        minSwipeDist *= Screen.dpi;

        // Covers the last 30% of the screen's width and height.
        buttons = new Rect(Screen.width * 0.7f, Screen.height * 0.7f, 
                            Screen.width * 0.3f, Screen.height * 0.3f);
	}

	void Update ()
	{
		tilting = false;
        if (!useTouchControls)
        {
            // GetKeyDown is true only on the press frame, so holding a key moves one lane; the
            // else keeps up and down from both firing on one frame.
            if ((isHorizontalTilt && Input.GetKeyDown(KeyCode.W))
                    || (!isHorizontalTilt && Input.GetKeyDown(KeyCode.A))
                    || Input.GetKeyDown(KeyCode.LeftArrow))
            {
                controls.processInput(TiltControls.SWITCHLANEUP, 1.0f);
            }
            else if ((isHorizontalTilt && Input.GetKeyDown(KeyCode.S))
                    || (!isHorizontalTilt && Input.GetKeyDown(KeyCode.D))
                    || Input.GetKeyDown(KeyCode.RightArrow))
            {
                controls.processInput(TiltControls.SWITCHLANEDOWN, 1.0f);
            }

            if ((isHorizontalTilt && Input.GetKey(KeyCode.D))
                    || (!isHorizontalTilt && Input.GetKey(KeyCode.W))
                    || Input.GetKey(KeyCode.UpArrow))
            {
                controls.processInput(TiltControls.TILTFORWARD, 1.0f);
                tilting = true;
            }
            else if ((isHorizontalTilt && Input.GetKey(KeyCode.A))
                    || (!isHorizontalTilt && Input.GetKey(KeyCode.S))
                    || Input.GetKey(KeyCode.DownArrow))
            {
                controls.processInput(TiltControls.TILTBACK, 1.0f);
                tilting = true;
            }

            // Space sends both BUNNYHOP and BAILCORRECTION on the same frame.
            if (Input.GetKeyDown(KeyCode.Space))
            {
                controls.processInput(TiltControls.BUNNYHOP, 1.0f);
            }
            // S also steers or tilts depending on isHorizontalTilt, so STOMPDOWN fires alongside that
            // input.
            if (Input.GetKeyDown(KeyCode.S))
            {
                controls.processInput(TiltControls.STOMPDOWN, 1.0f);
            }
            if (Input.GetMouseButtonDown(1) || Input.GetKeyDown(KeyCode.E) || Input.GetKeyDown(KeyCode.LeftControl))
            {
                controls.processInput(TiltControls.STOMPDOWN, 1.0f);
            }
            if (Input.GetKeyDown(KeyCode.X))
            {
                GamePlayUI.ItemButton.Instance.buttonAction();
            }
            if (Input.GetKeyDown(KeyCode.Space))
            {
                controls.processInput(TiltControls.BAILCORRECTION, 1.0f);
            }
        }
	}


	void FixedUpdate()
	{
        if (useTouchControls)
        {
            if (isHorizontalTilt)
			{
				//if the input is greater or less than the limit
				if((-Input.acceleration.x > inputThreshold) || (-Input.acceleration.x < -inputThreshold))
				{
					// Both directions go through TILTBACK; only the sign of the amount differs.
					controls.processInput(TiltControls.TILTBACK, (-Input.acceleration.x*tiltSensativity));
					tilting = true;
				}
			}
			else
			{
				//if the input is greater or less than the limit
				inputX = -Input.acceleration.y + -0.8f;
				// The y reading is shifted by 0.8 before the dead zone. For example,
				// acceleration.y of -0.5 gives 0.5 - 0.8 = -0.3, which passes ±0.01 and sends -0.6
				// at the default sensitivity of 2.
				if((inputX > inputThreshold) || (inputX < -inputThreshold))
				{
					controls.processInput(TiltControls.TILTBACK, (inputX*tiltSensativity));
					tilting = true;
				}
			}
        }
	}
}
