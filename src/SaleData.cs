using System.Collections.Generic;

/// <summary>
/// A sale's terms. time is its length in minutes; zero or less means no time limit.
/// </summary>
[System.Serializable]
public class SaleData
{
    public int time;
    public string replaceWithIap;
    public string line1;
    public string line2;
    public List<string> bonus = new List<string>();
    public string descOverride;
}
