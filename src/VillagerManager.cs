/*
 * Answers village queries by reading GameSave on every call, with nothing cached. Building queries
 * take the BuildingSave entries among the interactive objects. The static instance is cleared on
 * destroy only while it is still this component.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The village: its villagers as the save holds them, and its buildings among the interactive objects.
/// </summary>
public class VillagerManager : MonoBehaviour
{
    [System.Serializable]
    public class Villager
    {
        public int health;
        public int maxHealth;
        public bool child;
        public bool sick;
        /// <summary>construction, healing, farming, research or crafting.</summary>
        public string preferredSkill;
    }

    public static VillagerManager instance;

    void Awake() { instance = this; }

    void OnDestroy() { if (instance == this) instance = null; }

    public int VillagersCount() { return GameSave.Villagers.Count; }

    public int MaxVillageSize() { return GameSettings.maxVillageSize; }

    /// <summary>
    /// Goes negative when the save holds more villagers than the setting allows.
    /// </summary>
    public int RoomForVillagers() { return MaxVillageSize() - VillagersCount(); }

    /// <summary>
    /// True for an empty village, since All holds for no elements.
    /// </summary>
    public bool AllVillagersAtMaxHealth() { return GameSave.Villagers.All(v => v.health >= v.maxHealth); }

    public bool AnyChildVillagers() { return GameSave.Villagers.Any(v => v.child); }

    public object GetRandomSickVillager()
    {
        List<Villager> sick = GameSave.Villagers.Where(v => v.sick).ToList();
        // Random.Range with ints excludes the upper bound, so any index 0..Count-1 can be picked;
        // null when none is sick.
        return sick.Count == 0 ? null : sick[Random.Range(0, sick.Count)];
    }

    /// <summary>How many villagers prefer each skill, as "B2H0F1R0C0".</summary>
    public string GetVillageSkillDemos()
    {
        List<Villager> villagers = GameSave.Villagers;
        // A preferredSkill outside the five names, or null, is counted in none of them, so the
        // digits can sum to less than the village size.
        return "B" + villagers.Count(v => v.preferredSkill == "construction") + "H" + villagers.Count(v => v.preferredSkill == "healing") +
            "F" + villagers.Count(v => v.preferredSkill == "farming") + "R" + villagers.Count(v => v.preferredSkill == "research") +
            "C" + villagers.Count(v => v.preferredSkill == "crafting");
    }

    /// <summary>A building is repaired at progress 100.</summary>
    public int GetCountofRepairedBuildings() { return Buildings().Count(b => b.progress >= 100); }

    public int GetTotalBuildingsProgress() { return Buildings().Sum(b => b.progress); }

    private static IEnumerable<BuildingSave> Buildings() { return GameSave.InteractiveObjects.GetObjects().OfType<BuildingSave>(); }
}
