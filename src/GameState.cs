/// <summary>
/// Game states; GameController starts in Loading until SetGameState changes it.
/// </summary>
public enum GameState
{
    Loading,
    Normal
}
