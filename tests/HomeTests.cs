/*
 * Drives the Home scene through Session commands and checks the outcome in the returned text, the
 * globals and the save. It covers the first-run name and country prompts, the screens HomeManager
 * switches, country-specific texts, the country fallback, the translation CSV and the tutorial
 * hand. FirstRun waits out the start-up, enters the name Bob and picks a country. Passing a save
 * path makes the session use that file, so a later session can reopen the same save.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class HomeTests
{
    static Session FirstRun(string country, string save = null)
    {
        Session s = save == null ? new Session() : new Session("--save", save);
        s.Run("wait 6");
        s.Run("type NameField Bob");
        s.Run("click NameOK");
        s.Run("click " + country);
        return s;
    }

    [Fact]
    public void FirstRun_NameAndCountry_EmptyNameRefused_RegionBackOnLaterStart()
    {
        // A new temp save path makes this a first run, and the second session below reopens the
        // same file.
        string save = Path.Combine(Path.GetTempPath(), "j2-" + System.Guid.NewGuid().ToString("N"));
        Session s = new Session("--save", save);
        s.Run("wait 6");
        string before = GlobalsSingleton.Instance.PlayerName;
        // An empty name is refused with a message; the prompt stays and the stored name is
        // unchanged.
        s.Run("type NameField");
        Assert.Contains("Empty name not taken", s.Run("click NameOK"));
        Assert.Contains("[NameInput]", s.Run("show"));
        Assert.Equal(before, GlobalsSingleton.Instance.PlayerName);
        s.Run("type NameField Bob");
        s.Run("click NameOK");
        Assert.Contains("[PlayersCountry]", s.Run("show"));
        s.Run("click FR");
        string shown = s.Run("show");
        Assert.Contains("[Home]", shown);
        Assert.DoesNotContain("[PlayersCountry]", shown);
        GlobalsSingleton saved = ES2.Load<GlobalsSingleton>(MyGlobals.SaveSlot);
        // The name and country go to the save, and FR sets the region to Europe.
        Assert.Equal(new[] { "Bob", "FR", "France" }, new[] { saved.PlayerName, saved.PlayerCountryCode, saved.PlayerCountryName });
        Assert.Equal("Europe", MyGlobals.PlayerRegion);

        MyGlobals.PlayerRegion = string.Empty; // a new process
        s = new Session("--save", save);
        s.Run("wait 6");
        shown = s.Run("show");
        Assert.Contains("[Home]", shown);
        Assert.DoesNotContain("[NameInput]", shown);
        // The region is rebuilt from the saved country at start, and the saved name skips the name
        // prompt. Settings still offers a name change.
        Assert.Equal("Europe", MyGlobals.PlayerRegion);
        s.Run("send HomeManager ShowSettings");
        s.Run("click ChangeNameBt");
        Assert.Contains("[NameInput]", s.Run("show"));
    }

    [Fact]
    public void HomeScreens_ShownAndHiddenByHomeManager_BatteryShowsLives()
    {
        Session s = FirstRun("FR");
        // Two lives fewer leave 3, shown as a 0.60 battery, just as 4 lives show 0.80 in
        // NetworkTests.
        LifeManager.Instance.AddLifeNb(-2);
        s.Run("send HomeManager ShowHome");
        s.Run("wait 3");
        string shown = s.Run("show");
        Assert.Contains("BatteryGauge 0.60", shown);
        Assert.Contains("LivesTxt: 3", shown);
        Assert.Contains("[CrossPromo]", shown);
        s.Run("send HomeManager HideCrossPromo");
        shown = s.Run("show");
        Assert.DoesNotContain("[CrossPromo]", shown);
        Assert.Contains("[CarShop]", shown);
        s.Run("send HomeManager ShowCrossPromo");
        Assert.Contains("[CrossPromo]", s.Run("show"));
        // Stats replaces the car shop until it is closed; Settings hides Home and the shop
        // together.
        s.Run("send HomeManager ShowStats");
        shown = s.Run("show");
        Assert.Contains("[Stats]", shown);
        Assert.DoesNotContain("[CarShop]", shown);
        s.Run("click StatsClose");
        shown = s.Run("show");
        Assert.DoesNotContain("[Stats]", shown);
        Assert.Contains("[CarShop]", shown);
        s.Run("send HomeManager ShowSettings");
        shown = s.Run("show");
        Assert.Contains("[Settings]", shown);
        Assert.DoesNotContain("[Home]", shown);
        Assert.DoesNotContain("[CarShop]", shown);
    }

    [Fact]
    public void Texts_FromTheSheetForTheCountry_EnglishWithoutARow()
    {
        Session s = FirstRun("DE");
        s.Run("click CrossPromoClose");
        // The lock and rating texts come from the DE sheet row; after the switch to IT the lock
        // text is in English.
        s.Run("scroll CarCarousel 1");
        string shown = s.Run("show");
        Assert.Contains("110 Spiele bis zur Freischaltung", shown);
        Assert.Contains("RateToUnlockTxt: Bewerte das Spiel", shown);
        s.Run("send PlayersCountry ChooseCountry IT"); // Italy has no row
        s.Run("scroll CarCarousel 0.2");
        Assert.Contains("30 games to unlock", s.Run("show"));
    }

    [Fact]
    public void CountryIndexFallback_UnknownCodeIgnored_NoCountryShowsTheOtherFlag()
    {
        string save = Path.Combine(Path.GetTempPath(), "xx-" + System.Guid.NewGuid().ToString("N"));
        Session s = FirstRun("ZZ", save);
        Assert.Contains("[PlayersCountry]", s.Run("show"));
        // ZZ matches no listed country, so the prompt stays and the stored code remains empty.
        Assert.Contains("Unknown country ZZ", s.Run("send PlayersCountry ChooseCountry ZZ"));
        Assert.Equal(string.Empty, GlobalsSingleton.Instance.PlayerCountryCode);

        s = new Session("--save", save); // named but no country: straight home
        s.Run("wait 6");
        s.Run("click CrossPromoClose");
        s.Run("click Play");
        s.Run("wait 5");
        // Finds the row flag whose Animator was played. It must play FlagAnimatedUi at
        // CountryData's index for XX divided by 233.
        Animator flag = Object.FindObjectsOfType<RowDisplayer>().Select(r => r.FlagPic.GetComponent<Animator>()).First(a => a.LastCall != null);
        float xx = Object.FindObjectOfType<CountryData>().GetCountryIndexFromCode("XX");
        Assert.Equal("Play FlagAnimatedUi -1 " + xx / 233f, flag.LastCall);
    }

    [Fact]
    public void TranslationTemplate_OneRowPerCountryWithFormulas()
    {
        File.Delete("TemplateTranslation.csv");
        Session s = new Session("--scene", "Home");
        // Built twice on purpose: n + 1 rows afterwards show that the second build rewrote the
        // file instead of appending to it. Italy sits on row 5, and the last row holds 27
        // translate formulas.
        s.Run("send TraductionCSV BuildCSV");
        s.Run("send TraductionCSV BuildCSV");
        string[] rows = File.ReadAllLines("TemplateTranslation.csv");
        File.Delete("TemplateTranslation.csv");
        int n = Object.FindObjectOfType<CountryData>().GetCountryInfos().Length;
        Assert.Equal(n + 1, rows.Length);
        Assert.StartsWith("IT;Italy;it;=GOOGLETRANSLATE(D1,\"fr\",C6);", rows[5]);
        Assert.Equal(27, rows[n].Split(';').Count(c => c.StartsWith("=GOOGLETRANSLATE(")));
    }

    [Fact]
    public void TutorialHand_MovesInTheViewportAfterOneSecond()
    {
        Session s = new Session("--scene", "Home");
        Transform hand = GameObject.Find("TutorialHand").transform, child = hand.GetChild(0);
        // Before one second the child is still at the origin. At 1.5 s the hand sits 20% across
        // and at mid-height in front of the camera, with the child left of it and still moving
        // left.
        s.Run("wait 0.9");
        Assert.Equal(Vector3.zero, child.position);
        s.Run("wait 0.6");
        Vector3 view = Camera.main.WorldToViewportPoint(hand.position);
        Assert.Equal(.2f, view.x, 2);
        Assert.Equal(.5f, view.y, 2);
        Assert.True(view.z > 0);
        float x = child.position.x;
        Assert.True(x < hand.position.x);
        s.Run("wait 0.5");
        Assert.True(child.position.x < x);
    }
}
