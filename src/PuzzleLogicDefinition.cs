using System.Collections.Generic;

/// <summary>
/// One puzzle of Puzzles.json: its chapter, its lavastone reward and its steps.
/// </summary>
[System.Serializable]
public class PuzzleLogicDefinition
{
    public string id;
    public int chapter;
    public int lavastones;
    public List<PuzzleStepLogic> steps = new List<PuzzleStepLogic>();

    /// <summary>The number of steps done, from the save.</summary>
    public int GetSteps()
    {
        return GameSave.GetPuzzleSteps(id);
    }
}
