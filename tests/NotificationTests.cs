using System;
using PlayFab.ClientModels;
using Xunit;

public class NotificationTests
{
    private static LocalNotificationDefinition FromCatalog(string customData)
    {
        return new LocalNotificationDefinition(new CatalogItem { ItemId = "daily", DisplayName = "Daily gift", Description = "Come back for your gift", CustomData = customData });
    }

    [Fact]
    public void CustomDataOverridesOnlyWhenNotEmpty()
    {
        LocalNotificationDefinition definition = FromCatalog("{\"id\":\"\",\"title\":\"A gift waits\",\"message\":\"\",\"sound\":\"\",\"icon\":\"ic_gift\",\"inSeconds\":60,\"autoTrigger\":true}");

        Assert.Equal("daily", definition.id);
        Assert.Equal("A gift waits", definition.title);
        Assert.Equal("Come back for your gift", definition.message);
        Assert.Equal(string.Empty, definition.sound);
        Assert.Equal("ic_gift", definition.icon);
        Assert.Equal(60, definition.inSeconds);
        Assert.True(definition.autoTrigger);

        definition = FromCatalog(null);
        Assert.Equal("daily", definition.id);
        Assert.Equal("Come back for your gift", definition.message);
    }

    [Fact]
    public void TheAndroidNotificationFallsBackToTheDefinitionAndBundledResources()
    {
        LocalNotificationDefinition definition = FromCatalog("{\"id\":\"gift\",\"inSeconds\":60,\"icon\":\"ic_gift\",\"sound\":\"snd_gift\"}");
        definition.largeIcon = "gift_large";

        Prime31.AndroidNotificationConfiguration first = definition.GetAndroidNotification("extra", 0);
        Assert.Equal(60, first.secondsFromNow);
        Assert.Equal("Come back for your gift", first.tickerText);
        Assert.Equal("snd_gift", first.soundUri);
        Assert.Equal("ic_gift", first.smallIcon);
        Assert.Equal("gift_large", first.largeIcon);
        Assert.Equal("extra", first.extraData);
        Assert.Equal(15383298, first.color);

        definition = new LocalNotificationDefinition("Title", "Message", "Ticker");
        Prime31.AndroidNotificationConfiguration second = definition.GetAndroidNotification("extra", 30);
        Assert.Equal(30, second.secondsFromNow);
        Assert.Equal("Ticker", second.tickerText);
        Assert.Equal("snd_notif", second.soundUri);
        Assert.Equal("ic_notif", second.smallIcon);
        Assert.NotEqual(first.requestCode, second.requestCode);
    }

    [Fact]
    public void ASavedNotificationTriggersFromServerTimeUnderAKeyWithoutSpaces()
    {
        var save = new LocalNotificationSave("daily gift");
        save.SetTime(3600);

        Assert.InRange(save.triggerAt, GameSystem.GetRealServerDateTime().AddSeconds(3590), GameSystem.GetRealServerDateTime().AddSeconds(3600));
        Assert.StartsWith("dailygift^" + save.triggerAt.ToShortDateString().Replace(" ", string.Empty) + "@", save.UniqueID);
        Assert.DoesNotContain(" ", save.UniqueID);
    }
}
