/*
 * Draws the player's fame as a row of star sprites plus a minutes and seconds countdown to the
 * next fame point, polling FameManager every frame. The manager is fetched in Start, while Awake
 * only checks that the number of star sprites matches MAX_FAME.
 */
using UnityEngine;
using System;

public class FameGUI : MonoBehaviour {

    private const string FAME_ON_SPRITE = "Fame Star Full";
    private const string FAME_OFF_SPRITE = "Fame Star Empty";

    public UISprite[] fameBars;
    public UILabel timeLabel;

    private FameManager fameManager;

    private void UpdateTime() {

        // At or above MAX_FAME there is no next point to count down to, so the label is hidden.
        if (fameManager.PlayerFame >= FameManager.MAX_FAME)
        {
            HideTimeLabel();
            return;
        }

        if (!timeLabel.enabled)
            timeLabel.enabled = true;

        TimeSpan timeLeft = fameManager.TimeToNextFame;

        // Two-digit minutes and seconds: 90 seconds left shows as "01 : 30".
        string formattedTime = string.Format("{0:00}", timeLeft.Minutes);
        formattedTime += " : ";
        formattedTime += string.Format("{0:00}", timeLeft.Seconds);

        timeLabel.text = formattedTime;
    }

    private void HideTimeLabel() {

        if (!timeLabel.enabled)
            return;

        timeLabel.enabled = false;
    }

    private void UpdateFameBar() {

        // Star i, counted from 1, is lit when i ≤ PlayerFame: fame 2 with three stars gives on,
        // on, off.
        for (int i = 1; i < fameBars.Length + 1; i++)
        {
            if (i > fameManager.PlayerFame)
                fameBars[i - 1].spriteName = FAME_OFF_SPRITE;
            else
                fameBars[i - 1].spriteName = FAME_ON_SPRITE;
        }
    }

    private void Update()
    {
        UpdateTime();
        UpdateFameBar();
    }

    private void Awake() {

        CheckForFameBarMismatch();
    }

    private void Start () {

        fameManager = FameManager.Instance;
    }

    #region dev tools

    private void CheckForFameBarMismatch() {

        if (fameBars.Length != FameManager.MAX_FAME)
        {
            Debug.LogError("Fame & Fame Bar Mismatch.  Make sure the number of Fame Sprites matches Max Fame!!");
        }

    }

    #endregion
}
