/*
 * Checks first launch: stale delivered notifications are cleared on the first step, the privacy
 * panel shows until accepted, acceptance is stored and logged once, and after a restart the panel
 * stays hidden and nothing is logged again.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void FirstRunShowsPrivacyOnceAndLaterRunsSkipIt()
    {
        EasyMobile.Notifications.Delivered.Add(new EasyMobile.NotificationRequest { id = "old" });
        UnityHost.Step();
        Assert.Empty(EasyMobile.Notifications.Delivered);
        Run(1f);
        Assert.True(Scene.Privacy.gameObject.activeInHierarchy);

        Click("AcceptPrivacy");
        Run(1f);
        Assert.Equal(1, PlayerPrefs.GetInt("PrivacyPolice"));
        Assert.Single(AnalyticsLog.Events, e => e.Name == "privacy_accepted");

        Restart();
        Run(1f);
        Assert.False(Scene.Privacy.gameObject.activeInHierarchy);
        Assert.Single(AnalyticsLog.Events, e => e.Name == "privacy_accepted");
    }
}
