// Stand-in for the Facebook SDK (Facebook.Unity), a sign-in service that can't be reached here. Every
// call that would reach Facebook answers with the next reply the host queued for that call, or with
// an error saying Facebook can't be reached.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod { GET, POST, DELETE }

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
        string RawResult { get; }
        IDictionary<string, object> ResultDictionary { get; }
    }

    public class Result : IResult
    {
        public string Error { get; private set; }
        public bool Cancelled { get; private set; }
        public string RawResult { get; private set; }

        public IDictionary<string, object> ResultDictionary
        {
            get { return RawResult == null ? new Dictionary<string, object>() : JsonConvert.DeserializeObject<Dictionary<string, object>>(RawResult); }
        }

        public static Result Raw(string json) { return new Result { RawResult = json }; }
        public static Result Failure(string error) { return new Result { Error = error }; }
        public static Result Cancel() { return new Result { Cancelled = true, RawResult = "{\"cancelled\":true}" }; }
    }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }
        public string TokenString { get; internal set; }
    }

    public static class FB
    {
        private static readonly Dictionary<string, Queue<Result>> s_replies = new Dictionary<string, Queue<Result>>();

        /// <summary>The calls kept for the host: app activations, purchases and app events.</summary>
        public static readonly List<string> Logged = new List<string>();
        /// <summary>Every call that would have reached Facebook, with its arguments.</summary>
        public static readonly List<string> Requests = new List<string>();

        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn { get; private set; }

        /// <summary>Queues the answer for the next call of that name (LogInWithReadPermissions, LogInWithPublishPermissions, API, ShareLink).</summary>
        public static void QueueReply(string call, Result reply)
        {
            if (!s_replies.ContainsKey(call)) s_replies[call] = new Queue<Result>();
            s_replies[call].Enqueue(reply);
        }

        /// <summary>Back to a fresh SDK: not initialized, logged out, nothing queued or kept.</summary>
        public static void Reset()
        {
            IsInitialized = IsLoggedIn = false;
            AccessToken.CurrentAccessToken = null;
            s_replies.Clear();
            Logged.Clear();
            Requests.Clear();
        }

        public static void Init(InitDelegate onInitComplete)
        {
            IsInitialized = true;
            onInitComplete?.Invoke();
        }

        public static void ActivateApp() { Keep("ActivateApp"); }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<IResult> callback)
        {
            Login("LogInWithReadPermissions", permissions, callback);
        }

        public static void LogInWithPublishPermissions(IEnumerable<string> permissions, FacebookDelegate<IResult> callback = null)
        {
            Login("LogInWithPublishPermissions", permissions, callback);
        }

        public static void LogOut()
        {
            IsLoggedIn = false;
            AccessToken.CurrentAccessToken = null;
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IResult> callback)
        {
            callback?.Invoke(Answer("API", method + " " + query));
        }

        public static void ShareLink(Uri contentURL, string contentTitle, string contentDescription, Uri photoURL, FacebookDelegate<IResult> callback)
        {
            callback?.Invoke(Answer("ShareLink", contentURL + " " + contentTitle + " | " + contentDescription + " | " + photoURL));
        }

        public static void LogPurchase(float logPurchase, string currency, Dictionary<string, object> parameters)
        {
            Keep("LogPurchase " + logPurchase + " " + currency + " " + JsonConvert.SerializeObject(parameters));
        }

        public static void LogAppEvent(string logEvent, float? valueToSum, Dictionary<string, object> parameters)
        {
            Keep("LogAppEvent " + logEvent + " " + valueToSum + " " + JsonConvert.SerializeObject(parameters));
        }

        private static void Login(string call, IEnumerable<string> permissions, FacebookDelegate<IResult> callback)
        {
            Result reply = Answer(call, string.Join(",", permissions));
            if (reply.Error == null && !reply.Cancelled)
            {
                IsLoggedIn = true;
                AccessToken.CurrentAccessToken = new AccessToken { TokenString = Guid.NewGuid().ToString("N") };
            }
            callback?.Invoke(reply);
        }

        private static Result Answer(string call, string request)
        {
            Requests.Add(call + " " + request);
            Debug.Log("FB." + call + " " + request);
            Queue<Result> queue;
            return s_replies.TryGetValue(call, out queue) && queue.Count > 0 ? queue.Dequeue() : Result.Failure("Facebook can't be reached");
        }

        private static void Keep(string line)
        {
            Debug.Log("FB." + line);
            Logged.Add(line);
        }
    }
}
