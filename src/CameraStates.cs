/// <summary>
/// Movement, rotation and zoom modes for a camera, each with paused and still states.
/// </summary>
public enum CameraMoveState
{
	followTarget,
	paused,
	still,
	moveToTarget,
	draggable
}

public enum CameraRotateState
{
	paused,
	rotating,
	still
}

public enum CameraZoomState
{
	paused,
	pinchZoom,
	still,
	tweenToValue,
	targetvelocityRelative
}
