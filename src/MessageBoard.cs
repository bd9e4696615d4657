using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Runs the race HUD as a singleton. It queues typed messages and shows each briefly on an NGUI
/// label. It runs a millisecond race timer from StartingLine's onStart event until a Finish message
/// arrives, and keeps per-lap split times. At the finish it shows the results screen, deposits
/// match and placement coins, and counts the coin display up one coin at a time. UI labels are
/// taken from InGamePanel in Start, so OnGUI relies on Start having run.
/// </summary>
public class MessageBoard : MonoBehaviour {

	public static MessageBoard Instance { get; private set;	}
    private const string COIN_MESSAGE = "{0} Coins";
    /// <summary>
    /// Placement bonuses, chosen by clientPlace in RewardCoins; any place outside 1 to 4 earns 0.
    /// </summary>
    private const int COINS_1ST = 40;
    private const int COINS_2ND = 20;
    private const int COINS_3RD = 10;
    private const int COINS_4TH = 0;
    /// <summary>
    /// Coins earned during the match. They are deposited at the finish and then increased by the
    /// placement bonus.
    /// </summary>
    public int matchCoins = 0;
    [SerializeField]
    AudioClip coinSound;
    /// <summary>
    /// Running value shown while counting up; mycoins is the bank balance read before the finish
    /// deposits.
    /// </summary>
    private int showcoins;
    private int mycoins;
	public enum MessageType
	{	RampBoost,
		GoodLanding,
        GoodFlipLanding,
		BarrierPop,
		SlopeBoost,
		Bail,
		TakeOut,
        Lap,
        Finish,
        StartBoost,
        Wheelie,
        Killed,
	};
	private int clientPlace = 0;
    public int ClientPlace { get { return clientPlace; } set { clientPlace = value; } }
	public UIPlayerFinish[] finishBoxes;

    private bool _finishDisplayed = false;
	private List<Message> messages;
	[SerializeField]
	private GUISkin MessageSkin;
	/// <summary>
	/// Elapsed race time in milliseconds, since Update adds deltaTime*1000.
	/// </summary>
	public float timeSinceStart = 0;
	/// <summary>
	/// Timer parts cached by Update for OnGUI and printTime.
	/// </summary>
	private int minutes = 0, seconds = 0, milliSeconds = 0;
	private List<LapPosting> lapPostings;
    private bool started = false;

    private UILabel _messageLabel;
    private UILabel _lapLabel;
    private UILabel _timerLabel;
    [SerializeField]
    private float _messageDisplayTime = .8f;

	private class Message
	{
		public Message(MessageType type, float TTL)
		{	this.type = type;
			this.TTL = TTL;
		}
		
		private MessageType type;
		/// <summary>
		/// Seconds left before Update drops the message.
		/// </summary>
		public float TTL;
		public MessageType Type
		{	get
			{	return type;
			}
		}
	}

	public class LapPosting
	{
		private int minutes = 0, seconds = 0, milliSeconds = 0;
		private float time;

		public LapPosting(float time)
		{	this.time = time;

			convertToTime (out minutes, out seconds, out milliSeconds, time);
		}
		public float Time
		{	get
			{	return time;
			}
		}

		/// <summary>
		/// Splits a millisecond count into parts. For example, 125340.7 gives milliSec 125340, then
		/// sec 125, leaving milliSec 340, and finally min 2 with sec 5, shown as 02'05'340.
		/// </summary>
		public static void convertToTime(out int min, out int sec, out int milliSec, float time)
		{	milliSec = (int)time;
			sec = (int)(time / 1000);
			
			milliSec = milliSec - sec * 1000;
			
			min = sec / 60;
			sec = sec - min * 60;
		}

		/// <summary>
		/// The index selects both the label and the lap number, so index 0 prints "Lap1: ...".
		/// </summary>
		public void printTime(UILabel[] lapLabel, int index)
		{	lapLabel[index].text = "Lap"+(index+1)+": " + minutes.ToString("00") + "'" + seconds.ToString("00") + "'" + milliSeconds.ToString("000");
		}
	}
	
	// Use this for initialization
	void Awake () {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
		else
			Instance = this;

		messages = new List<Message>();
		lapPostings = new List<LapPosting>();

        // Needs a "StartLine_Static" object with a StartingLine in the scene; its onStart event
        // switches the timer on.
        GameObject.Find("StartLine_Static").GetComponent<StartingLine>().onStart += new StartingLine.OnStart(onStart);
    }

    void Start ()
    {
        _messageLabel = InGamePanel.Instance.bottomMessageDisplay;
        _lapLabel = InGamePanel.Instance.lapLabel;
        _timerLabel = InGamePanel.Instance.timeLabel;
    }

	public void postMessage(MessageType type)
	{	if (type == MessageType.Finish)
			started = false;
		
		messages.Add (new Message (type, 2f));
	}
    public void postLap()
    {
        // Subtracting all earlier splits from the total leaves the current lap's time. With a
        // total of 95000 and earlier laps of 40000 and 30000, the stored split is 25000.
        float lastLapTime = timeSinceStart;
        foreach (LapPosting postedLaps in lapPostings)
        {
            lastLapTime -= postedLaps.Time;
        }
        lapPostings.Add(new LapPosting(lastLapTime));
    }

	public string printTime()
	{	return minutes.ToString("00")+"'"+seconds.ToString("00")+"'"+milliSeconds.ToString("000");
	}

	/// <summary>
	/// All queued messages are re-applied on every GUI pass, so the last one in the list is what
	/// stays on screen.
	/// </summary>
	void OnGUI()
	{	GUI.skin = MessageSkin;

		for (int b= 0; b<messages.Count;b++)
		{	string value = "should not see this";
			Color curColor = MessageColors.Instance.defaultMessageColor;
			switch (messages[b].Type)
			{	case MessageType.RampBoost:
						curColor = MessageColors.Instance.rampBoostMessageColor;
						value = "Ramp Boost";
					break;
				case MessageType.GoodLanding:
						value = "Good Landing";
						curColor = MessageColors.Instance.goodLandingMessageColor;
					break;
                case MessageType.GoodFlipLanding:
					    value = "Good Flip Landing";
						curColor = MessageColors.Instance.goodLandingMessageColor;
					break;
				case MessageType.BarrierPop:
						curColor = MessageColors.Instance.barrierPopMessageColor;
						value = "Barrier Pop";
					break;
				case MessageType.SlopeBoost:
						curColor = MessageColors.Instance.slopeBoostColor;
						value = "Slope Boost";
					break;
				case MessageType.Bail:
						curColor = MessageColors.Instance.bailColor;
						value = "Bailed!";
					break;
				case MessageType.TakeOut:
						curColor = MessageColors.Instance.takeOutColor;
						value = "Take Out!";
					break;
                case MessageType.Lap:
                    // Shows one more than the number of splits posted so far.
                    value = "Lap "+(lapPostings.Count+1);
					break;
				case MessageType.Finish:
						value = "Finish!";
					break;
				case MessageType.StartBoost:
						value = "Start Boost!";
					break;
				case MessageType.Wheelie:
						value = "Wheelie!";
					break;
				case MessageType.Killed:
						value = "Whoops!";
					break;
			}
            if (messages[b].Type != MessageType.Lap)
            {
                // Stopping by name cancels any running showMessage on this board, so only the
                // newest display timer is left to hide a label.
                StopCoroutine("showMessage");
                StartCoroutine("showMessage", _messageLabel);
                _messageLabel.color = curColor;
                _messageLabel.text = value;
            }
            else
            {
                StopCoroutine("showMessage");
                StartCoroutine("showMessage", InGamePanel.Instance.lapLabel);
                InGamePanel.Instance.lapLabel.text = value;
            }
		}

        // The HUD timer is refreshed on every GUI pass, even after the clock has stopped.
        _timerLabel.text = minutes.ToString("00") + "'" + seconds.ToString("00") + "'" + milliSeconds.ToString("000");

	}

    /// <summary>
    /// Runs only once per board, guarded by _finishDisplayed. A first place records a win before
    /// the results screen replaces the in-game panel.
    /// </summary>
    public void showFinishScreen(int result)
    {
        if (_finishDisplayed)
            return;

        ClientPlace = result;

        if(result == 1)
        {
            IDManager.Instance.Won();
        }
        NGUITools.SetActive(ResultsScreen.Instance.parentObject, true);
        NGUITools.SetActive(InGamePanel.Instance.parentObject, false);
        ResultsScreen.Instance.timeLabel.text = "Time: " + _timerLabel.text;
        ResultsScreen.Instance.placeLabel.text = placeToLabel(result);
        // Read before the deposits, so this is the balance before the match.
        mycoins = BankManager.Instance.Coins;
        showcoins = mycoins;
        BankManager.Instance.DepositCoins(matchCoins);
        // RewardCoins deposits the podium coins itself; adding them here counts them up too.
        matchCoins += RewardCoins();
        _finishDisplayed = true;
        ResultsScreen.Instance.coinsLabel.text = showcoins.ToString();
        // Example: balance 100, matchCoins 15, second place adds 20, so the display counts from
        // 100 to 135 in 35 steps, 0.07 seconds apart.
        InvokeRepeating("CountCoins", 0, .07f);
        DarkTonic.MasterAudio.PlaylistController.InstanceByName("BikePL").PlaylistVolume = .1f;
    }

	public void showFinishMenu(int finished) {
		// The bound is inclusive, so boxes 0 through finished are finished; finished must be below
		// finishBoxes.Length.
		for (int curr = 0; curr <= finished; curr++)
			finishBoxes[curr].Finish();
	}

    /// <summary>
    /// Each call adds one coin to the results total and lowers the in-game label to the coins still
    /// uncounted. It stops once the shown value reaches balance plus matchCoins.
    /// </summary>
    private void CountCoins()
    {
        if (showcoins == mycoins + matchCoins)
        {
            CancelInvoke("CountCoins");
        }
        else
        {
            showcoins++;
            InGamePanel.Instance.coins.text = (mycoins + matchCoins - showcoins).ToString();
            ResultsScreen.Instance.coinsLabel.text = showcoins.ToString();
            DarkTonic.MasterAudio.MasterAudio.PlaySound3DAndForget("coins");
        }
    }
    /// <summary>
    /// Deposits the bonus for clientPlace and returns it, so the caller can add it to matchCoins.
    /// </summary>
    private int RewardCoins()
    {
        int amt = 0;

        switch(clientPlace)
        {
            case 1:
                amt = COINS_1ST;
                break;
            case 2:
                amt = COINS_2ND;
                break;
            case 3:
                amt = COINS_3RD;
                break;
            case 4:
                amt = COINS_4TH;
                break;
        }
        Debug.Log("amt" + amt);
        BankManager.Instance.DepositCoins(amt);
        return amt;
    }
    /// <summary>
    /// Shows the label for _messageDisplayTime seconds, then hides it.
    /// </summary>
    IEnumerator showMessage(UILabel label)
    {
        label.enabled = true;
        yield return new WaitForSeconds(_messageDisplayTime);
        label.enabled = false;
    }
	void Update()
	{	List<Message> forRemoval = new List<Message>();
		foreach (Message msg in messages)
		{	if (msg.Type == MessageType.Finish)
				continue;
			
			// A message is removed on the first frame after its TTL reaches zero or below.
			if (msg.TTL <= 0)
			{	forRemoval.Add (msg);
			}
			else
			{	msg.TTL -= Time.deltaTime;
			}
		}
		foreach (Message msg in forRemoval)
		{	messages.Remove (msg);
		}

		// The clock runs only between onStart and a Finish message.
		if (started)
		{	timeSinceStart += Time.deltaTime*1000;
			LapPosting.convertToTime(out minutes, out seconds, out milliSeconds, timeSinceStart);
		}
	}

    /// <summary>
    /// Places outside 1 to 4 map to "N/A".
    /// </summary>
    public string placeToLabel(int place)
    {
        switch(place)
        {
            case 1:
                return "1st";
            case 2:
                return "2nd";
            case 3:
                return "3rd";
            case 4:
                return "4th";
            default:
                return "N/A";
        }
    }

	void onStart()
	{	started = true;
	}
}
