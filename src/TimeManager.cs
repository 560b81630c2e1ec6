/*
 * Owns the game's time scale: every change goes through the timeScale property, which also writes
 * Time.timeScale. Time can be set directly, multiplied, held for a real-time duration by a
 * coroutine, stopped at once or at the end of the frame, or eased to zero by iTween value tweens
 * that call back into SetTimeScale. Most entry points first stop this object's coroutines and
 * tweens so an earlier routine cannot overwrite the new scale. Pause and Continue instead suspend
 * and resume running tweens and are meant to be called in pairs.
 */
using UnityEngine;
using System.Collections;

[Prefab("TimeManager")]
public class TimeManager : Singleton<TimeManager> {	
	public float timeScale {
		get{
			return mTimeScale;
		}
		private set{
			mTimeScale = value;
			Time.timeScale = value;
		}
	}
	
	/// <summary>
	/// Writes Time.fixedDeltaTime directly rather than a scale factor.
	/// </summary>
	public float fixedTimeScale {
		get{
			return mFixedTimeScale;
		}
		private set{
			mFixedTimeScale = value;
			Time.fixedDeltaTime = value;
		}
	}
	
	private float mTimeScale;
	private float mFixedTimeScale;
	
	//Timescale when tweening towards stopped time
	private float timeStoppedValue = 0.0f;
	private float pausedTimeScale;
	private iTween.EaseType timeStopEaseType = iTween.EaseType.linear;
	public readonly float timeStopTweenTime = 2.0f;
	/// <summary>
	/// Normal play speed; Timer divides frame time by it so its clock advances one second per real
	/// second at this speed.
	/// </summary>
	public readonly float gameplayTimeScale = 1.2f;
	
	private readonly float fixedStep = 0.02f;
	
	private bool stopCoRoutinesAndTweensAtLevelLoad = true;
	
	#region Public functions
	
	public void SetTimeScale(float f) {
		if(f < 0.0f) {
			throw new System.NotSupportedException("Setting timescale to negative value is not supported");
		}
		timeScale = f;
	}
	
	public void MultiplyTimeScale(float f) {
		if(f < 0.0f) {
			throw new System.NotSupportedException("Multiplying timescale with negative value is not supported");
		}
		
		// For example a scale of 1.2 multiplied by 0.5 becomes 0.6; a factor of zero stops time.
		SetTimeScale(timeScale*f);
	}
	
	public void SetGameplayTimeScale() {
		StopAllCoroutines();
		iTween.Stop(gameObject);
		SetTimeScale(gameplayTimeScale);
	}
	
	public void TweenStopTime(GameObject caller, string completeDelegate, string updateDelegate) {
		StopAllCoroutines();
		iTween.Stop(gameObject);
		// Two tweens run side by side from the current scale to zero: this one only drives the
		// caller's update and complete callbacks, the next one applies each value through
		// SetTimeScale. Both ignore the time scale, otherwise they would stall as it approached
		// zero.
		iTween.ValueTo(gameObject, iTween.Hash("from", timeScale, "to", timeStoppedValue, "time", timeStopTweenTime, "easetype", timeStopEaseType, "onupdate", updateDelegate, "onupdatetarget", caller, "oncompletetarget", caller, "oncomplete", completeDelegate, "ignoretimescale", true));
		//We need to also tween the timescale in the same time as to not mess the other caller's tweens
		iTween.ValueTo(gameObject, iTween.Hash("from", timeScale, "to", timeStoppedValue, "time", timeStopTweenTime, "easetype", timeStopEaseType, "onupdate", "SetTimeScale", "onupdatetarget", gameObject, "ignoretimescale", true));
	}
	
	public void TweenStopTime(GameObject caller, string completeDelegate) {
		StopAllCoroutines();
		iTween.Stop(gameObject);
		// A single tween here both sets the scale through SetTimeScale and notifies the caller
		// when it completes.
		iTween.ValueTo(gameObject, iTween.Hash("from", timeScale, "to", timeStoppedValue, "time", timeStopTweenTime, "easetype", timeStopEaseType, "onupdate", "SetTimeScale", "oncompletetarget", caller, "oncomplete", completeDelegate, "ignoretimescale", true));
	}
	
	public void TweenStopTime() {
		iTween.Stop(gameObject);
		StopAllCoroutines();
		iTween.ValueTo(gameObject, iTween.Hash("from", timeScale, "to", timeStoppedValue, "time", timeStopTweenTime, "easetype", timeStopEaseType, "onupdate", "SetTimeScale", "ignoretimescale", true));
	}
	
	public void PauseTimeTweening() {
		iTween.Pause(gameObject);
	}
	
	public void ContinueTimeTweening() {
		iTween.Resume(gameObject);
	}

	public void Pause(){
		if(iTween.Count(gameObject) > 0){
			PauseTimeTweening();
		}
		
		// Calling Pause twice without Continue stores zero, so the calls must alternate for
		// Continue to bring back the earlier scale.
		pausedTimeScale = timeScale;
		timeScale = 0.0f;
	}
	
	public void Continue(){
		if(iTween.Count(gameObject) > 0){
			ContinueTimeTweening();
		}
		
		timeScale = pausedTimeScale;
	}
	
	public void SetTimeScaleForDuration(float timescale, float duration) {
		StopCoroutine("SetTimeScaleForDurationIEnumerator");
		StopAllCoroutines();
		// The restore value is the scale at call time: at 1.2, SetTimeScaleForDuration(0.3, 1)
		// gives 0.3 for one real second, then 1.2 again.
		StartCoroutine(SetTimeScaleForDurationIEnumerator(timescale, timeScale, duration));
	}
	
	//Function to set new timescale for the set duration
	public void SetTimeScaleForDuration(float timescale, float duration, float restoredTimescale) {
		if(duration < 0.0f)
		{
			throw new System.NotSupportedException("Duration can't be a negative value");
		}
		
		//Stop any ongoing SetTimeScaleCourotine before we start a new one
		StopCoroutine("SetTimeScaleForDurationIEnumerator");
		// Cancels an earlier duration routine so it cannot restore its own value over this one.
		StopAllCoroutines();
		
		//Start a new routine
		StartCoroutine(SetTimeScaleForDurationIEnumerator(timescale, restoredTimescale, duration));
	}
	
	public IEnumerator SetTimeScaleForDurationIEnumerator(float timescale, float restoredTimescale, float duration) {
		SetTimeScale(timescale);
			
		float startTime = Time.realtimeSinceStartup;
		// Counts real seconds, so a slowed or zero scale does not stretch the duration.
		while(startTime+duration > Time.realtimeSinceStartup){
			yield return null;	
		}
		
		SetTimeScale(restoredTimescale);
	}
	
	public void StopTime() {
		StopAllCoroutines();
		iTween.Stop(gameObject);
		SetTimeScale(timeStoppedValue);
	}
	
	public void StopTimeAtTheEndOfFrame() {
		StopAllCoroutines();
		iTween.Stop(gameObject);
		StartCoroutine(StopTimeAtEndOfTheFrame());
	}
	
	private IEnumerator StopTimeAtEndOfTheFrame() {
		// Stopping after the frame is rendered lets the current frame finish at the old scale.
		yield return new WaitForEndOfFrame();
		SetTimeScale(timeStoppedValue);
	}
	
	#endregion
	
	#region Event functions
	
	private void OnLevelWasLoaded(int level){
		if(stopCoRoutinesAndTweensAtLevelLoad){
			// Only running routines and tweens are cancelled; the time scale keeps whatever value
			// it had.
			StopAllCoroutines();
			iTween.Stop(gameObject);
		}
	}
	
	#endregion
	

	public void DebugLogFields() {
		System.String newLine = "\n\n";
		Debug.Log("Timescale: " + timeScale + newLine
			+ "Fixed timescale: " + fixedTimeScale + newLine
			+ "Fixed timestep: " + fixedStep
			);
	}
}
