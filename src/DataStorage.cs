/*
 * Loads store items, puzzles and collections from JSON files in the streaming assets folder on
 * first access, caches each list in a static field and answers lookups by id against those lists.
 * Sale ids and bonus strings are derived from the loaded data, and the build constants sit
 * alongside.
 */
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Rewards;
using UnityEngine;

/// <summary>
/// The game's data from the streaming assets folder, read once, and its build settings.
/// </summary>
public static class DataStorage
{
    public static readonly int SaveVersion = 1;
    public static readonly bool IsRelease = false;
    public static readonly string VersionString = "1.0";

    private static List<StoreItemDefinition> s_storeItems;
    private static List<PuzzleLogicDefinition> s_puzzles;
    private static List<CollectibleCollectionDefinition> s_collections;

    /// <summary>
    /// The ?? assignment reads the file only while the field is null; a file whose JSON is null
    /// deserializes to null and is read again on the next access.
    /// </summary>
    public static List<StoreItemDefinition> StoreItems { get { return s_storeItems ?? (s_storeItems = Read<StoreItemDefinition>("StoreItems.json")); } }
    public static List<PuzzleLogicDefinition> PuzzleSteps { get { return s_puzzles ?? (s_puzzles = Read<PuzzleLogicDefinition>("Puzzles.json")); } }
    public static List<CollectibleCollectionDefinition> CollectibleCollections { get { return s_collections ?? (s_collections = Read<CollectibleCollectionDefinition>("Collections.json")); } }

    private static List<T> Read<T>(string file)
    {
        return JsonConvert.DeserializeObject<List<T>>(File.ReadAllText(Path.Combine(Application.streamingAssetsPath, file)));
    }

    public static StoreItemDefinition GetStoreItem(string id)
    {
        // Find gives the first item with that id, or null when none matches.
        return StoreItems.Find(item => item.id == id);
    }

    /// <summary>The item's sale id while its sale is active, else empty.</summary>
    public static string GetItemSaleID(string id)
    {
        StoreItemDefinition item = GetStoreItem(id);
        return item != null && item.saleActive ? item.saleInfo.id : string.Empty;
    }

    public static PuzzleLogicDefinition GetPuzzleSteps(string id)
    {
        return PuzzleSteps.Find(puzzle => puzzle.id == id);
    }

    public static int GetPuzzleIndex(string id)
    {
        // Gives -1 when no puzzle has the id.
        return PuzzleSteps.FindIndex(puzzle => puzzle.id == id);
    }

    /// <summary>"TP:50" gives 50 of TP; anything else gives null.</summary>
    public static Bonus ParseBonusString(string bonus)
    {
        // Example: "TP:50" splits into "TP" and "50", giving amount 50; "TP" alone, ":5", "TP:x"
        // and "a:b:c" all return null.
        string[] parts = bonus.Split(':');
        int amount;
        if (parts.Length != 2 || parts[0].Length == 0 || !int.TryParse(parts[1], out amount))
            return null;
        return new Bonus { rewardItem = parts[0], amount = amount };
    }
}
