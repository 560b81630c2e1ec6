/*
 * Fills one leaderboard row's name and time labels, with the time shown as mm:ss:hh.
 */
using UnityEngine;

public class TopListItem : MonoBehaviour {

	public UILabel nameLabel;
	public UITexture picture;
	public UILabel timeLabel;	
	
	public void setName(string name) {
		nameLabel.text = name;
	}
	
	public void setTime(float time) {
		timeLabel.text = Timer.floatToTimeString(time,true,TIMESTRINGFORMAT.FRACTION);
	}

}
