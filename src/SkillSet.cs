/// <summary>
/// Serializable set of five integer skill values, one per skill.
/// </summary>
[System.Serializable]
public class SkillSet
{
    public int construction;
    public int healing;
    public int farming;
    public int research;
    public int crafting;
}
