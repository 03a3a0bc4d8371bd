namespace Rewards
{
    /// <summary>
    /// A sale bonus such as "TP:50": the reward item and its amount.
    /// </summary>
    public class Bonus
    {
        public string rewardItem;
        public int amount;
    }
}
