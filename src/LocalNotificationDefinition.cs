/*
 * Describes one local notification, built directly or from a catalog item's JSON custom data, and
 * turns it into an Android notification configuration for scheduling. Empty fields fall back to
 * the catalog item's id, display name and description, or to fixed sound and icon names.
 */
using System;
using UnityEngine;
using PlayFab.ClientModels;
using Newtonsoft.Json;

[Serializable]
public class LocalNotificationDefinition {
    public string id = string.Empty;

    public string title = string.Empty;
    public string message = string.Empty;
    public string ticker = string.Empty;

    public string sound = string.Empty;
    public string icon = string.Empty;
    public string largeIcon = string.Empty;

    public long inSeconds;

    public bool autoTrigger;

    public LocalNotificationDefinition() {
    }

    public LocalNotificationDefinition(string title, string message, string ticker) {
        this.title = title;
        this.message = message;
        this.ticker = ticker;
    }
    
    public LocalNotificationDefinition(CatalogItem item) {
        // Null custom data becomes an empty string, which deserializes to null, so a default
        // instance is used and every fallback applies.
        LocalNotificationDefinition data = JsonConvert.DeserializeObject<LocalNotificationDefinition>(item.CustomData ?? string.Empty) ?? new LocalNotificationDefinition();

        if(string.IsNullOrEmpty(data.id))
            id = item.ItemId;
        else
            id = data.id;

        if(string.IsNullOrEmpty(data.title))
            title = item.DisplayName;
        else
            title = data.title;

        if(string.IsNullOrEmpty(data.message))
            message = item.Description;
        else
            message = data.message;

        // ticker and largeIcon are not copied, so they keep their empty defaults.
        sound = data.sound;
        icon = data.icon;
        inSeconds = data.inSeconds;

        autoTrigger = data.autoTrigger;
    }
    
    public Prime31.AndroidNotificationConfiguration GetAndroidNotification(string extraData, long seconds = 0) {
        Prime31.AndroidNotificationConfiguration notif = null;

        // A seconds value of 0 or less uses the stored inSeconds delay; an empty ticker falls back
        // to the message.
        if(seconds <= 0)
            notif = new Prime31.AndroidNotificationConfiguration(inSeconds, title, message, string.IsNullOrEmpty(ticker) ? message : ticker);
        else
            notif = new Prime31.AndroidNotificationConfiguration(seconds, title, message, string.IsNullOrEmpty(ticker) ? message : ticker);

        if(string.IsNullOrEmpty(sound)) {
            notif.soundUri = "snd_notif";
        }
        else {
            notif.soundUri = sound;
        }

        // largeIcon is passed through in both branches; only the small icon gets a fallback name.
        if(string.IsNullOrEmpty(icon)) {
            notif.largeIcon = largeIcon;
            notif.smallIcon = "ic_notif";
        }
        else {
            notif.largeIcon = largeIcon;
            notif.smallIcon = icon;
        }

        notif.groupKey = "virtual-villagers-origin-2";
        notif.extraData = extraData;

        notif.color = 15383298;

        // Each call asks the controller for a request code.
        notif.requestCode = LocalNotificationController.GrabNotificationID();

        return notif;
    }
}
