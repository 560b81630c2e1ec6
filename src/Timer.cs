/*
 * Counts elapsed gameplay time while enabled and started, and formats seconds as minutes, seconds
 * and hundredths for display. A new timer is left stopped at zero by Awake and Start; startTimer,
 * stopTimer and resetTimer drive it, and timeString formats the running total.
 */
using UnityEngine;

/// <summary>
/// Timer that measures the time. Measuring starts when enableTimer = true and stop = false.
/// </summary>
public class Timer : MonoBehaviour {	
	public float timePassed;
	
	public bool enableTimer;
	
	public bool stop = true;

	public string timeString {
		get{
			//Returns timePassed as comfortable string
			return floatToTimeString(timePassed,false,TIMESTRINGFORMAT.FRACTION);
		}
	}
	
	public enum TIMESTRINGSEPARATOR{
		colon,
		abbreviation
	}

	// Use this for initialization
	void Awake () {
		stop = true;
	}
	void Start () {
		timePassed = 0;
	}
	
	// Update is called once per frame
	void Update () {
		// Skipped while time is stopped. Dividing by the gameplay scale gives real seconds at that
		// speed: at 1.2, a real second yields deltaTime 1.2 and adds 1.0.
		if(enableTimer && !stop && Time.timeScale != 0) {
			//Calculate the time that passed so far
			timePassed += Time.deltaTime/TimeManager.Instance.gameplayTimeScale; 
		}	
	}
	
	public void stopTimer() {
		stop = true;
	}
	
	public void startTimer() {
		stop = false;
	}
	
	public void resetTimer() {
		//Stop timer and reset it
		stop = true;
		timePassed = 0;
	}
	
	/* Converting stuff to strings */
	
	public static string intToTimeString(int i) {
		return floatToTimeString((float)i,false,TIMESTRINGFORMAT.FRACTION);
	}
	
	public static string intToTimeString(int i, bool trimmed) {
		return floatToTimeString((float)i,trimmed,TIMESTRINGFORMAT.FRACTION);
	}
	
	public static string intToTimeString(int i, bool trimmed, TIMESTRINGFORMAT format) {
		return floatToTimeString((float)i,trimmed,format);
	}
	
	public static string floatToTimeString(float f) {
		return floatToTimeString(f,false,TIMESTRINGFORMAT.FRACTION);
	}
	
	public static string floatToTimeString(float f, bool trimmed) {
		return floatToTimeString(f,trimmed,TIMESTRINGFORMAT.FRACTION);
	}
	
	public static string floatToTimeString(float f, bool trimmed, TIMESTRINGFORMAT format = TIMESTRINGFORMAT.FRACTION) {
		// Values of an hour or more in either direction return a fixed capped string.
		if(f >= 3600f) {
			return "59:59:99";
		}
		if(f <= -3600f) {
			return "-59:59:99";
		}
		
		System.String s = System.String.Empty;
		System.String min, sec, fraction;
		bool negative = (f < 0) ? true : false;
		f = (f<0) ? (Mathf.Abs(f)):(f);
		// The cast applies to f before dividing, so both parts use whole seconds; 125.678 gives 2
		// minutes, 5 seconds and 67 hundredths, formatted 02:05:67.
		int timeInMinutes = (int) (f)/60;
		int timeInSeconds = (int) (f)%60;
		int timeInFraction = (int) ((f*100)%100);
		
		// Each part is padded to at least two digits.
		min = (timeInMinutes < 10) ? ("0"+timeInMinutes):(timeInMinutes.ToString());
		sec = (timeInSeconds < 10) ? ("0"+timeInSeconds):(timeInSeconds.ToString());
		fraction = (timeInFraction < 10) ? ("0"+timeInFraction):(timeInFraction.ToString());
		
		switch(format){
			case TIMESTRINGFORMAT.MINUTES:
				s = min;
				break;
			case TIMESTRINGFORMAT.SECONDS:
				s = min+":"+sec;
				break;
			case TIMESTRINGFORMAT.FRACTION:
				s = min+":"+sec+":"+fraction;
				break;
			default:
				s = min+":"+sec+":"+fraction;
				break;
		}
		
		if(negative){
			return "-"+s;
		}else{
			return s;
		}
	}
	
	/// <summary>
	/// Compares truncated hundredths, so 1.234 and 1.239 count as equal and the result is false.
	/// </summary>
	public static bool isTimeBiggerThan(float timeA, float timeB){
		return ((int)(timeA*100) > (int)(timeB*100));
	}
	
}
