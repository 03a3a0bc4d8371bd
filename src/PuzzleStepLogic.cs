/// <summary>
/// Serializable puzzle step holding two strings: completion event and completion achievement.
/// </summary>
[System.Serializable]
public class PuzzleStepLogic
{
    public string completionEvent;
    public string completionAchievement;
}
