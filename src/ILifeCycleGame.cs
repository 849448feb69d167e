/// <summary>
/// Declares StartGame and EndGame hooks for a game's start and end.
/// </summary>
public interface ILifeCycleGame
{
    void StartGame();

    void EndGame();
}
