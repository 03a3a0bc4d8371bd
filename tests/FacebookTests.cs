using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;
using UnityEngine;
using Xunit;

public class FacebookTests : GameTest
{
    private readonly List<string> m_results = new List<string>();

    private void Listen()
    {
        EventManager.Facebook.FacebookAuthenticationResult += (success, link) => m_results.Add("auth " + success + " " + link);
        EventManager.Facebook.FacebookUserShared += source => m_results.Add("shared " + source);
        EventManager.Store.StoreCurrenciesResponse += (offset, rate, inverse, currency) => m_results.Add("rates " + offset + " " + rate + " " + inverse + " " + currency);
    }

    private static void QueueSuccessfulLogin(string name)
    {
        FB.QueueReply("LogInWithReadPermissions", Result.Raw("{\"access_token\":\"t\"}"));
        FB.QueueReply("LogInWithPublishPermissions", Result.Raw("{\"access_token\":\"t\"}"));
        FB.QueueReply("API", Result.Raw("{\"first_name\":\"" + name + "\"}"));
        FB.QueueReply("API", Result.Raw("{\"currency\":{\"currency_offset\":100,\"usd_exchange\":0.8,\"usd_exchange_inverse\":1.25,\"user_currency\":\"EUR\"}}"));
    }

    [Fact]
    public void InitActivatesTheAppReportsARestoredSessionAndResumeActivatesAgain()
    {
        FB.QueueReply("LogInWithReadPermissions", Result.Raw("{}"));
        FB.LogInWithReadPermissions(new[] { "public_profile" }, null);
        StartGame();

        Assert.True(FB.IsInitialized);
        Assert.Single(FB.Logged, "ActivateApp");
        Assert.Contains(SwrveLog, l => l.StartsWith("NamedEvent VVO2.SOCIAL.FACEBOOK_LOGIN "));

        EngineHost.SendPause(true);
        EngineHost.SendPause(false);
        Assert.Equal(2, FB.Logged.Count(l => l == "ActivateApp"));
    }

    [Fact]
    public void LoginAsksPermissionsFetchesTheNameAndRatesOncePerLogin()
    {
        StartGame();
        Listen();
        QueueSuccessfulLogin("Ada");

        FacebookController.Login();
        Assert.True(FacebookController.LoggedIn);
        Assert.Equal("Ada", FacebookController.UserName);
        Assert.Contains("LogInWithPublishPermissions publish_actions", FB.Requests);
        Assert.Equal(new[] { "auth True True" }, m_results);
        Assert.False(GameController.RestartLocked);

        EventManager.Store.OnStoreCurrenciesRequest();
        Assert.Equal("rates 100 0.8 1.25 EUR", m_results.Last());

        FacebookController.Logout();
        Assert.Equal("auth False True", m_results.Last());
        QueueSuccessfulLogin("Bob");
        FacebookController.Login();
        Assert.Equal(4, FB.Requests.Count(r => r.StartsWith("API")));
        Assert.Equal("Bob", FacebookController.UserName);
        Assert.Equal("auth True True", m_results.Last());
    }

    [Fact]
    public void CancelReportsFailureAndAnErrorShowsTheAlert()
    {
        StartGame();
        Listen();

        FB.QueueReply("LogInWithReadPermissions", Result.Cancel());
        FacebookController.Login();
        Assert.Equal(new[] { "auth False False" }, m_results);
        Assert.False(FacebookController.LoggedIn);

        FacebookController.Login();
        Assert.Equal("facebookError", AlertPop.CurrentId);
        Assert.Equal("Facebook login failed: Facebook can't be reached", AlertPop.Message);
        Assert.False(GameController.RestartLocked);
    }

    [Fact]
    public void ShareSendsTheNamedDescriptionAndRetriesPermissionsOn200Or403()
    {
        StartGame();
        Listen();
        QueueSuccessfulLogin("Ada");
        FacebookController.Login();

        FB.QueueReply("ShareLink", Result.Raw("{\"id\":\"post\"}"));
        FacebookController.Post("Village", "caption", " built a hut", "https://example.invalid/hut.png", "hut");
        Assert.Contains(FB.Requests, r => r.StartsWith("ShareLink") && r.Contains("Village | Ada built a hut | https://example.invalid/hut.png"));
        Assert.Equal("shared hut", m_results.Last());

        int publishRequests = FB.Requests.Count(r => r.StartsWith("LogInWithPublishPermissions"));
        FB.QueueReply("ShareLink", Result.Failure("(#500) server error"));
        FacebookController.Post("Village", "caption", " again", "https://example.invalid/hut.png", "hut");
        Assert.Equal(publishRequests, FB.Requests.Count(r => r.StartsWith("LogInWithPublishPermissions")));

        FB.QueueReply("ShareLink", Result.Failure("(#200) permissions error"));
        FacebookController.Post("Village", "caption", " again", "https://example.invalid/hut.png", "hut");
        Assert.Equal(publishRequests + 1, FB.Requests.Count(r => r.StartsWith("LogInWithPublishPermissions")));
        Assert.False(GameController.RestartLocked);
    }

    [Fact]
    public void RatesStayAtFaceValueWhenTheCurrencyAnswerFails()
    {
        StartGame();
        Listen();
        FB.QueueReply("LogInWithReadPermissions", Result.Raw("{}"));
        FB.QueueReply("API", Result.Raw("{\"first_name\":\"Ada\"}"));

        FacebookController.Login();
        EventManager.Store.OnStoreCurrenciesRequest();
        Assert.Equal("rates 100 1 1 USD", m_results.Last());
    }
}
