/*
 * Serializable result holding a success flag, inventory, currency balances, an id and error text;
 * its collections start empty rather than null.
 */
using System;
using System.Collections.Generic;
using PlayFab.ClientModels;

[System.Serializable]
public class LocalNotificationResponse {
    public bool success;
    public List<ItemInstance> inventory = new List<ItemInstance>();
    public Dictionary<string, int> currencies = new Dictionary<string, int>();
    public string id = string.Empty;
    public string error = string.Empty;
}
