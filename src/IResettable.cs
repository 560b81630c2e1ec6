/// <summary>
/// Something a level restart returns to its starting state.
/// </summary>
public interface IResettable
{
	void Reset();
}
