/// <summary>
/// Tuning values: how many of each totem can be bought, each totem's bonus, and the village's size.
/// </summary>
public static class GameSettings
{
    public static int totem1Max = 3;
    public static int totem2Max = 3;
    public static int totem3Max = 3;
    public static int totem4Max = 3;
    public static int totem5Max = 3;

    public static float totem1Bonus = 2.5f;
    public static float totem2Bonus = 2.5f;
    public static float totem3Bonus = 1.5f;
    public static float totem4Bonus = 2.5f;

    public static int maxVillageSize = 12;
}
