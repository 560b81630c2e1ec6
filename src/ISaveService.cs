/// <summary>
/// Contract for persisting a GameState, reading one back, and producing a fresh one.
/// </summary>
public interface ISaveService
{
	#region Functions

	void Save(GameState state);
	GameState Load();
	GameState GetNew();

	#endregion
}
