/*
 * Groups a camera's move, rotate and zoom states into one object. Clone builds a new holder with
 * the same three values.
 */
using UnityEngine;

public class CameraState {
	public CameraMoveState moveState;
	public CameraRotateState rotateState;
	public CameraZoomState zoomState;
	
	public CameraState(CameraMoveState moveState, CameraRotateState rotateState, CameraZoomState zoomState) {
		this.moveState = moveState;
		this.rotateState = rotateState;
		this.zoomState = zoomState;
	}
	
	public CameraState Clone() {
		return new CameraState(moveState, rotateState, zoomState);
	}
}
