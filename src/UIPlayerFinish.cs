/*
 * One row of the finish results: assigning finishData fills the place, name, time and character
 * sprite, and Finish tweens the row into place.
 */
using UnityEngine;

public class UIPlayerFinish : MonoBehaviour
{
	private FinishData fData;
	public FinishData finishData{
		set{ 
			fData = value;
			place.text = MessageBoard.Instance.placeToLabel(fData.place);
			name.text = fData.racerName;
			timeLabel.text = timeText(fData.time);
			charImage.spriteName = fData.character+"end";
		}
	}//put finish data in here to set all information
	
	public UILabel place;
	public UILabel name;
	public UILabel timeLabel;
	public UISprite charImage;
	public float tweenDuration;

	/// <summary>
	/// Zero-pads the parts from convertToTime, so 2 min, 5 s and 30 ms becomes 02'05'030.
	/// </summary>
	public string timeText(float time){
		int min;
		int sec;
		int mil;
		MessageBoard.LapPosting.convertToTime(out min, out sec, out mil, time);
		return min.ToString("00")+"'"+sec.ToString("00")+"'"+mil.ToString("000");
	}

	public void Finish(){
        Debug.Log("UIFinish");
        // The target x is 30% of the panel width, and the row keeps its current height.
        Vector3 nvPos = new Vector3(charImage.panel.width * .3f, transform.localPosition.y,0);
        TweenPosition.Begin(gameObject, tweenDuration, nvPos, false);
	}
	
	
}
