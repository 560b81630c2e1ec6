/// <summary>
/// Something a switch, button or collision can turn on and off. CollisionDetector calls these by
/// name with no arguments, taking the first method of that name, so Toggle() must stay declared
/// before Toggle(bool).
/// </summary>
public interface IActivatable
{
	void Activate();
	void Deactivate();
	void Toggle();
	void Toggle(bool active);
	bool IsActive();
	bool IsActivatable();
	void SetActivatable(bool activatable);
}
