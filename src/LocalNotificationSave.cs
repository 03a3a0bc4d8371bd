/*
 * Records a scheduled notification's id, Android id and trigger time. SetTime places the trigger a
 * number of seconds after server time, and UniqueID combines id and trigger time into one key.
 */
using System;
using UnityEngine;
using Newtonsoft.Json;

[Serializable]
public class LocalNotificationSave {
    public LocalNotificationSave() {
    }

    public LocalNotificationSave(string id) {
        this.id = id;
    }

    public int android_id;
    public string id = string.Empty;
    public DateTime triggerAt = new DateTime(0); //The base time for trigger

    [JsonIgnore]
    public string UniqueID {
        get {
            // Uses the current culture's date and time formats with spaces removed, so the key
            // depends on culture.
            return (id + "^" + triggerAt.ToShortDateString() + "@" + triggerAt.ToLongTimeString()).Replace(" ", string.Empty);
        }
    }
    
    public void SetTime(long seconds) {
        triggerAt = GameSystem.GetRealServerDateTime().AddSeconds(seconds);
    }
}
