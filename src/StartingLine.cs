using UnityEngine;
using DarkTonic.MasterAudio;

public class StartingLine : MonoBehaviour
{
	public float startTimer;
	[SerializeField]
	private Material diffuse;
	[SerializeField]
	private Material emmisive;
	
	private GameObject redLight;
	private GameObject yellowLight;
	private GameObject greenLight;
	
	private bool started;
	private UILabel startCountDownUI;
	
	public delegate void OnStart();

	public event OnStart onStart;
	
	/// <summary>
	/// Update does nothing until this is called.
	/// </summary>
	public void StartCountdown(){
		started = true;
	}
	
	void Awake()
	{
		startCountDownUI = GameObject.Find("Start Count Down").GetComponent<UILabel>();
		
		redLight    = transform.FindChild("RED").gameObject;
	    greenLight  = transform.FindChild("GREEN").gameObject;
	    yellowLight = transform.FindChild("YELLOW").gameObject;
		
		// Red is lit from the start; yellow takes over below 1.5 seconds, green at zero.
		redLight.GetComponent<Renderer>().material = emmisive;
	}
	
	void Update()
	{
		if(!started) return;
		
		startTimer -= Time.deltaTime;
		
		// Above one second the label shows the rounded seconds left.
		if(startTimer > 1)
		{
			startCountDownUI.text = startTimer.ToString("0");
		}
		else if(startTimer < .2f)
		{
			startCountDownUI.text = "START!";
			// Played on the frame the timer falls below 0.2 only.
			if(startTimer + Time.deltaTime >= .2f)
				MasterAudio.PlaySound("start", 1f ,1f, 0, "Pistol Shot_2", false, false);

		}
		
		if(startTimer < 1.5f && startTimer > 0)
		{
			redLight.GetComponent<Renderer>().material = diffuse;
			yellowLight.GetComponent<Renderer>().material = emmisive;
		}
		
		// Runs once, since disabling this component stops further Updates; onStart is raised only
		// when something subscribed, the InputManager enabled only when there is a main player.
		if(startTimer <= 0)
		{
			if(onStart != null) onStart();
			if(TiltControls.MainPlayer != null) TiltControls.MainPlayer.GetComponent<InputManager>().enabled = true;
	        yellowLight.GetComponent<Renderer>().material = diffuse;
	        greenLight.GetComponent<Renderer>().material = emmisive;
			startCountDownUI.enabled = false;
			this.enabled = false;
		}
		
		// The horn sounds on the frame the timer falls to 1.5 or below.
		if(startTimer <= 1.5f && startTimer + Time.deltaTime > 1.5f)
		{
			MasterAudio.PlaySound("Pistol Shot_1", 1f, 1f,0,"Horn_Race Start 1", false, false);
		}
	}

}
