/// <summary>
/// Names the game's two scenes, the loading scene and the game scene.
/// </summary>
public enum GameScenes
{
    LOADING,
    GAME
}
