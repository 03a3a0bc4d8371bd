/*
 * Lets a user view and edit the interactive-object records in the game save from a floating window
 * with two lists: one row per saved object under itemsList, and one editable field per property of
 * the selected object under variablesList. Refresh rebuilds the rows from
 * GameSave.InteractiveObjects and hides those whose ID does not match the search text. SetCurrent
 * picks a row and rebuilds the fields from that row's save, choosing them by its objectType
 * string. UpdateSave copies every field back into the selected save, and the populatingList flag
 * blocks that while fields are being built. Apply removes save keys that no longer have a row and
 * saves rows flagged Updated.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

using UnityEngine.UI;

using Perception;

/// <summary>
/// Holds two pieces of state: the selected row in currentEntry and the populatingList flag. The
/// objectType strings must match exactly in four places: HandleAddItem, HandleAddItemType,
/// UpdateSave and PopulateVariableList. A type missing from one of them gets the default save
/// class, has no fields, or has its edits ignored.
/// </summary>
public class ObjectEditor : FloatingWindow
{
    /// <summary>
    /// Template cloned once per object row. CreateEntry calls
    /// GetComponent&lt;ObjectEditorEntry&gt;() on the clone and then Setup with no null check, so
    /// this prefab must carry that component.
    /// </summary>
    [SerializeField] private GameObject itemPrefab;
    /// <summary>
    /// Fallback field template used by the typed CreateVariable for any type other than Date and
    /// Boolean. In practice that means String, Integer and Float fields, such as the ID, counts and
    /// collect times.
    /// </summary>
    [SerializeField] private GameObject variablePrefab;
    /// <summary>
    /// Field template for Date values. PopulateVariableList passes these values as DateTime.Ticks
    /// written out as a decimal string, not as a formatted date.
    /// </summary>
    [SerializeField] private GameObject dateVariablePrefab;
    /// <summary>
    /// Field template for Boolean values. These receive the text from bool.ToString(), which is
    /// "True" or "False".
    /// </summary>
    [SerializeField] private GameObject boolVariablePrefab;
    /// <summary>
    /// Template for state choices. Its ObjectEditorVariable component must also be an
    /// ObjectEditorStateVariable, because the result of the as-cast in the state overload of
    /// CreateVariable is used without a null check.
    /// </summary>
    [SerializeField] private GameObject stateVariablePrefab;
    /// <summary>
    /// Parent of the object rows. Apply treats its children, hidden ones included, as the list of
    /// objects that should stay in the save.
    /// </summary>
    [SerializeField] private Transform itemsList;
    /// <summary>
    /// Parent of the field widgets for the selected row. SetCurrent empties it, and UpdateSave
    /// reads every child back.
    /// </summary>
    [SerializeField] private Transform variablesList;
    /// <summary>
    /// Search box. Its text is read again on every Refresh, not taken from the argument of
    /// HandleSearch.
    /// </summary>
    [SerializeField] private InputField search;
    /// <summary>
    /// Row whose save the field list shows and edits. When it is null, PopulateVariableList builds
    /// nothing and UpdateSave returns at once.
    /// </summary>
    private ObjectEditorEntry currentEntry;
    /// <summary>
    /// Set to true only for the length of PopulateVariableList. Any UpdateSave call made while
    /// fields are being created and given their initial values returns early, so half-built values
    /// are not written back.
    /// </summary>
    private bool populatingList;

    /// <summary>
    /// Rebuilds the rows from the save each time the window opens. Rows added or deleted earlier
    /// but never applied are therefore dropped and replaced by what the save holds now.
    /// </summary>
    protected override void HandleOpening()
    {
        Refresh();
    }

    /// <summary>
    /// Rebuilds every object row from GameSave.InteractiveObjects, applies the search filter and
    /// clears the selection. Any row not yet applied to the save, such as an added or deleted one,
    /// is lost.
    /// </summary>
    public void Refresh()
    {
        // Removes the old rows last child first. Unity's Destroy is deferred to the end of the
        // frame, so the old rows stay children of itemsList until then.
        for (int i = itemsList.childCount - 1; i >= 0; i--)
        {
            Destroy(itemsList.GetChild(i).gameObject);
        }

        // The order of this list sets the order of the rows. Each save object is handed to its row
        // by reference through CreateEntry.
        var saves = GameSave.InteractiveObjects.GetObjects();
        InteractiveObjectSave save = null;
        ObjectEditorEntry entry = null;
        for (int i = 0; i < saves.Count; i++)
        {
            save = saves[i];
            entry = CreateEntry(save);

            // Case-insensitive substring match of the search text against the save's ID, and an
            // empty search shows every row. For example, the search "hut" keeps a row with ID
            // "CraftHut_1" and hides "firepit_2". Rows that fail are created and then deactivated
            // rather than skipped, so they stay children of itemsList and Apply does not treat
            // them as deleted.
            if (!string.IsNullOrEmpty(search.text) && !saves[i].ID.ToLower().Contains(search.text.ToLower())) { entry.gameObject.SetActive(false); }
        }

        // The previous current row was destroyed above, so the selection and its fields are
        // cleared, not left pointing at a dead row.
        SetCurrent(null);
    }

    /// <summary>
    /// Bound to search input changes. The text argument is unused, because Refresh reads
    /// search.text itself. Each change rebuilds every row and clears the selection.
    /// </summary>
    public void HandleSearch(string text)
    {
        Refresh();
    }

    /// <summary>
    /// Makes the save match the rows. It first removes every saved key that has no row, then calls
    /// Save on each row flagged Updated. Only these two steps touch the save: deleted rows take
    /// effect here, and rows left unchanged are skipped.
    /// </summary>
    public void Apply()
    {
        // Rows and their IDs are gathered once, so the removal pass can check membership and the
        // save pass can walk the same rows.
        var itemList = new List<ObjectEditorEntry>();
        var ids = new List<string>();
        List<string> actualIds = null;
        ObjectEditorEntry item = null;
        // childCount includes deactivated children, so rows hidden by the search filter count as
        // present and keep their save records.
        for (int i = 0; i < itemsList.childCount; i++)
        {
            // Every child must carry ObjectEditorEntry. A child without it gives null here and
            // fails on item.ID.
            item = itemsList.GetChild(i).GetComponent<ObjectEditorEntry>();
            itemList.Add(item);
            ids.Add(item.ID);
        }

        // Removal compares the keys the save reports against the rows' ID values. For example,
        // with keys {A, B, C} and rows A and C, only B is removed.
        actualIds = GameSave.InteractiveObjects.GetObjectKeys();
        for (int i = 0; i < actualIds.Count; i++)
        {
            // Lookup is a linear Contains over the row IDs. A key is removed only when no row at
            // all reports that ID.
            if (!ids.Contains(actualIds[i])) GameSave.InteractiveObjects.RemoveObjectByKey(actualIds[i]);
        }

        for (int i = 0; i < itemList.Count; i++)
        {
            // Rows whose Updated flag is false are not saved again. Only rows marked as changed
            // reach Save.
            if (!itemList[i].Updated) continue;
            itemList[i].Save();
        }
    }

    /// <summary>
    /// Asks for confirmation, then removes one row from the window. The save record itself stays
    /// until Apply runs and finds its ID missing from the rows.
    /// </summary>
    public void HandleDelete(ObjectEditorEntry item)
    {
        // The delegate captures item, so the row removed is the one passed in, even if the
        // selection changed while the alert was open. Button index 0 is the first label,
        // "Confirm". Any other index, such as "Cancel", does nothing.
        CheatsMain.SShowAlert("Confirm", "Are you sure you want to delete this item? This can break the save", true, new Vector2(240, 128), new string[] { "Confirm", "Cancel" }, null, delegate (int b) {
            if (b == 0)
            {
                // The selection is cleared before the row goes, so the field widgets that refer to
                // the current entry are destroyed too. This happens even when the deleted row was
                // not the selected one.
                SetCurrent(null);
                Destroy(item.gameObject);
            }
        }, AlertType.NoScroll);
    }

    /// <summary>
    /// Opens a picker of object types that can be added. Each picker key is the objectType string
    /// that HandleAddItemType switches on, and each value is the text shown to the user.
    /// </summary>
    public void HandleAddItem()
    {
        // Entries here need a matching case in HandleAddItemType to get their own save class. A
        // name with no case there falls to the default branch and becomes a plain
        // InteractiveObjectSave.
        var types = new List<string>()
        {
            "coconuttree",
            "CraftHut",
            "RepairableHut",
            "BreedingHut",
            "ResidenceHut",
            "ObjectStateChange",
            "FirePit",
            "PickupObject",
            "PondCover",
            "Pedestal",
            "KrakenStatue",
            "AppleTreeCraft",
            "AppleTreeGarden",
            "ConstructionTable",
            "GatherSource",
            "CrackSource",
            "ScienceBoard",
            "Base Object",
            "Garden",
            "DinnerTable",
            "Oven",
            "ClayHut",
            "SnakeNest",
            "CookingPot",
            "WallRuby",
            "Anvil",
            "WaterWheel",
            "farm",
            "StatueBase",
            "ClothingHut",
            "TreeOfLife",
            "Goldpan",
            "LabStorage",
            "ChristmasLightbulbs",
            "Docks",
            "KrakenDebris",
            "Mural",
            "Scarecrow",
            "ScarecrowPumpkin",
            "ScarecrowHay",
            "Digsite",
            "Riverbass",
            "Bear",
            "Observatory",
            "HealingHut",
            "School",
            "KrakenGarden",
            "KrakenGardenPot",
            "Reservoir",
            "OilWater"
        };

        // Dictionary.Add throws ArgumentException on a duplicate key. Each type name in the list
        // above, and the one string.Empty key, must therefore be unique.
        var dict = new Dictionary<string, string>();
        string type = string.Empty;
        for (int i = 0; i < types.Count; i++)
        {
            type = types[i];
            // The "Base Object" choice is keyed by string.Empty instead of its own name. That key
            // matches no case in HandleAddItemType, so it reaches the default branch. It also
            // shows the unlocalized label "Base Object", while every other type shows
            // Utils.Localize of its name.
            if (type == "Base Object") dict.Add(string.Empty, type);
            else dict.Add(type, Utils.Localize(type));
        }

        // HandleAddItemType is written to receive one of the keys of dict as its type argument.
        CheatsMain.SShowItemPicker("New Interactive Object", dict, HandleAddItemType);
    }

    /// <summary>
    /// Turns a picked type key into a new save object of the matching class and appends a row for
    /// it. Nothing here writes to GameSave and nothing is selected. The new row ignores the search
    /// filter and is dropped by the next Refresh.
    /// </summary>
    private void HandleAddItemType(string type)
    {
        switch (type)
        {
            case "coconuttree":
                // Cases are matched case-sensitively, so "coconuttree" and "farm" must stay
                // lowercase to match the picker keys and the objectType switches further down.
                CreateEntry(new CoconutTreeSave());
                break;
            case "CraftHut":
                CreateEntry(new CraftHutSave());
                break;
            // RepairableHut has no class of its own and shares BreedingHutSave with BreedingHut.
            // UpdateSave and PopulateVariableList group the two names the same way.
            case "RepairableHut":
            case "BreedingHut":
                CreateEntry(new BreedingHutSave());
                break;
            case "ResidenceHut":
                CreateEntry(new ResidenceHutSave());
                break;
            case "ObjectStateChange":
                CreateEntry(new ObjectStateChangeSave());
                break;
            case "FirePit":
                CreateEntry(new FirePitSave());
                break;
            case "PickupObject":
                CreateEntry(new PickupObjectSave());
                break;
            case "PondCover":
                CreateEntry(new PondCoverSave());
                break;
            case "Pedestal":
                CreateEntry(new PedestalSave());
                break;
            case "KrakenStatue":
                CreateEntry(new KrakenStatueSave());
                break;
            case "AppleTreeCraft":
                CreateEntry(new AppleTreeCraftSave());
                break;
            case "AppleTreeGarden":
                CreateEntry(new AppleTreeGardenSave());
                break;
            case "ConstructionTable":
                CreateEntry(new ConstructionTableSave());
                break;
            case "GatherSource":
                // The picker name and the class name differ here: GatherSource builds a
                // GatheringSourceSave. The same is true of CrackSource, which builds a
                // CrackObjectSave.
                CreateEntry(new GatheringSourceSave());
                break;
            case "CrackSource":
                CreateEntry(new CrackObjectSave());
                break;
            case "ScienceBoard":
                CreateEntry(new ScienceBoardSave());
                break;
            case "Garden":
                CreateEntry(new GardenSave());
                break;
            case "Oven":
                CreateEntry(new OvenSave());
                break;
            case "ClayHut":
                CreateEntry(new ClayHutSave());
                break;
            case "SnakeNest":
                CreateEntry(new SnakeNestSave());
                break;
            case "CookingPot":
                CreateEntry(new CookingPotSave());
                break;
            case "WallRuby":
                CreateEntry(new WallRubySave());
                break;
            case "Anvil":
                CreateEntry(new AnvilSave());
                break;
            case "DinnerTable":
                CreateEntry(new DinnerTableSave());
                break;
            case "WaterWheel":
                CreateEntry(new WaterWheelSave());
                break;
            case "farm":
                CreateEntry(new FarmSave());
                break;
            case "StatueBase":
                CreateEntry(new StatueBaseSave());
                break;
            case "ClothingHut":
                CreateEntry(new ClothingHutSave());
                break;
            case "TreeOfLife":
                CreateEntry(new TreeOfLifeSave());
                break;
            case "Goldpan":
                CreateEntry(new GoldpanSave());
                break;
            case "LabStorage":
                CreateEntry(new LabStorageSave());
                break;
            case "ChristmasLightbulbs":
                CreateEntry(new ChristmasLightbulbSave());
                break;
            case "Docks":
                CreateEntry(new DocksSave());
                break;
            case "KrakenDebris":
                // KrakenDebris builds KrakenDesbrisSave. The class name is spelled this way
                // wherever it is used in this class.
                CreateEntry(new KrakenDesbrisSave());
                break;
            case "Mural":
                CreateEntry(new MuralSave());
                break;
            case "Scarecrow":
                CreateEntry(new ScarecrowSave());
                break;
            case "ScarecrowPumpkin":
                CreateEntry(new ScarecrowPumpkinSave());
                break;
            case "ScarecrowHay":
                CreateEntry(new ScarecrowHaySave());
                break;
            case "Digsite":
                CreateEntry(new DigsiteSave());
                break;
            case "Riverbass":
                CreateEntry(new RiverbassSave());
                break;
            case "Bear":
                CreateEntry(new BearSave());
                break;
            case "Observatory":
                CreateEntry(new ObservatorySave());
                break;
            case "HealingHut":
                CreateEntry(new HealingHutSave());
                break;
            case "School":
                CreateEntry(new SchoolSave());
                break;
            case "KrakenGarden":
                CreateEntry(new KrakenGardenSave());
                break;
            case "KrakenGardenPot":
                CreateEntry(new KrakenGardenPotSave());
                break;
            case "Reservoir":
                CreateEntry(new ReservoirSave());
                break;
            case "OilWater":
                CreateEntry(new OilWaterSave());
                break;
            // Reached for string.Empty, the "Base Object" key, and for any key without a case. It
            // gives a plain InteractiveObjectSave, which PopulateVariableList shows with only its
            // ID field.
            default:
                CreateEntry(new InteractiveObjectSave());
                break;
        }
    }

    /// <summary>
    /// Changes the selected row and rebuilds the field list for it. Passing null leaves the list
    /// empty, because PopulateVariableList returns early.
    /// </summary>
    public void SetCurrent(ObjectEditorEntry item)
    {
        // currentEntry is set before the fields are built, because the CreateVariable overloads
        // read it and hand it to each new widget.
        currentEntry = item;
        // Old fields are removed last child first. Destroy is deferred, so they stay under
        // variablesList until the end of the frame, while the new fields are added after them.
        for (int i = variablesList.childCount - 1; i >= 0; i--)
        {
            Destroy(variablesList.GetChild(i).gameObject);
        }
        PopulateVariableList();
    }

    /// <summary>
    /// Clones the row template, places it under itemsList and binds it to the save. The same method
    /// serves rows loaded from the save and newly added ones.
    /// </summary>
    private ObjectEditorEntry CreateEntry(InteractiveObjectSave save)
    {
        var go = Instantiate(itemPrefab);
        // The clone is activated explicitly, so rows show even if the template sits inactive in
        // the scene.
        go.SetActive(true);
        // With worldPositionStays set to false, the clone takes its layout from itemsList instead
        // of keeping the template's world position.
        go.transform.SetParent(itemsList, false);

        var script = go.GetComponent<ObjectEditorEntry>();
        script.Setup(save, this);
        return script;
    }

    /// <summary>
    /// Picks which field template CreateVariable uses and is passed on to the widget's Setup. State
    /// is used only by the state overload of CreateVariable, which also supplies the list of choice
    /// labels.
    /// </summary>
    public enum VariableType
    {
        String,
        Integer,
        Float,
        Date,
        Boolean,
        State
    }

    /// <summary>
    /// Builds one field widget. key is the identifier UpdateSave switches on; keyName is only the
    /// label shown. stringValue is already text: Ticks for dates, "True" or "False" for Boolean,
    /// ToString for numbers. The widget also receives this window and the current entry.
    /// </summary>
    private ObjectEditorVariable CreateVariable(string key, string keyName, VariableType type, string stringValue)
    {
        GameObject go = null;
        // Only Date and Boolean have their own templates. Every other type, including State if it
        // were passed here, gets the generic variablePrefab.
        if (type == VariableType.Date) go = Instantiate(dateVariablePrefab);
        else if(type == VariableType.Boolean) go = Instantiate(boolVariablePrefab);
        else go = Instantiate(variablePrefab);
        go.SetActive(true);
        // Fields are appended in call order, so the order of calls in PopulateVariableList is the
        // order shown on screen.
        go.transform.SetParent(variablesList, false);

        var script = go.GetComponent<ObjectEditorVariable>();
        script.Setup(key, keyName, stringValue, type, this, this.currentEntry);
        return script;
    }

    /// <summary>
    /// Builds a field limited to a fixed set of labelled choices, with stringValue as the current
    /// integer. For example, a PondCover with state 2 passes "2" and four labels, and index 2 is "2
    /// - Half broken". UpdateSave reads the result back with GetInteger.
    /// </summary>
    private ObjectEditorVariable CreateVariable(string key, string keyName, string stringValue, params string[] states)
    {
        var go = Instantiate(stateVariablePrefab);
        go.SetActive(true);
        go.transform.SetParent(variablesList, false);

        var script = go.GetComponent<ObjectEditorVariable>();
        // The cast assumes stateVariablePrefab carries ObjectEditorStateVariable. If it does not,
        // stateScript is null and SetupStates throws.
        var stateScript = script as ObjectEditorStateVariable;
        // The choice labels are given before Setup receives the current value and type.
        stateScript.SetupStates(states);
        script.Setup(key, keyName, stringValue, VariableType.State, this, this.currentEntry);
        return script;
    }

    /// <summary>
    /// Copies the value of every field widget into the selected save. It does nothing when no row
    /// is selected or while PopulateVariableList is building the fields.
    /// </summary>
    public void UpdateSave()
    {
        // The populatingList check is what keeps UpdateSave calls made during field setup from
        // writing back values that are only partly set.
        if (this.currentEntry == null || populatingList) return;

        // Widgets are collected first and written afterwards. Every field is written, not only the
        // one that changed, so a single edit re-applies all values shown for the current save.
        ObjectEditorVariable variableScript = null;
        var variables = new List<ObjectEditorVariable>();
        for (int i = 0; i < variablesList.childCount; i++)
        {
            variableScript = variablesList.GetChild(i).GetComponent<ObjectEditorVariable>();
            // Children without ObjectEditorVariable are skipped rather than treated as errors.
            if (variableScript != null) variables.Add(variableScript);
        }

        for (int i = 0; i < variables.Count; i++)
        {
            UpdateSave(currentEntry.BaseSave, variables[i]);
        }
    }

    /// <summary>
    /// Writes the value of one field into baseSave. The key chooses the target member, and the
    /// objectType string chooses which save class to cast to. Keys that have no case for the type
    /// are ignored, and types without a case accept only "id".
    /// </summary>
    private void UpdateSave(InteractiveObjectSave baseSave, ObjectEditorVariable variable)
    {
        // A row whose BaseSave is null accepts no edits.
        if (baseSave == null) return;

        string key = variable.GetKey();

        // "id" is handled before the type switch, so it works for every objectType, including ones
        // with no case below.
        if (key == "id")
        {
            baseSave.id = variable.GetString();
            return;
        }

        // Each branch uses an as-cast with no null check. objectType must agree with the object's
        // runtime class, or the cast gives null and the first write in that branch throws.
        switch (baseSave.objectType)
        {
            case "coconuttree":
                var ctSave = baseSave as CoconutTreeSave;
                switch (key)
                {
                    case "coconutCount":
                        ctSave.coconutCount = variable.GetInteger();
                        break;
                }
                break;
            case "CraftHut":
                var chSave = baseSave as CraftHutSave;
                switch (key)
                {
                    case "progress":
                        chSave.progress = variable.GetInteger();
                        break;
                }
                break;
            // As in HandleAddItemType and PopulateVariableList, both hut names go through
            // BreedingHutSave. The "progress", "onfire" and "chapter2fire" keys are shared with
            // ResidenceHut and ClothingHut.
            case "RepairableHut":
            case "BreedingHut":
                var rhSave = baseSave as BreedingHutSave;
                switch (key)
                {
                    case "progress":
                        rhSave.progress = variable.GetInteger();
                        break;
                    case "onfire":
                        rhSave.onFire = variable.GetBool();
                        break;
                    case "chapter2fire":
                        rhSave.chapter2Fire = variable.GetBool();
                        break;
                }
                break;
            case "ResidenceHut":
                var roSave = baseSave as ResidenceHutSave;
                switch (key)
                {
                    case "progress":
                        roSave.progress = variable.GetInteger();
                        break;
                    case "onfire":
                        roSave.onFire = variable.GetBool();
                        break;
                    case "chapter2fire":
                        roSave.chapter2Fire = variable.GetBool();
                        break;
                    // The key is all lowercase ("basebuilt") for ResidenceHut, while KrakenGarden
                    // and Reservoir use "baseBuilt". A key must match its own type's field
                    // exactly.
                    case "basebuilt":
                        roSave.baseBuilt = variable.GetBool();
                        break;
                }
                break;
            case "ObjectStateChange":
                var oscSave = baseSave as ObjectStateChangeSave;
                switch (key)
                {
                    case "complete":
                        oscSave.complete = variable.GetBool();
                        break;
                }
                break;
            case "FirePit":
                var fpSave = baseSave as FirePitSave;
                switch (key)
                {
                    case "hasHusk":
                        fpSave.hasHusk = variable.GetBool();
                        break;
                    case "hasWood":
                        fpSave.hasWood = variable.GetBool();
                        break;
                    case "started":
                        fpSave.started = variable.GetBool();
                        break;
                    case "lastCollect":
                        fpSave.lastCollect = variable.GetDateTime();
                        break;
                    case "nextCollectTime":
                        fpSave.nextCollectTime = variable.GetFloat();
                        break;
                    // The key differs from the member name: "startedAt" writes startedTime, while
                    // "started" writes the Boolean started.
                    case "startedAt":
                        fpSave.startedTime = variable.GetDateTime();
                        break;
                    case "hasDiamond":
                        fpSave.hasDiamond = variable.GetBool();
                        break;
                }
                break;
            case "PickupObject":
                var pkSave = baseSave as PickupObjectSave;
                switch (key)
                {
                    case "used":
                        pkSave.used = variable.GetBool();
                        break;
                }
                break;
            case "PondCover":
                var scSave = baseSave as PondCoverSave;
                switch (key)
                {
                    // PondCover's "state" writes the public state member. WaterWheel and Mural
                    // write _state, and KrakenGardenPot writes _potState, for the same key.
                    case "state":
                        scSave.state = variable.GetInteger();
                        break;
                }
                break;
            case "Pedestal":
                var pSave = baseSave as PedestalSave;
                switch (key)
                {
                    case "repaired":
                        pSave.repaired = variable.GetBool();
                        break;
                }
                break;
            case "KrakenStatue":
                var kSave = baseSave as KrakenStatueSave;
                switch (key)
                {
                    case "eye1Delivered":
                        kSave.eye1Delivered = variable.GetBool();
                        break;
                    case "eye2Delivered":
                        kSave.eye2Delivered = variable.GetBool();
                        break;
                    case "eye1Placed":
                        kSave.eye1Placed = variable.GetBool();
                        break;
                    case "eye2Placed":
                        kSave.eye2Placed = variable.GetBool();
                        break;
                    case "hasOil":
                        kSave.hasOil = variable.GetBool();
                        break;
                    case "oilFire":
                        kSave.oilFire = variable.GetBool();
                        break;
                }
                break;
            case "Garden":
                var gSave = baseSave as GardenSave;
                switch (key)
                {
                    case "cleaned":
                        gSave.cleaned = variable.GetBool();
                        break;
                    case "pzRhubarb":
                        gSave.pzRhubarb = variable.GetBool();
                        break;
                    case "pzStrawberry":
                        gSave.pzStrawberry = variable.GetBool();
                        break;
                    case "pzBlueberry":
                        gSave.pzBlueberry = variable.GetBool();
                        break;
                    // The three crop state keys write the members with a leading underscore. The
                    // keys ending in "At" write the planted dates, so "rhubarbAt" writes
                    // rhubarbPlanted.
                    case "rhubarbState":
                        gSave._rhubarbState = variable.GetInteger();
                        break;
                    case "strawberryState":
                        gSave._strawberryState = variable.GetInteger();
                        break;
                    case "blueberryState":
                        gSave._blueberryState = variable.GetInteger();
                        break;
                    case "rhubarbAt":
                        gSave.rhubarbPlanted = variable.GetDateTime();
                        break;
                    case "strawberryAt":
                        gSave.strawberryPlanted = variable.GetDateTime();
                        break;
                    case "blueberryAt":
                        gSave.blueberryPlanted = variable.GetDateTime();
                        break;
                    // "planted" and "fertilized" have cases here but write nothing.
                    // PopulateVariableList creates no field with either key for a Garden.
                    case "planted":
                        break;
                    case "fertilized":
                        break;
                }
                break;
            case "AppleTreeCraft":
                var atcSave = baseSave as AppleTreeCraftSave;
                switch (key)
                {
                    case "hasRoot":
                        atcSave.hasRoot = variable.GetBool();
                        break;
                    case "deathTime":
                        atcSave.deathTime = variable.GetDateTime();
                        break;
                    case "started":
                        atcSave.started = variable.GetBool();
                        break;
                }
                break;
            case "ConstructionTable":
                var ctsSave = baseSave as ConstructionTableSave;
                switch (key)
                {
                    case "hasRib":
                        ctsSave.hasRib = variable.GetBool();
                        break;
                    case "hasAxe":
                        ctsSave.hasAxe = variable.GetBool();
                        break;
                    case "hasScythe":
                        ctsSave.hasScythe = variable.GetBool();
                        break;
                    case "hasSaw":
                        ctsSave.hasSaw = variable.GetBool();
                        break;
                    case "hasHoneycomb":
                        ctsSave.hasHoneycomb = variable.GetBool();
                        break;
                    // The key is spelled "hasWaterfilter" with a lowercase f and writes
                    // hasWaterFilter. PopulateVariableList uses the same key spelling.
                    case "hasWaterfilter":
                        ctsSave.hasWaterFilter = variable.GetBool();
                        break;
                }
                break;
            case "GatherSource":
                var gsSave = baseSave as GatheringSourceSave;
                switch (key)
                {
                    // GatherSource, AppleTreeGarden and SnakeNest each pair a date "lastCollect"
                    // with a Float "nextCollectTime".
                    case "lastCollect":
                        gsSave.lastCollect = variable.GetDateTime();
                        break;
                    case "nextCollectTime":
                        gsSave.nextCollectTime = variable.GetFloat();
                        break;
                }
                break;
            case "AppleTreeGarden":
                var atgSave = baseSave as AppleTreeGardenSave;
                switch (key)
                {
                    case "treePlanted":
                        atgSave.treePlanted = variable.GetDateTime();
                        break;
                    case "lastCollect":
                        atgSave.lastCollect = variable.GetDateTime();
                        break;
                    case "nextCollectTime":
                        atgSave.nextCollectTime = variable.GetFloat();
                        break;
                }
                break;
            case "DinnerTable":
                var dtSave = baseSave as DinnerTableSave;
                switch (key)
                {
                    case "hasDough":
                        dtSave.hasDough = variable.GetBool();
                        break;
                    case "hasApple":
                        dtSave.hasApple = variable.GetBool();
                        break;
                    case "hasRhubarb":
                        dtSave.hasRhubarb = variable.GetBool();
                        break;
                    case "pieMade":
                        dtSave.pieMade = variable.GetBool();
                        break;
                    case "pieCooked":
                        dtSave.pieCooked = variable.GetInteger();
                        break;
                    case "pieCookedOnce":
                        dtSave.pieCookedOnce = variable.GetBool();
                        break;
                    case "stewBowls":
                        dtSave.stewBowls = variable.GetInteger();
                        break;
                    case "stewAllEaten":
                        dtSave.stewAllEaten = variable.GetBool();
                        break;
                    case "hasFish":
                        dtSave.hasFish = variable.GetBool();
                        break;
                    case "fishPie":
                        dtSave.fishPie = variable.GetBool();
                        break;
                    case "fishPieCooked":
                        dtSave.fishPieCooked = variable.GetInteger();
                        break;
                }
                break;
            case "Oven":
                var oSave = baseSave as OvenSave;
                switch (key)
                {
                    // For an Oven, "started" is read as a DateTime. For FirePit and AppleTreeCraft
                    // the same key is a Boolean, so how a key is read depends on objectType.
                    case "started":
                        oSave.started = variable.GetDateTime();
                        break;
                    // item and result are taken as raw strings from the widget, with no check
                    // against any item list.
                    case "item":
                        oSave.item = variable.GetString();
                        break;
                    case "result":
                        oSave.result = variable.GetString();
                        break;
                    case "time":
                        oSave.time = variable.GetFloat();
                        break;
                    case "hot":
                        oSave.hot = variable.GetBool();
                        break;
                }
                break;
            case "CrackSource":
                var csSave = baseSave as CrackObjectSave;
                switch (key)
                {
                    case "lastChecked":
                        csSave.lastChecked = variable.GetDateTime();
                        break;
                    case "lastShown":
                        csSave.lastShown = variable.GetDateTime();
                        break;
                }
                break;
            case "ScienceBoard":
                var sbSave = baseSave as ScienceBoardSave;
                switch (key)
                {
                    // ScienceBoard keys drop the "has" prefix of their members. For example,
                    // "craftPlans" writes hasCraftPlans and "healinghutPlans" writes
                    // hasHealingHutPlans.
                    case "craftPlans":
                        sbSave.hasCraftPlans = variable.GetBool();
                        break;
                    case "miniStatuePlans":
                        sbSave.hasMiniStatuePlans = variable.GetBool();
                        break;
                    case "waterWheelPlans":
                        sbSave.hasWaterWheelPlans = variable.GetBool();
                        break;
                    case "yellowStatuePlans":
                        sbSave.hasYellowStatuePlans = variable.GetBool();
                        break;
                    case "muralPlans":
                        sbSave.hasMuralPlans = variable.GetBool();
                        break;
                    case "observatoryPlans":
                        sbSave.hasObservatoryPlans = variable.GetBool();
                        break;
                    case "healinghutPlans":
                        sbSave.hasHealingHutPlans = variable.GetBool();
                        break;
                    case "schoolPlans":
                        sbSave.hasSchoolPlans = variable.GetBool();
                        break;
                    case "waterOilPlans":
                        sbSave.hasWaterOilPlans = variable.GetBool();
                        break;
                }
                break;
            case "ClayHut":
                var chasSave = baseSave as ClayHutSave;
                switch (key)
                {
                    case "clayBricks":
                        chasSave.clayBricks = variable.GetInteger();
                        break;
                }
                break;
            case "SnakeNest":
                var snSave = baseSave as SnakeNestSave;
                switch (key)
                {
                    case "moved":
                        snSave.moved = variable.GetBool();
                        break;
                    case "eggsPlaced":
                        snSave.eggsPlaced = variable.GetDateTime();
                        break;
                    case "hasPoisoned":
                        snSave.hasPoisoned = variable.GetBool();
                        break;
                    case "hasAntidote":
                        snSave.hasAntidote = variable.GetBool();
                        break;
                    case "lastCollect":
                        snSave.lastCollect = variable.GetDateTime();
                        break;
                    case "nextCollectTime":
                        snSave.nextCollectTime = variable.GetFloat();
                        break;
                }
                break;
            case "CookingPot":
                var cpSave = baseSave as CookingPotSave;
                switch (key)
                {
                    case "hasSoapy":
                        cpSave.hasSoapy = variable.GetBool();
                        break;
                    case "hasSpicy":
                        cpSave.hasSpicy = variable.GetBool();
                        break;
                    case "hasSweet":
                        cpSave.hasSweet = variable.GetBool();
                        break;
                    case "hasWater":
                        cpSave.hasWater = variable.GetBool();
                        break;
                    case "hasMixed":
                        cpSave.hasMixed = variable.GetBool();
                        break;
                    case "hasHeat":
                        cpSave.hasHeat = variable.GetBool();
                        break;
                    case "heatedAt":
                        cpSave.heatedAt = variable.GetDateTime();
                        break;
                }
                break;
            case "WallRuby":
                var wrSave = baseSave as WallRubySave;
                switch (key)
                {
                    case "inWall":
                        wrSave.inWall = variable.GetBool();
                        break;
                }
                break;
            case "Anvil":
                var aSave = baseSave as AnvilSave;
                switch (key)
                {
                    case "hasLavaDrop":
                        aSave.hasLavaDrop = variable.GetBool();
                        break;
                    case "hasMetal":
                        aSave.hasMetal = variable.GetBool();
                        break;
                    case "hasGoldNuggets":
                        aSave.hasGoldNuggets = variable.GetBool();
                        break;
                    case "hasOre":
                        aSave.hasOre = variable.GetBool();
                        break;
                }
                break;
            case "WaterWheel":
                var wwSave = baseSave as WaterWheelSave;
                switch (key)
                {
                    case "state":
                        wwSave._state = variable.GetInteger();
                        break;
                }
                break;
            case "farm":
                var fsSave = baseSave as FarmSave;
                switch (key)
                {
                    case "cropCount":
                        fsSave.cropCount = variable.GetInteger();
                        break;
                }
                break;
            case "StatueBase":
                var sSave = baseSave as StatueBaseSave;
                switch (key)
                {
                    case "revealed":
                        sSave.revealed = variable.GetBool();
                        break;
                    case "partA":
                        sSave.partA = variable.GetBool();
                        break;
                    case "partB":
                        sSave.partB = variable.GetBool();
                        break;
                    case "partC":
                        sSave.partC = variable.GetBool();
                        break;
                    // The keys ending in "At" write the dates for each part, so "partAAt" writes
                    // partARevealed. The key "glass" writes hasGlass.
                    case "partAAt":
                        sSave.partARevealed = variable.GetDateTime();
                        break;
                    case "partBAt":
                        sSave.partBRevealed = variable.GetDateTime();
                        break;
                    case "partCAt":
                        sSave.partCRevealed = variable.GetDateTime();
                        break;
                    case "glass":
                        sSave.hasGlass = variable.GetBool();
                        break;
                }
                break;
            case "ClothingHut":
                var cSave = baseSave as ClothingHutSave;
                switch (key)
                {
                    case "progress":
                        cSave.progress = variable.GetInteger();
                        break;
                    // For a ClothingHut, "braid" is an integer state stored in _braid. For a
                    // TreeOfLife the same key is a Boolean stored in hasBraid.
                    case "braid":
                        cSave._braid = variable.GetInteger();
                        break;
                    case "onfire":
                        cSave.onFire = variable.GetBool();
                        break;
                    case "chapter2fire":
                        cSave.chapter2Fire = variable.GetBool();
                        break;
                }
                break;
            case "TreeOfLife":
                var tSave = baseSave as TreeOfLifeSave;
                switch (key)
                {
                    case "braid":
                        tSave.hasBraid = variable.GetBool();
                        break;
                    case "mossCleared":
                        tSave.mossCleared = variable.GetBool();
                        break;
                }
                break;
            case "Goldpan":
                var goSave = baseSave as GoldpanSave;
                switch (key)
                {
                    case "activated":
                        goSave.activated = variable.GetBool();
                        break;
                    case "nuggets":
                        goSave.nuggets = variable.GetInteger();
                        break;
                    case "used":
                        goSave.used = variable.GetBool();
                        break;
                }
                break;
            case "LabStorage":
                var lssSave = baseSave as LabStorageSave;
                switch (key)
                {
                    case "necklacePart1":
                        lssSave.necklacePart1 = variable.GetBool();
                        break;
                    case "necklacePart2":
                        lssSave.necklacePart2 = variable.GetBool();
                        break;
                    case "necklacePart3":
                        lssSave.necklacePart3 = variable.GetBool();
                        break;
                }
                break;
            case "ChristmasLightbulbs":
                var clsSave = baseSave as ChristmasLightbulbSave;
                switch (key)
                {
                    case "lightCount":
                        clsSave.lightCount = variable.GetInteger();
                        break;
                    case "firstPrizeCollected":
                        clsSave.firstPrizeCollected = variable.GetBool();
                        break;
                    case "secondPrizeCollected":
                        clsSave.secondPrizeCollected = variable.GetBool();
                        break;
                    case "thirdPrizeCollected":
                        clsSave.thirdPrizeCollected = variable.GetBool();
                        break;
                }
                break;
            case "Docks":
                var dSave = baseSave as DocksSave;
                switch (key)
                {
                    case "woodGathered":
                        dSave.woodGathered = variable.GetInteger();
                        break;
                    case "woodFixed":
                        dSave.woodFixed = variable.GetInteger();
                        break;
                    case "lastTradeVisit":
                        dSave.lastTradeVisit = variable.GetDateTime();
                        break;
                    case "lastTradeBoat":
                        dSave.lastTradeBoat = variable.GetDateTime();
                        break;
                }
                break;
            case "KrakenDebris":
                var kdSave = baseSave as KrakenDesbrisSave;
                switch (key)
                {
                    case "rocksUsed":
                        kdSave.rocksUsed = variable.GetInteger();
                        break;
                }
                break;
            case "Mural":
                var mSave = baseSave as MuralSave;
                switch (key)
                {
                    case "state":
                        mSave._state = variable.GetInteger();
                        break;
                    case "redPaint":
                        mSave.redPaint = variable.GetBool();
                        break;
                    case "bluePaint":
                        mSave.bluePaint = variable.GetBool();
                        break;
                    case "greenPaint":
                        mSave.greenPaint = variable.GetBool();
                        break;
                }
                break;
            case "Scarecrow":
                var scrSave = baseSave as ScarecrowSave;
                switch (key)
                {
                    case "deadBranches":
                        scrSave.deadBranches = variable.GetInteger();
                        break;
                    case "straw":
                        scrSave.straw = variable.GetInteger();
                        break;
                    case "ropes":
                        scrSave.ropes = variable.GetInteger();
                        break;
                    case "pumpkinHead":
                        scrSave.pumpkinHead = variable.GetBool();
                        break;
                }
                break;
            case "ScarecrowPumpkin":
                var scpSave = baseSave as ScarecrowPumpkinSave;
                switch (key)
                {
                    case "planted":
                        scpSave.planted = variable.GetBool();
                        break;
                    case "fertilizedAt":
                        scpSave.fertilizedAt = variable.GetDateTime();
                        break;
                    case "carved":
                        scpSave.carved = variable.GetBool();
                        break;
                }
                break;
            case "ScarecrowHay":
                var schSave = baseSave as ScarecrowHaySave;
                switch (key)
                {
                    case "cuttedAt":
                        schSave.cuttedAt = variable.GetDateTime();
                        break;
                }
                break;
            case "Digsite":
                var dsSave = baseSave as DigsiteSave;
                switch (key)
                {
                    case "revealed":
                        dsSave.revealed = variable.GetBool();
                        break;
                    case "exploded":
                        dsSave.exploded = variable.GetBool();
                        break;
                }
                break;
            case "Riverbass":
                var rbSave = baseSave as RiverbassSave;
                switch (key)
                {
                    case "lastShown":
                        rbSave.lastShown = variable.GetDateTime();
                        break;
                }
                break;
            case "Bear":
                var bSave = baseSave as BearSave;
                switch (key)
                {
                    case "eatenPie":
                        bSave.eatenPie= variable.GetBool();
                        break;
                }
                break;
            case "Observatory":
                var oySave = baseSave as ObservatorySave;
                switch (key)
                {
                    case "framing":
                        oySave.framing = variable.GetInteger();
                        break;
                    // "treeTrunk" writes _treeTrunkState and "polish" writes mirrorPolish. Both
                    // are read as integers.
                    case "treeTrunk":
                        oySave._treeTrunkState = variable.GetInteger();
                        break;
                    case "sunIdol":
                        oySave.sunIdol = variable.GetBool();
                        break;
                    case "moonIdol":
                        oySave.moonIdol = variable.GetBool();
                        break;
                    case "hasMirror":
                        oySave.hasMirror = variable.GetBool();
                        break;
                    case "polish":
                        oySave.mirrorPolish = variable.GetInteger();
                        break;
                    case "mirrorPlaced":
                        oySave.mirrorPlaced = variable.GetBool();
                        break;
                    case "finished":
                        oySave.finished = variable.GetBool();
                        break;
                }
                break;
            case "HealingHut":
                var hhSave = baseSave as HealingHutSave;
                switch (key)
                {
                    case "progress":
                        hhSave.progress = variable.GetInteger();
                        break;
                }
                break;
            case "School":
                var scSSave = baseSave as SchoolSave;
                switch (key)
                {
                    case "progress":
                        scSSave.progress = variable.GetInteger();
                        break;
                    // "bookcase" writes _bookcaseState, whose values come from the three-label
                    // state field built in PopulateVariableList.
                    case "bookcase":
                        scSSave._bookcaseState = variable.GetInteger();
                        break;
                }
                break;
            case "KrakenGarden":
                var kgSave = baseSave as KrakenGardenSave;
                switch (key)
                {
                    case "baseBuilt":
                        kgSave.baseBuilt = variable.GetBool();
                        break;
                    case "hasGrass":
                        kgSave.hasGrass = variable.GetBool();
                        break;
                    case "hasFertilizer":
                        kgSave.hasFertilizer = variable.GetBool();
                        break;
                    case "hasWater":
                        kgSave.hasWater = variable.GetBool();
                        break;
                    case "wateredAt":
                        kgSave.wateredAt = variable.GetDateTime();
                        break;
                }
                break;
            case "KrakenGardenPot":
                var kgpSave = baseSave as KrakenGardenPotSave;
                switch (key)
                {
                    case "wateredAt":
                        kgpSave.wateredAt = variable.GetDateTime();
                        break;
                    case "state":
                        kgpSave._potState = variable.GetInteger();
                        break;
                }
                break;
            case "Reservoir":
                var rsSave = baseSave as ReservoirSave;
                switch (key)
                {
                    case "woodPiece":
                        rsSave.woodPiece = variable.GetInteger();
                        break;
                    case "damBuilt":
                        rsSave.damBuilt = variable.GetBool();
                        break;
                    case "topTrenchDug":
                        rsSave.topTrenchDug = variable.GetInteger();
                        break;
                    case "bottomTrenchDug":
                        rsSave.bottomTrenchDug = variable.GetInteger();
                        break;
                    // For a Reservoir, "baseBuilt" is an integer that writes baseProgress, unlike
                    // the Boolean "baseBuilt" of KrakenGarden. wheelBuilt and pinInstalled are
                    // also integers here.
                    case "baseBuilt":
                        rsSave.baseProgress = variable.GetInteger();
                        break;
                    case "oreCollected":
                        rsSave.oreCollected = variable.GetBool();
                        break;
                    case "oreUsed":
                        rsSave.oreUsed = variable.GetBool();
                        break;
                    case "leadPipe":
                        rsSave.leadPipe = variable.GetBool();
                        break;
                    case "waterFilter":
                        rsSave.waterFilter = variable.GetBool();
                        break;
                    case "damRemoved":
                        rsSave.damRemoved = variable.GetBool();
                        break;
                    case "wheelBuilt":
                        rsSave.wheelBuilt = variable.GetInteger();
                        break;
                    case "pinInstalled":
                        rsSave.pinInstalled = variable.GetInteger();
                        break;
                }
                break;
            case "OilWater":
                var owSave = baseSave as OilWaterSave;
                switch (key)
                {
                    case "cemented":
                        owSave.cemented = variable.GetInteger();
                        break;
                }
                break;
        }
    }

    /// <summary>
    /// Builds the field widgets for currentEntry, one per editable member, with values taken from
    /// the save. The populatingList flag is held true for the whole build.
    /// </summary>
    private void PopulateVariableList()
    {
        // A null selection leaves the list empty and does not set the flag.
        if (currentEntry == null) return;
        // If an exception escapes before the flag is cleared at the end, populatingList stays
        // true. Every later UpdateSave call then returns early until a populate call completes.
        populatingList = true;
        // The ID field comes first for every object type. A save whose objectType has no case
        // below shows only this field.
        CreateVariable("id", "ID", VariableType.String, currentEntry.BaseSave.id);

        // Each key passed below must match, case for case, a key handled in UpdateSave for the
        // same objectType, or edits to that field are dropped. The labels are for display only.
        switch (currentEntry.BaseSave.objectType)
        {
            case "coconuttree":
                var ctSave = currentEntry.BaseSave as CoconutTreeSave;
                CreateVariable("coconutCount", "Count", VariableType.Integer, ctSave.coconutCount.ToString());
                break;
            case "CraftHut":
                var chSave = currentEntry.BaseSave as CraftHutSave;
                CreateVariable("progress", "Progress", VariableType.Integer, chSave.progress.ToString());
                break;
            case "RepairableHut":
            case "BreedingHut":
                var rhSave = currentEntry.BaseSave as BreedingHutSave;
                CreateVariable("progress", "Progress", VariableType.Integer, rhSave.progress.ToString());
                // Boolean values are sent as "True" or "False" through bool.ToString(), matching
                // the Boolean widget template.
                CreateVariable("onfire", "On Fire", VariableType.Boolean, rhSave.onFire.ToString());
                CreateVariable("chapter2fire", "Chapter 2 Fire", VariableType.Boolean, rhSave.chapter2Fire.ToString());
                break;
            case "ResidenceHut":
                var roSave = currentEntry.BaseSave as ResidenceHutSave;
                CreateVariable("progress", "Progress", VariableType.Integer, roSave.progress.ToString());
                CreateVariable("onfire", "On Fire", VariableType.Boolean, roSave.onFire.ToString());
                CreateVariable("chapter2fire", "Chapter 2 Fire", VariableType.Boolean, roSave.chapter2Fire.ToString());
                CreateVariable("basebuilt", "Base Built", VariableType.Boolean, roSave.baseBuilt.ToString());
                break;
            case "ObjectStateChange":
                var oscSave = currentEntry.BaseSave as ObjectStateChangeSave;
                CreateVariable("complete", "Complete", VariableType.Boolean, oscSave.complete.ToString());
                break;
            case "FirePit":
                var fpSave = currentEntry.BaseSave as FirePitSave;
                CreateVariable("hasHusk", "Has Husk", VariableType.Boolean, fpSave.hasHusk.ToString());
                CreateVariable("hasWood", "Has Wood", VariableType.Boolean, fpSave.hasWood.ToString());
                CreateVariable("hasDiamond", "Has Diamond", VariableType.Boolean, fpSave.hasDiamond.ToString());
                CreateVariable("started", "Started", VariableType.Boolean, fpSave.started.ToString());
                // Dates are sent as their Ticks count in decimal. For example, a DateTime left at
                // its default value (DateTime.MinValue) has 0 ticks and is sent as "0".
                CreateVariable("startedAt", "Started At", VariableType.Date, fpSave.startedTime.Ticks.ToString());
                CreateVariable("lastCollect", "Last Collected", VariableType.Date, fpSave.lastCollect.Ticks.ToString());
                // Floats go through float.ToString(), which formats with the current culture. The
                // widget must therefore parse them back under the same culture.
                CreateVariable("nextCollectTime", "Next Collect", VariableType.Float, fpSave.nextCollectTime.ToString());
                break;
            case "PickupObject":
                var pkSave = currentEntry.BaseSave as PickupObjectSave;
                CreateVariable("used", "Used", VariableType.Boolean, pkSave.used.ToString());
                break;
            case "PondCover":
                var scSave = currentEntry.BaseSave as PondCoverSave;
                // A state field with four labels for values 0 to 3. Each label starts with its own
                // index, so the position chosen is the integer written back.
                CreateVariable("state", "State", scSave.state.ToString(), new string[] { "0 - Untouched", "1 - Rock toppled", "2 - Half broken", "3 - Broken" });
                break;
            case "Pedestal":
                var pSave = currentEntry.BaseSave as PedestalSave;
                CreateVariable("repaired", "Repaired", VariableType.Boolean, pSave.repaired.ToString());
                break;
            case "KrakenStatue":
                var kSave = currentEntry.BaseSave as KrakenStatueSave;
                CreateVariable("eye1Delivered", "Eye 1 Delivered", VariableType.Boolean, kSave.eye1Delivered.ToString());
                CreateVariable("eye2Delivered", "Eye 2 Delivered", VariableType.Boolean, kSave.eye2Delivered.ToString());
                CreateVariable("eye1Placed", "Eye 1 Placed", VariableType.Boolean, kSave.eye1Placed.ToString());
                CreateVariable("eye2Placed", "Eye 2 Placed", VariableType.Boolean, kSave.eye2Placed.ToString());
                CreateVariable("hasOil", "Has Oil", VariableType.Boolean, kSave.hasOil.ToString());
                CreateVariable("oilFire", "Oil Fire", VariableType.Boolean, kSave.oilFire.ToString());
                break;
            case "AppleTreeCraft":
                var atcSave = currentEntry.BaseSave as AppleTreeCraftSave;
                CreateVariable("hasRoot", "Has Root", VariableType.Boolean, atcSave.hasRoot.ToString());
                CreateVariable("deathTime", "Death", VariableType.Date, atcSave.deathTime.Ticks.ToString());
                CreateVariable("started", "Started", VariableType.Boolean, atcSave.started.ToString());
                break;
            case "ConstructionTable":
                var ctsSave = currentEntry.BaseSave as ConstructionTableSave;
                CreateVariable("hasRib", "Has Rib", VariableType.Boolean, ctsSave.hasRib.ToString());
                CreateVariable("hasAxe", "Has Axe", VariableType.Boolean, ctsSave.hasAxe.ToString());
                CreateVariable("hasScythe", "Has Scythe", VariableType.Boolean, ctsSave.hasScythe.ToString());
                CreateVariable("hasSaw", "Has Saw", VariableType.Boolean, ctsSave.hasSaw.ToString());
                CreateVariable("hasHoneycomb", "Has Honeycomb", VariableType.Boolean, ctsSave.hasHoneycomb.ToString());
                CreateVariable("hasWaterfilter", "Has Water Filter", VariableType.Boolean, ctsSave.hasWaterFilter.ToString());
                break;
            case "GatherSource":
                var gsSave = currentEntry.BaseSave as GatheringSourceSave;
                CreateVariable("lastCollect", "Last Collected", VariableType.Date, gsSave.lastCollect.Ticks.ToString());
                CreateVariable("nextCollectTime", "Next Collect", VariableType.Float, gsSave.nextCollectTime.ToString());
                break;
            case "AppleTreeGarden":
                var atgSave = currentEntry.BaseSave as AppleTreeGardenSave;
                CreateVariable("lastCollect", "Last Collected", VariableType.Date, atgSave.lastCollect.Ticks.ToString());
                CreateVariable("nextCollectTime", "Next Collect", VariableType.Float, atgSave.nextCollectTime.ToString());
                CreateVariable("treePlanted", "Tree Planted", VariableType.Date, atgSave.treePlanted.Ticks.ToString());
                break;
            case "CrackSource":
                var csSave = currentEntry.BaseSave as CrackObjectSave;
                CreateVariable("lastChecked", "Last Checked", VariableType.Date, csSave.lastChecked.Ticks.ToString());
                CreateVariable("lastShown", "Last Shown", VariableType.Date, csSave.lastShown.Ticks.ToString());
                break;
            case "ScienceBoard":
                var sbSave = currentEntry.BaseSave as ScienceBoardSave;
                CreateVariable("craftPlans", "Craft Plans", VariableType.Boolean, sbSave.hasCraftPlans.ToString());
                CreateVariable("miniStatuePlans", "Mini Statue Plans", VariableType.Boolean, sbSave.hasMiniStatuePlans.ToString());
                CreateVariable("waterWheelPlans", "Waterwheel Plans", VariableType.Boolean, sbSave.hasWaterWheelPlans.ToString());
                CreateVariable("yellowStatuePlans", "Yellow Statue Plans", VariableType.Boolean, sbSave.hasYellowStatuePlans.ToString());
                CreateVariable("muralPlans", "Mural Plans", VariableType.Boolean, sbSave.hasMuralPlans.ToString());
                CreateVariable("observatoryPlans", "Observatory", VariableType.Boolean, sbSave.hasObservatoryPlans.ToString());
                CreateVariable("healinghutPlans", "Healing Hut Plans", VariableType.Boolean, sbSave.hasHealingHutPlans.ToString());
                CreateVariable("schoolPlans", "School Plans", VariableType.Boolean, sbSave.hasSchoolPlans.ToString());
                CreateVariable("waterOilPlans", "Water Oil Plans", VariableType.Boolean, sbSave.hasWaterOilPlans.ToString());
                break;
            case "Garden":
                var gSave = currentEntry.BaseSave as GardenSave;
                CreateVariable("cleaned", "Cleaned", VariableType.Boolean, gSave.cleaned.ToString());
                // Each crop gets a state field, a puzzle Boolean and a planted date, in that
                // order. All three crops share the same four labels, "0 - Empty" to "3 - Grown".
                CreateVariable("rhubarbState", "Rhubarb State", gSave._rhubarbState.ToString(), new string[] { "0 - Empty", "1 - Seeded", "2 - Fertilized", "3 - Grown" });
                CreateVariable("pzRhubarb", "Rhubarb Puzzle", VariableType.Boolean, gSave.pzRhubarb.ToString());
                CreateVariable("rhubarbAt", "Rhubarb Planted", VariableType.Date, gSave.rhubarbPlanted.Ticks.ToString());
                CreateVariable("strawberryState", "Strawberry State", gSave._strawberryState.ToString(), new string[] { "0 - Empty", "1 - Seeded", "2 - Fertilized", "3 - Grown" });
                CreateVariable("pzStrawberry", "Strawberry Puzzle", VariableType.Boolean, gSave.pzStrawberry.ToString());
                CreateVariable("strawberryAt", "Strawberry Planted", VariableType.Date, gSave.strawberryPlanted.Ticks.ToString());
                CreateVariable("blueberryState", "Blueberry State", gSave._blueberryState.ToString(), new string[] { "0 - Empty", "1 - Seeded", "2 - Fertilized", "3 - Grown" });
                CreateVariable("pzBlueberry", "Blueberry Puzzle", VariableType.Boolean, gSave.pzBlueberry.ToString());
                CreateVariable("blueberryAt", "Blueberry Planted", VariableType.Date, gSave.blueberryPlanted.Ticks.ToString());
                break;
            case "DinnerTable":
                var dtSave = currentEntry.BaseSave as DinnerTableSave;
                CreateVariable("hasDough", "Has Dough", VariableType.Boolean, dtSave.hasDough.ToString());
                CreateVariable("hasApple", "Has Apple", VariableType.Boolean, dtSave.hasApple.ToString());
                CreateVariable("hasRhubarb", "Has Rhubarb", VariableType.Boolean, dtSave.hasRhubarb.ToString());
                CreateVariable("pieMade", "Uncooked Pie", VariableType.Boolean, dtSave.pieMade.ToString());
                CreateVariable("pieCooked", "Cooked Pie Slice", VariableType.Integer, dtSave.pieCooked.ToString());
                CreateVariable("pieCookedOnce", "Pie Cooked Once", VariableType.Boolean, dtSave.pieCookedOnce.ToString());
                CreateVariable("stewBowls", "Stew Bowls", VariableType.Integer, dtSave.stewBowls.ToString());
                CreateVariable("stewAllEaten", "Stew All Eaten", VariableType.Boolean, dtSave.stewAllEaten.ToString());
                CreateVariable("hasFish", "Has Fish", VariableType.Boolean, dtSave.hasFish.ToString());
                CreateVariable("fishPie", "Fish Pie Made", VariableType.Boolean, dtSave.fishPie.ToString());
                CreateVariable("fishPieCooked", "Cooked Fish Pie", VariableType.Integer, dtSave.fishPieCooked.ToString());
                break;
            case "Oven":
                var oSave = currentEntry.BaseSave as OvenSave;
                // Oven's "started" field is a Date, unlike the Boolean "started" of FirePit and
                // AppleTreeCraft.
                CreateVariable("started", "Started At :", VariableType.Date, oSave.started.Ticks.ToString());
                // item and result are passed without ToString, so a null member reaches the widget
                // as null.
                CreateVariable("item", "Item in oven", VariableType.String, oSave.item);
                CreateVariable("result", "Result item", VariableType.String, oSave.result);
                CreateVariable("time", "Time", VariableType.Float, oSave.time.ToString());
                CreateVariable("hot", "Hot", VariableType.Boolean, oSave.hot.ToString());
                break;
            case "ClayHut":
                var chasSave = currentEntry.BaseSave as ClayHutSave;
                CreateVariable("clayBricks", "Clay Bricks", VariableType.Integer, chasSave.clayBricks.ToString());
                break;
            case "SnakeNest":
                var snSave = currentEntry.BaseSave as SnakeNestSave;
                CreateVariable("moved", "Moved to pond", VariableType.Boolean, snSave.moved.ToString());
                CreateVariable("eggsPlaced", "Eggs Placed At :", VariableType.Date, snSave.eggsPlaced.Ticks.ToString());
                CreateVariable("hasPoisoned", "Has Poison", VariableType.Boolean, snSave.hasPoisoned.ToString());
                CreateVariable("hasAntidote", "Has Antidote", VariableType.Boolean, snSave.hasAntidote.ToString());
                CreateVariable("lastCollect", "Last Collected", VariableType.Date, snSave.lastCollect.Ticks.ToString());
                CreateVariable("nextCollectTime", "Next Collect", VariableType.Float, snSave.nextCollectTime.ToString());
                break;
            case "CookingPot":
                var cpSave = currentEntry.BaseSave as CookingPotSave;
                CreateVariable("hasSoapy", "Has Soapy Herb", VariableType.Boolean, cpSave.hasSoapy.ToString());
                CreateVariable("hasSpicy", "Has Spicy Herb", VariableType.Boolean, cpSave.hasSpicy.ToString());
                CreateVariable("hasSweet", "Has Sweet Herb", VariableType.Boolean, cpSave.hasSweet.ToString());
                CreateVariable("hasWater", "Has Water", VariableType.Boolean, cpSave.hasWater.ToString());
                CreateVariable("hasMixed", "Has Mixed", VariableType.Boolean, cpSave.hasMixed.ToString());
                CreateVariable("hasHeat", "Has Heat", VariableType.Boolean, cpSave.hasHeat.ToString());
                CreateVariable("heatedAt", "Heated At", VariableType.Date, cpSave.heatedAt.Ticks.ToString());
                break;
            case "WallRuby":
                var wrSave = currentEntry.BaseSave as WallRubySave;
                CreateVariable("inWall", "In Wall", VariableType.Boolean, wrSave.inWall.ToString());
                break;
            case "Anvil":
                var aSave = currentEntry.BaseSave as AnvilSave;
                // The label reads "Has Forge Bucket" while the key and member are hasLavaDrop.
                // Only the key is used to write the value back.
                CreateVariable("hasLavaDrop", "Has Forge Bucket", VariableType.Boolean, aSave.hasLavaDrop.ToString());
                CreateVariable("hasMetal", "Has Metal", VariableType.Boolean, aSave.hasMetal.ToString());
                CreateVariable("hasGoldNuggets", "Has Gold Nuggets", VariableType.Boolean, aSave.hasGoldNuggets.ToString());
                CreateVariable("hasOre", "Has Ore", VariableType.Boolean, aSave.hasOre.ToString()); 
                break;
            case "WaterWheel":
                var wwSave = currentEntry.BaseSave as WaterWheelSave;
                // Six labelled states, 0 to 5. The chosen index is written to _state by
                // UpdateSave.
                CreateVariable("state", "State", wwSave._state.ToString(), new string[] { "0 - Water Blocked", "1 - Wood Organized", "2 - Base Built", "3 - One Center Piece", "4 - Two Center Piece", "5 - Wheel Built" });
                break;
            case "farm":
                var fsSave = currentEntry.BaseSave as FarmSave;
                CreateVariable("cropCount", "Crop Count", VariableType.Integer, fsSave.cropCount.ToString());
                break;
            case "StatueBase":
                var sSave = currentEntry.BaseSave as StatueBaseSave;
                CreateVariable("revealed", "Revealed", VariableType.Boolean, sSave.revealed.ToString());
                CreateVariable("partA", "Part A", VariableType.Boolean, sSave.partA.ToString());
                CreateVariable("partAAt", "Part A Revealed", VariableType.Date, sSave.partARevealed.Ticks.ToString());
                CreateVariable("partB", "Part B", VariableType.Boolean, sSave.partB.ToString());
                CreateVariable("partBAt", "Part B Revealed", VariableType.Date, sSave.partBRevealed.Ticks.ToString());
                CreateVariable("partC", "Part C", VariableType.Boolean, sSave.partC.ToString());
                CreateVariable("partCAt", "Part C Revealed", VariableType.Date, sSave.partCRevealed.Ticks.ToString());
                CreateVariable("glass", "Has Glass", VariableType.Boolean, sSave.hasGlass.ToString());
                break;
            case "ClothingHut":
                var cSave = currentEntry.BaseSave as ClothingHutSave;
                CreateVariable("progress", "Progress", VariableType.Integer, cSave.progress.ToString());
                // Braid state takes five labels, 0 to 4, and is stored in _braid.
                CreateVariable("braid", "Braid State", cSave._braid.ToString(), new string[] { "0 - None", "1 - Broken", "2 - Fixed", "3 - Decorated", "4 - Used" });
                CreateVariable("onfire", "On Fire", VariableType.Boolean, cSave.onFire.ToString());
                CreateVariable("chapter2fire", "Chapter 2 Fire", VariableType.Boolean, cSave.chapter2Fire.ToString());
                break;
            case "TreeOfLife":
                var tSave = currentEntry.BaseSave as TreeOfLifeSave;
                // For TreeOfLife, "braid" is a plain Boolean field, not the state field that
                // ClothingHut uses under the same key.
                CreateVariable("braid", "Has Braids", VariableType.Boolean, tSave.hasBraid.ToString());
                CreateVariable("mossCleared", "Moss Cleaned", VariableType.Boolean, tSave.mossCleared.ToString());
                break;
            case "Goldpan":
                var gSSave = currentEntry.BaseSave as GoldpanSave;
                CreateVariable("activated", "Found Pan", VariableType.Boolean, gSSave.activated.ToString());
                CreateVariable("nuggets", "Nuggets Found", VariableType.Integer, gSSave.nuggets.ToString());
                CreateVariable("used", "Nuggets Used", VariableType.Boolean, gSSave.used.ToString());
                break;
            case "LabStorage":
                var lsSave = currentEntry.BaseSave as LabStorageSave;
                CreateVariable("necklacePart1", "Necklace pt 1", VariableType.Boolean, lsSave.necklacePart1.ToString());
                CreateVariable("necklacePart2", "Necklace pt 2", VariableType.Boolean, lsSave.necklacePart2.ToString());
                CreateVariable("necklacePart3", "Necklace pt 3", VariableType.Boolean, lsSave.necklacePart3.ToString());
                break;
            case "ChristmasLightbulbs":
                var clSave = currentEntry.BaseSave as ChristmasLightbulbSave;
                CreateVariable("lightCount", "Light Count", VariableType.Integer, clSave.lightCount.ToString());
                CreateVariable("firstPrizeCollected", "First Prize Collected", VariableType.Boolean, clSave.firstPrizeCollected.ToString());
                CreateVariable("secondPrizeCollected", "Second Prize Collected", VariableType.Boolean, clSave.secondPrizeCollected.ToString());
                CreateVariable("thirdPrizeCollected", "Third Prize Collected", VariableType.Boolean, clSave.thirdPrizeCollected.ToString());
                break;
            case "Docks":
                var dSave = currentEntry.BaseSave as DocksSave;
                CreateVariable("woodGathered", "Wood Gathered", VariableType.Integer, dSave.woodGathered.ToString());
                CreateVariable("woodFixed", "Wood Fixed", VariableType.Integer, dSave.woodFixed.ToString());
                CreateVariable("lastTradeVisit", "Last Trade Visit", VariableType.Date, dSave.lastTradeVisit.Ticks.ToString());
                CreateVariable("lastTradeBoat", "Last Trade Boat", VariableType.Date, dSave.lastTradeBoat.Ticks.ToString());
                break;
            case "KrakenDebris":
                var kdSave = currentEntry.BaseSave as KrakenDesbrisSave;
                CreateVariable("rocksUsed", "Rocks Used", VariableType.Integer, kdSave.rocksUsed.ToString());
                break;
            case "Mural":
                var mSave = currentEntry.BaseSave as MuralSave;
                CreateVariable("state", "State", mSave._state.ToString(), new string[] { "0 - None", "1 - Crack Filled", "2 - Primed", "3 - Painted" });
                CreateVariable("redPaint", "Red Paint", VariableType.Boolean, mSave.redPaint.ToString());
                CreateVariable("bluePaint", "Blue Paint", VariableType.Boolean, mSave.bluePaint.ToString());
                CreateVariable("greenPaint", "Green Paint", VariableType.Boolean, mSave.greenPaint.ToString());
                break;
            case "Scarecrow":
                var scrSave = currentEntry.BaseSave as ScarecrowSave;
                CreateVariable("deadBranches", "Dead Branches", VariableType.Integer, scrSave.deadBranches.ToString());
                CreateVariable("straw", "Straw", VariableType.Integer, scrSave.straw.ToString());
                CreateVariable("ropes", "Ropes", VariableType.Integer, scrSave.ropes.ToString());
                CreateVariable("pumpkinHead", "Pumpkin Head", VariableType.Boolean, scrSave.pumpkinHead.ToString());
                break;
            case "ScarecrowPumpkin":
                var scpSave = currentEntry.BaseSave as ScarecrowPumpkinSave;
                CreateVariable("planted", "Planted", VariableType.Boolean, scpSave.planted.ToString());
                CreateVariable("fertilizedAt", "Fertilized At", VariableType.Date, scpSave.fertilizedAt.Ticks.ToString());
                CreateVariable("carved", "Carved", VariableType.Boolean, scpSave.carved.ToString());
                break;
            case "ScarecrowHay":
                var schSave = currentEntry.BaseSave as ScarecrowHaySave;
                CreateVariable("cuttedAt", "Cutted At", VariableType.Date, schSave.cuttedAt.Ticks.ToString());
                break;
            case "Digsite":
                var dsSave = currentEntry.BaseSave as DigsiteSave;
                CreateVariable("revealed", "Revealed", VariableType.Boolean, dsSave.revealed.ToString());
                CreateVariable("exploded", "Exploded", VariableType.Boolean, dsSave.exploded.ToString());
                break;
            case "Riverbass":
                var rbSave = currentEntry.BaseSave as RiverbassSave;
                CreateVariable("lastShown", "Last Shown", VariableType.Date, rbSave.lastShown.Ticks.ToString());
                break;
            case "Bear":
                var bSave = currentEntry.BaseSave as BearSave;
                CreateVariable("eatenPie", "Ate Pie", VariableType.Boolean, bSave.eatenPie.ToString());
                break;
            case "Observatory":
                var oySave = currentEntry.BaseSave as ObservatorySave;
                CreateVariable("framing", "Framing", VariableType.Integer, oySave.framing.ToString());
                // The tree trunk state takes five labels, 0 to 4, written back to _treeTrunkState.
                CreateVariable("treeTrunk", "Tree Trunk", oySave._treeTrunkState.ToString(), new string[] { "0 - Normal", "1 - Cut", "2 - Moved", "3 - Cog Placed", "4 - Hoisted" });
                CreateVariable("sunIdol", "Sun Monument", VariableType.Boolean, oySave.sunIdol.ToString());
                CreateVariable("moonIdol", "Moon Monument", VariableType.Boolean, oySave.moonIdol.ToString());
                CreateVariable("hasMirror", "Has Mirror", VariableType.Boolean, oySave.hasMirror.ToString());
                // Mirror polish is shown as a plain integer under the key "polish", which
                // UpdateSave maps to mirrorPolish.
                CreateVariable("polish", "Mirror Polish", VariableType.Integer, oySave.mirrorPolish.ToString());
                CreateVariable("mirrorPlaced", "Mirror Placed", VariableType.Boolean, oySave.mirrorPlaced.ToString());
                CreateVariable("finished", "Finished", VariableType.Boolean, oySave.finished.ToString());
                break;
            case "HealingHut":
                var hhSave = currentEntry.BaseSave as HealingHutSave;
                CreateVariable("progress", "Progress", VariableType.Integer, hhSave.progress.ToString());
                break;
            case "School":
                var scSSave = currentEntry.BaseSave as SchoolSave;
                CreateVariable("progress", "Progress", VariableType.Integer, scSSave.progress.ToString());
                // The bookcase state takes three labels, 0 to 2.
                CreateVariable("bookcase", "Bookcase State", scSSave._bookcaseState.ToString(), new string[] { "0 - Hidden", "1 - Empty", "2 - Full" });
                break;
            case "KrakenGarden":
                var kgSave = currentEntry.BaseSave as KrakenGardenSave;
                CreateVariable("baseBuilt", "Base Built", VariableType.Boolean, kgSave.baseBuilt.ToString());
                CreateVariable("hasGrass", "Grass", VariableType.Boolean, kgSave.hasGrass.ToString());
                CreateVariable("hasFertilizer", "Fertilized", VariableType.Boolean, kgSave.hasFertilizer.ToString());
                CreateVariable("hasWater", "Water", VariableType.Boolean, kgSave.hasWater.ToString());
                CreateVariable("wateredAt", "Watered At", VariableType.Date, kgSave.wateredAt.Ticks.ToString());
                break;
            case "KrakenGardenPot":
                var kgpSave = currentEntry.BaseSave as KrakenGardenPotSave;
                CreateVariable("wateredAt", "Watered At", VariableType.Date, kgpSave.wateredAt.Ticks.ToString());
                // The pot state takes six labels, 0 to 5, and comes after the watered date.
                CreateVariable("state", "State", kgpSave._potState.ToString(), new string[] { "0 - Empty", "1 - ClayPot", "2 - PlantingSoil", "3 - FlowerPlanted", "4 - Fertilized", "5 - Watered"});
                break;
            case "Reservoir":
                var rsSave = currentEntry.BaseSave as ReservoirSave;
                CreateVariable("woodPiece", "Wood Piece", VariableType.Integer, rsSave.woodPiece.ToString()); 
                CreateVariable("damBuilt", "Dam Built", VariableType.Boolean, rsSave.damBuilt.ToString()); 
                CreateVariable("topTrenchDug", "Top Trench Dug", VariableType.Integer, rsSave.topTrenchDug.ToString()); 
                CreateVariable("bottomTrenchDug", "Bot.Trench Dug", VariableType.Integer, rsSave.bottomTrenchDug.ToString()); 
                // The key "baseBuilt" carries the integer baseProgress for a Reservoir, and the
                // field is built as an Integer to match how UpdateSave reads it.
                CreateVariable("baseBuilt", "Base Built", VariableType.Integer, rsSave.baseProgress.ToString()); 
                CreateVariable("oreCollected", "Ore Collected", VariableType.Boolean, rsSave.oreCollected.ToString()); 
                CreateVariable("oreUsed", "Ore Used", VariableType.Boolean, rsSave.oreUsed.ToString()); 
                CreateVariable("leadPipe", "Lead Pipe", VariableType.Boolean, rsSave.leadPipe.ToString()); 
                CreateVariable("waterFilter", "Water Filter", VariableType.Boolean, rsSave.waterFilter.ToString()); 
                CreateVariable("damRemoved", "Dam Removed", VariableType.Boolean, rsSave.damRemoved.ToString()); 
                CreateVariable("wheelBuilt", "Wheel Built", VariableType.Integer, rsSave.wheelBuilt.ToString()); 
                CreateVariable("pinInstalled", "Pin Installed", VariableType.Integer, rsSave.pinInstalled.ToString());
                break;
            case "OilWater":
                var owSave = currentEntry.BaseSave as OilWaterSave;
                CreateVariable("cemented", "Cemented", VariableType.Integer, owSave.cemented.ToString());
                break;
        }

        // Cleared only after every field exists, so UpdateSave can write values back from this
        // point on.
        populatingList = false;
    }
}
