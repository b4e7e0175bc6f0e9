/*
 * Exercises the home screen and car shop through Sessions: carousel locking, in-app purchases,
 * settings, stats, sharing and rating, ads, and the life check before a game starts. Home brings
 * each new session through the intro to the shop and handles the name prompt when it appears. Most
 * tests then mix UI commands with direct reads or writes on GlobalsSingleton. Purchases succeed
 * only when the product was granted on GoogleIAB before the Yes click. Tests needing persistence
 * give each session a folder from Dir, and a new session on that folder checks what was saved.
 */
using System.IO;
using System.Linq;
using Prime31;
using UnityEngine;
using Xunit;

public class ShopTests
{
    /// <summary>
    /// G reads Instance on each access instead of caching it, so it is not held across sessions.
    /// </summary>
    static GlobalsSingleton G { get { return GlobalsSingleton.Instance; } }

    // Runs the intro up to the car shop; a first start also types a name and picks GB (English).
    static Session Home(Session s)
    {
        s.Run("wait 6");
        // A session on an existing save may skip the prompt, so Home checks for it instead of
        // always typing a name.
        if (s.Run("show").Contains("[NameInput]"))
            foreach (string c in new[] { "type NameField Bob", "click NameOK", "click GB" }) s.Run(c);
        s.Run("click CrossPromoClose");
        return s;
    }

    static int[] Unlocked()
    {
        // Lists the indices of unlocked cars, e.g. flags true, false, true give 0 and 2.
        return Enumerable.Range(0, G.UnlockedCars.Count).Where(i => G.UnlockedCars[i]).ToArray();
    }

    static string Dir()
    {
        // A GUID-named temp folder keeps each test's save apart from the others and from earlier
        // runs.
        return Path.Combine(Path.GetTempPath(), "shop-" + System.Guid.NewGuid().ToString("N"));
    }

    [Fact]
    public void CarShop()
    {
        Session s = Home(new Session());
        // At carousel position 0.2 the shown car still needs 30 games and there is no PLAY button.
        // At position 1 the car needs a rating instead and no Left arrow is shown.
        s.Run("scroll CarCarousel 0.2");
        string shop = s.Run("show");
        Assert.Contains("CarUnlockedIn: 30 games to unlock", shop);
        Assert.DoesNotContain("PLAY", shop);
        s.Run("scroll CarCarousel 1");
        shop = s.Run("show");
        Assert.Contains("[RateToUnlock]", shop);
        Assert.DoesNotContain("Left", shop);
        s.Run("scroll CarCarousel 0");
        Assert.DoesNotContain("[RateToUnlock]", s.Run("show"));
        s.Run("scroll CarCarousel 1");
        // Rating unlocks the car at position 1, which is selected as car 5 after the wait.
        s.Run("click RateUnlockBt");
        s.Run("wait 2");
        Assert.Equal(5, G.SelectedCar);
        Assert.Contains("Play \"PLAY\"", s.Run("show"));
        // Back at position 0 car 0 is selected, each of its four gauge fills must match
        // Prefabs.Gauges[0] to three decimals, and no Right arrow is shown.
        s.Run("scroll CarCarousel 0");
        s.Run("wait 2");
        Assert.Equal(0, G.SelectedCar);
        AnimateShopGauge gauges = Object.FindObjectOfType<ChooseCar>().Gauges[0];
        for (int i = 0; i < 4; i++) Assert.Equal(Prefabs.Gauges[0][i], gauges.Gauges[i].fillAmount, 3);
        Assert.DoesNotContain("Right", s.Run("show"));
    }

    [Fact]
    public void Purchases()
    {
        Session s = Home(new Session());
        s.Run("scroll CarCarousel 0.2");
        s.Run("click UnlockAll");
        Assert.Contains("InAppMessageTxt: Unlock all the cars and remove the ads?", s.Run("show"));
        // Declining closes the message. Accepting unlimited credits without a granted purchase
        // reports the failure and leaves every flag unset.
        s.Run("click No");
        Assert.DoesNotContain("[InAppMessage]", s.Run("show"));
        s.Run("click UnlimitedBt");
        Assert.Contains("InAppMessageTxt: Get unlimited credits and remove the ads?", s.Run("show"));
        Assert.Contains("purchaseFailedEvent: Purchase of unlimited_credits not paid", s.Run("click Yes"));
        Assert.False(G.UnlimitedCredit || G.NoAds || G.UnlockedCars[1]);
        // Granting UNLOCK_ALL_CARS first makes the same confirmation succeed, which sets
        // UnlockAllCar and NoAds and unlocks every car.
        GoogleIAB.GrantForTest(InAppManager.UNLOCK_ALL_CARS);
        s.Run("click UnlockAll");
        s.Run("click Yes");
        Assert.True(G.UnlockAllCar && G.NoAds && G.UnlockedCars.TrueForAll(u => u));
        Assert.Contains("Play \"PLAY\"", s.Run("show"));
    }

    [Fact]
    public void PurchasesGrantOnlyTheirItemKeepEarlierOnesAndAreRestoredAtStart()
    {
        Session s = new Session();
        // Grants made before Home are picked up at startup: ITEM2 unlocks car 2 next to car 0, and
        // unlimited credits also set NoAds.
        GoogleIAB.GrantForTest(InAppManager.ITEM2);
        GoogleIAB.GrantForTest(InAppManager.UNLIMITED_CREDITS);
        Home(s);
        Assert.Equal(new[] { 0, 2 }, Unlocked());
        Assert.True(G.UnlimitedCredit && G.NoAds);
        GoogleIAB.GrantForTest(InAppManager.ITEM4);
        // A later car purchase adds car 4 only and keeps the earlier unlimited credits.
        s.Run("send InAppMessage Purchase car_4");
        Assert.Contains("InAppMessageTxt: Unlock this car now? The ads will be removed too.", s.Run("show"));
        s.Run("click Yes");
        Assert.Equal(new[] { 0, 2, 4 }, Unlocked());
        Assert.True(G.UnlimitedCredit);
    }

    [Fact]
    public void Settings()
    {
        string save = Dir();
        Session s = Home(new Session("--save", save));
        s.Run("send HomeManager ShowSettings");
        // Resolution 0 is expected to map to mid, control type 1 to tilt, and sensitivity 1 to
        // 1.5, which is also copied into RCC_Settings.
        foreach (string c in new[] { "SetScreenResolution 0", "SetGraphicsQuality 2", "SetControlType 1", "SetControlSensivity 1" })
            s.Run("send Settings " + c);
        Assert.True(G.myscreenres == GlobalsSingleton.screenresolution.mid && G.qualitylevel == 2);
        Assert.True(G.mycontrol == GlobalsSingleton.controletype.tilt && G.controlesensivity == 1.5f);
        Assert.True(QualitySettings.GetQualityLevel() == 2 && RCC_Settings.Instance.useAccelerometerForSteering);
        Assert.Equal(1.5f, RCC_Settings.Instance.UIButtonSensitivity);
        // The width is 1920 on the home screen and 1200 only after entering the game; a new
        // session on the same save restores quality and controls.
        Assert.Equal(1920, Screen.width);
        s.Run("click SettingsClose");
        s.Run("click Play");
        s.Run("wait 4");
        s.Run("click SettingsBt");
        s.Run("wait 0.1");
        Assert.Equal(1200, Screen.width);
        Home(new Session("--save", save));
        Assert.True(QualitySettings.GetQualityLevel() == 2 && RCC_Settings.Instance.useAccelerometerForSteering);
        Assert.Equal(1.5f, RCC_Settings.Instance.UIButtonSensitivity);
    }

    [Fact]
    public void Stats()
    {
        string save = Dir();
        Home(new Session("--save", save));
        // Counters written straight into the globals and saved show up in the stats panel of a
        // second session on the same folder.
        G.NbDeath = 3;
        G.NbKilled = 2;
        G.longestDrift = 420;
        G.SaveProgress();
        Session s = Home(new Session("--save", save));
        s.Run("send HomeManager ShowStats");
        string stats = s.Run("show");
        Assert.Contains("| Death:  | 3", stats);
        Assert.Contains("| Kill:  | 2", stats);
        Assert.Contains("| Longest Drift:  | 420", stats);
    }

    [Fact]
    public void ShareRateRewardedAd()
    {
        Session s = Home(new Session("--android"));
        // With --android the share text ends with MyGlobals.AndroidPackageName followed by
        // G.PackageName, and rating opens the market page for G.PackageName.
        Assert.Contains("Come and smash cars with me! " + MyGlobals.AndroidPackageName + G.PackageName, s.Run("send GlobalsSingleton HomeShare"));
        Assert.Contains("OpenURL market://details?id=" + G.PackageName, s.Run("send GlobalsSingleton RateGame"));
        // With full lives the rewarded ad only shows a toast; after removing two lives, one ad
        // brings the count to 4 and the label follows.
        Assert.Contains("[Toast] Your battery is already full", s.Run("send GlobalsSingleton ShowRewardedAd"));
        LifeManager.Instance.AddLifeNb(-2);
        s.Run("send GlobalsSingleton ShowRewardedAd");
        Assert.Equal(4, LifeManager.Instance.lifeNb);
        Assert.Contains("LivesTxt: 4", s.Run("show"));
    }

    [Fact]
    public void InterstitialAds()
    {
        Session s = Home(new Session());
        // The interstitial is requested by the time the shop shows and appears between 1.5 and 2.5
        // seconds after Play.
        Assert.Contains("[AdMob] interstitial requested", s.Output);
        s.Run("click Play");
        Assert.DoesNotContain("interstitial shown", s.Run("wait 1.5"));
        Assert.Contains("[AdMob] interstitial shown", s.Run("wait 1"));
    }

    [Fact]
    public void AdsOnlyEveryFrequenceGamesAndNeverWithNoAds()
    {
        Session s = new Session();
        s.Run("wait 1");
        // With NbGamePlayed set to 1 before Home, no interstitial is requested or shown; a NO_ADS
        // grant prevents them as well.
        G.NbGamePlayed = 1;
        Home(s).Run("click Play");
        s.Run("wait 3");
        Assert.DoesNotContain("interstitial", s.Output);
        s = new Session();
        GoogleIAB.GrantForTest(InAppManager.NO_ADS);
        Home(s).Run("click Play");
        s.Run("wait 3");
        Assert.True(G.NoAds);
        Assert.DoesNotContain("interstitial", s.Output);
    }

    [Fact]
    public void Play()
    {
        string save = Dir();
        Session s = Home(new Session("--save", save));
        s.Run("send HomeManager ShowSettings");
        s.Run("send Settings SetGraphicsQuality 2");
        s.Run("click SettingsClose");
        s.Run("click Play");
        // Clicking Play writes the save at once: the file holds the chosen quality while the
        // loading panel is still up, and the game scene is active a second later.
        Assert.Contains("\"qualitylevel\": 2", File.ReadAllText(Path.Combine(save, MyGlobals.SaveSlot)));
        Assert.Contains("[LoadingPanel]", s.Run("show"));
        s.Run("wait 1");
        Assert.Equal("GameScene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void PlayNeedsALifeOrUnlimitedCredit()
    {
        Session s = Home(new Session());
        // Removing five lives makes Play show the no-life panel and stay on Home. Unlimited
        // credits bought from that panel, with the grant in place, let Play load the game.
        LifeManager.Instance.AddLifeNb(-5);
        s.Run("click Play");
        Assert.Contains("[NoMoreLifePanel]", s.Run("show"));
        s.Run("wait 2");
        Assert.Equal("Home", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        GoogleIAB.GrantForTest(InAppManager.UNLIMITED_CREDITS);
        s.Run("click NoLifeUnlimited");
        s.Run("click Yes");
        s.Run("click NoLifeClose");
        s.Run("click Play");
        s.Run("wait 1.5");
        Assert.Equal("GameScene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }
}
