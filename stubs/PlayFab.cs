// Stand-in for the PlayFab SDK (PlayFab, PlayFab.ClientModels, PlayFab.Json), the game's server,
// which can't be reached here: a custom-id login answers a player id derived from that id, the time
// call answers this machine's UTC clock, and JsonWrapper hands on to Newtonsoft.Json.
using System;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using PlayFab.ClientModels;
using UnityEngine;

namespace PlayFab
{
    public class PlayFabError
    {
        public string ErrorMessage;
    }

    public static class PlayFabClientAPI
    {
        public static void LoginWithCustomID(LoginWithCustomIDRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            if (string.IsNullOrEmpty(request.CustomId))
            {
                errorCallback(new PlayFabError { ErrorMessage = "CustomId is required" });
                return;
            }
            string id = Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(request.CustomId))).Substring(0, 16);
            Debug.Log("PlayFab.LoginWithCustomID " + request.CustomId + " -> " + id);
            resultCallback(new LoginResult { PlayFabId = id });
        }

        public static void GetTime(GetTimeRequest request, Action<GetTimeResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            resultCallback(new GetTimeResult { Time = DateTime.UtcNow });
        }
    }
}

namespace PlayFab.ClientModels
{
    public class CatalogItem
    {
        public string ItemId;
        public string DisplayName;
        public string Description;
        public string CustomData;
    }

    public class ItemInstance
    {
        public string ItemId;
    }

    public class LoginWithCustomIDRequest
    {
        public string CustomId;
        public bool CreateAccount;
    }

    public class LoginResult
    {
        public string PlayFabId;
    }

    public class GetTimeRequest { }

    public class GetTimeResult
    {
        public DateTime Time;
    }
}

namespace PlayFab.Json
{
    public static class JsonWrapper
    {
        public static string SerializeObject(object json) { return JsonConvert.SerializeObject(json); }
        public static T DeserializeObject<T>(string json) { return JsonConvert.DeserializeObject<T>(json); }
    }
}
