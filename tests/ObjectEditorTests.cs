using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Perception;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ObjectEditorTests : GameTest
{
    private ObjectEditor m_editor;

    /// <summary>Starts with these objects saved and opens the cheat menu's editor window, built from its prefabs.</summary>
    private void OpenEditor()
    {
        var objects = new InteractiveObjectSave[] { new CraftHutSave { id = "CraftHut_2", progress = 40 }, new GardenSave { id = "garden" }, new FirePitSave { id = "firepit" } };
        string json = JsonConvert.SerializeObject(objects.ToDictionary(o => o.id), new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto });
        WriteSave(new Dictionary<string, string> { { "interactiveObjects", json } });
        StartGame();
        m_editor = Load<ObjectEditor>(editor =>
        {
            EngineHost.Assign(editor, "itemPrefab", Prefab<ObjectEditorEntry>());
            EngineHost.Assign(editor, "variablePrefab", Prefab<ObjectEditorVariable>());
            EngineHost.Assign(editor, "dateVariablePrefab", Prefab<ObjectEditorVariable>());
            EngineHost.Assign(editor, "boolVariablePrefab", Prefab<ObjectEditorVariable>());
            EngineHost.Assign(editor, "stateVariablePrefab", Prefab<ObjectEditorStateVariable>());
        });
        m_editor.gameObject.SetActive(false);
        m_editor.Open();
    }

    private List<ObjectEditorEntry> Rows()
    {
        Transform list = Get<Transform>(m_editor, "itemsList");
        return Enumerable.Range(0, list.childCount).Select(i => list.GetChild(i).GetComponent<ObjectEditorEntry>()).ToList();
    }

    private ObjectEditorEntry Row(string id) { return Rows().Single(r => r.ID == id); }

    private ObjectEditorVariable Field(string key)
    {
        Transform list = Get<Transform>(m_editor, "variablesList");
        return Enumerable.Range(0, list.childCount).Select(i => list.GetChild(i).GetComponent<ObjectEditorVariable>()).Single(v => v.GetKey() == key);
    }

    private void Search(string text)
    {
        Get<InputField>(m_editor, "search").text = text;
        m_editor.HandleSearch(text);
    }

    private static IEnumerable<string> Visible(IEnumerable<ObjectEditorEntry> rows) { return rows.Where(r => r.gameObject.activeSelf).Select(r => r.ID); }

    [Fact]
    public void OpeningListsEverySavedObjectAndSearchKeepsMatchingIdsInAnyCase()
    {
        OpenEditor();
        Assert.Equal(new[] { "CraftHut_2", "garden", "firepit" }, Rows().Select(r => r.ID));

        Search("hUT");
        Assert.Equal(new[] { "CraftHut_2" }, Visible(Rows()));
        Assert.Equal(3, Rows().Count);

        Search(string.Empty);
        Assert.Equal(3, Visible(Rows()).Count());
    }

    [Fact]
    public void SelectingShowsTypedRowsAndAChangeWritesThemBack()
    {
        OpenEditor();
        ObjectEditorEntry garden = Row("garden");
        garden.Select();
        Assert.False(garden.Updated);

        var state = (ObjectEditorStateVariable)Field("rhubarbState");
        Dropdown dropdown = Get<Dropdown>(state, "dropdown");
        Assert.Equal("2 - Fertilized", dropdown.options[2].text);
        var planted = new DateTime(2026, 5, 1, 8, 30, 0);
        Assert.Equal("0", Get<InputField>(Field("rhubarbAt"), "input").text);

        dropdown.value = 2;
        Get<InputField>(Field("rhubarbAt"), "input").text = planted.Ticks.ToString();
        Get<Toggle>(Field("cleaned"), "toggle").isOn = true;

        var save = (GardenSave)garden.BaseSave;
        Assert.True(garden.Updated);
        Assert.Equal(2, save._rhubarbState);
        Assert.Equal(planted, save.rhubarbPlanted);
        Assert.True(save.cleaned);

        Row("CraftHut_2").Select();
        Get<InputField>(Field("progress"), "input").text = "100";
        Assert.Equal(100, ((CraftHutSave)Row("CraftHut_2").BaseSave).progress);
    }

    [Fact]
    public void ThePickerAddsAnObjectOfTheChosenTypeAndDeleteAsksFirst()
    {
        OpenEditor();
        m_editor.HandleAddItem();
        Assert.Equal(50, CheatsMain.PickerItems.Count);
        Assert.Equal("Base Object", CheatsMain.PickerItems[string.Empty]);
        Assert.Equal("Craft Hut", CheatsMain.PickerItems["CraftHut"]);

        CheatsMain.HandlePick("FirePit");
        m_editor.HandleAddItem();
        CheatsMain.HandlePick("NotAType");
        Assert.IsType<FirePitSave>(Rows()[3].BaseSave);
        Assert.Equal(typeof(InteractiveObjectSave), Rows()[4].BaseSave.GetType());
        Assert.True(Rows()[3].Updated);

        Row("firepit").Delete();
        Assert.Equal(new[] { "Confirm", "Cancel" }, CheatsMain.Buttons);
        CheatsMain.HandleButton(1);
        Assert.Equal(5, Rows().Count);
        Row("firepit").Delete();
        CheatsMain.HandleButton(0);
        Assert.DoesNotContain("firepit", Rows().Select(r => r.ID));
    }

    [Fact]
    public void ApplyRemovesDeletedObjectsStoresChangedOnesAndKeepsHiddenRows()
    {
        OpenEditor();
        Search("garden");
        Row("garden").Select();
        Get<InputField>(Field("id"), "input").text = "garden2";
        Get<Toggle>(Field("cleaned"), "toggle").isOn = true;
        Search("hut");
        Row("firepit").Delete();
        CheatsMain.HandleButton(0);

        m_editor.Apply();

        Assert.Equal(new[] { "CraftHut_2", "garden2" }, GameSave.InteractiveObjects.GetObjectKeys().OrderBy(k => k));
        EngineHost.SendPause(true);
        var saved = JsonConvert.DeserializeObject<Dictionary<string, InteractiveObjectSave>>(SavedFile()["interactiveObjects"], new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto });
        Assert.True(((GardenSave)saved["garden2"]).cleaned);
        Assert.Equal(40, ((CraftHutSave)saved["CraftHut_2"]).progress);
    }
}
