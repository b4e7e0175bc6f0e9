/*
 * Plays the game through Session commands and checks the outcome in three places: the text
 * Session.Run returns, the live scene objects and the saved globals. Game opens GameScene directly
 * and returns the player's Player_Health once the car has spawned. Saved reloads the
 * GlobalsSingleton stored under MyGlobals.SaveSlot, so stat checks read what was written to the
 * save. Some tests start a second session partway through to check a fresh game.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class GameplayTests
{
    // A game started at GameScene: the car waits at a lane end, pickups and the bot ahead on the lane.
    static Session Game(out Player_Health car)
    {
        Session s = new Session("--scene", "GameScene");
        s.Run("wait 3");
        car = Object.FindObjectOfType<Player_Health>();
        return s;
    }

    static GlobalsSingleton Saved()
    {
        return ES2.Load<GlobalsSingleton>(MyGlobals.SaveSlot);
    }

    /// <summary>
    /// FindGameObjectsWithTag returns only active objects, so this counts the pickups currently on
    /// the map.
    /// </summary>
    static int Active(string tag)
    {
        return GameObject.FindGameObjectsWithTag(tag).Length;
    }

    [Fact]
    public void Pickups_RefillHealScoreNosAndRespawn()
    {
        Session s = Game(out Player_Health car);
        // Halving health sets a 0.50 gauge baseline, so the later 1.00 proves that a health pickup
        // refilled it.
        car.DeductHealth(50, null, "crash");
        s.Run("wait 2");
        Assert.Contains("GaugeHp 0.50", s.Run("show"));
        GameObject nos = GameObject.Find("Nos1");
        // Two seconds forward with shift held runs through the pickups ahead. The 400 score and
        // the NoS between 65 and 75 come from that run.
        s.Run("key up+shift 2");
        string shown = s.Run("show");
        Assert.Contains("GaugeHp 1.00", shown);
        Assert.Contains("GaugeFuel 1.00", shown);
        Assert.Contains("Score :400", shown);
        Assert.InRange(car.GetComponent<RCC_CarControllerV3>().NoS, 65, 75);
        Assert.False(nos.activeSelf);
        // Five seconds later Nos1 is active again, and the tag counts are back at 10, 3 and 3.
        s.Run("wait 5");
        Assert.True(nos.activeSelf);
        Assert.Equal(new[] { 10, 3, 3 }, new[] { Active("ItemFuel"), Active("ItemHealth"), Active("LivePoint") });
    }

    [Fact]
    public void Fuel_BurnsShowsAndEmptyTankIsGameOver()
    {
        Session s = new Session("--scene", "GameScene");
        // At the normal fuel scale the gauge reads half at 50 s and the tank is empty before 101
        // s. That ends the game and counts one gasoline death and one death in all.
        s.Run("wait 50");
        Assert.Contains("GaugeFuel 0.5", s.Run("show"));
        s.Run("wait 51");
        Assert.Contains("Message: You ran out of gas!", s.Run("show"));
        Assert.Equal(new[] { 1, 1 }, new[] { Saved().NdDeathByGasoline, Saved().NbDeath });
    }

    [Fact]
    public void CrashDeath_GameOverRestartHome_StatsSavedAndSubmitted()
    {
        Session s = new Session();
        foreach (string c in new[] { "wait 6", "type NameField Bob", "click NameOK", "click US", "click CrossPromoClose", "click Play", "wait 4" })
            s.Run(c);
        Player_Health car = Object.FindObjectOfType<Player_Health>();
        // With 10 health, the wall hit that follows is fatal, since it costs 15 to 25 in
        // ImpactDamageGrowsWithSpeed.
        car.health = 10;
        s.Run("key up+right 1.3");
        string log = s.Run("key up+shift 3");
        Assert.Contains("[Social] ReportScore max_alive_time", log);
        string shown = s.Run("show");
        Assert.Contains("TitleTxt: GAME OVER", shown);
        Assert.Contains("Message: You wrecked your car!", shown);
        Assert.DoesNotContain("BtContinue", shown);
        Assert.True(car.Explosion.activeSelf && car.Carcass.activeSelf);
        GlobalsSingleton saved = Saved();
        Assert.Equal(new[] { 1, 1 }, new[] { saved.NbDeath, saved.NbGamePlayed });
        Assert.True(saved.MaxAlivetime > 0);
        // The continue button is missing right after death and appears as RESTART two seconds
        // later; clicking it leads back to Home.
        s.Run("wait 2");
        Assert.Contains("BtContinue \"RESTART\"", s.Run("show"));
        s.Run("click BtContinue");
        s.Run("wait 1");
        Assert.Equal("Home", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void DeathDuringACameraCut_TheWreckStillShows()
    {
        Session s = Game(out Player_Health car);
        // The cut comes first, so the fatal damage happens while another camera is active.
        s.Run("send ActionCamera CutToThisCamera");
        car.DeductHealth(200, null, "crash");
        s.Run("wait 0.5");
        Assert.True(car.Carcass.transform.Find("CarcassModel").gameObject.activeSelf);
    }

    [Fact]
    public void Bot_SpawnedWhenAlone_KilledGives500KillAndNewBot()
    {
        Session s = Game(out Player_Health car);
        Assert.Contains("BotName: BOT", s.Run("show"));
        IA_Manager bot = Object.FindObjectOfType<IA_Manager>();
        // With 25 health, the bot dies from the head-on hit, which costs 25 to 35.
        bot.health = 25;
        s.Run("key up 5");
        s.Run("wait 2");
        // A destroyed bot compares equal to null in Unity, so a dead bot and a removed one both
        // pass. Its replacement must be another object at 100 health.
        Assert.True(bot == null || bot.isDead);
        IA_Manager next = Object.FindObjectOfType<IA_Manager>();
        Assert.True(next != bot && next.health == 100);
        Assert.Equal(1, Saved().NbKilled);
        Assert.Contains("AddScore: +500", s.Run("show"));
    }

    // Walls take half the impact speed, the bot the whole of it from both cars: a touch costs
    // (almost) nothing, a hard hit a lot.
    [Fact]
    public void ImpactDamageGrowsWithSpeed()
    {
        Session s = Game(out Player_Health car);
        s.Run("key up+right 1.3");
        s.Run("key up+shift 3");
        // The hard hit must cost 15 to 25. Backing off and touching the wall slowly then costs at
        // most 2 more.
        int hard = 100 - car.health;
        Assert.InRange(hard, 15, 25);
        s.Run("key down 0.4");
        s.Run("wait 2");
        s.Run("key up 0.5");
        s.Run("wait 2");
        Assert.InRange(100 - hard - car.health, 0, 2);

        s = Game(out car);
        IA_Manager bot = Object.FindObjectOfType<IA_Manager>();
        s.Run("key up 5.3");
        Assert.InRange(100 - bot.health, 25, 35);
        // Both cars lose the same amount in a head-on hit.
        Assert.Equal(bot.health, car.health);
    }

    // Each cause of death has its own message; all count a death.
    [Fact]
    public void DeathByBotAndByPlayer_TheirMessagesAndStats()
    {
        Session s = Game(out Player_Health car);
        s.Run("key up 4.8"); // past the health pickups
        // Low health is set only now, so the next second's collision with the bot is fatal.
        car.health = 10;
        s.Run("key up 1");
        Assert.Contains("Message: You were destroyed by bot", s.Run("show"));
        Assert.Equal(new[] { 1, 0 }, new[] { Saved().NbDeath, Saved().NbKilled });

        s = Game(out car);
        // Damage credited to the local Photon player counts as a kill by that player, so NbKilled
        // becomes 1 as well.
        car.DeductHealth(150, PhotonNetwork.player, string.Empty);
        s.Run("wait 1");
        Assert.Contains("Message: You were destroyed by " + PhotonNetwork.player.name, s.Run("show"));
        Assert.Equal(new[] { 1, 1 }, new[] { Saved().NbDeath, Saved().NbKilled });
    }

    // Picking a pickup up spawns another: the number stays, and no id comes twice in a round.
    [Fact]
    public void SpawnManagers_KeepTheirNumberWithoutRepeats()
    {
        Session s = Game(out Player_Health car);
        GameObject gc = GameObject.FindWithTag("GameController");
        FuelSpawnManager fuel = gc.GetComponent<FuelSpawnManager>();
        HealthSpawnManager health = gc.GetComponent<HealthSpawnManager>();
        LivePointSpawnManager live = gc.GetComponent<LivePointSpawnManager>();
        Check(fuel.FuelInstances, fuel.ExcludedFuelIds, fuel.AddFuelOnMap, 10);
        Check(health.HealthInstances, health.ExcludedHealthIds, health.AddHealthOnMap, 3);
        Check(live.Instances, live.ExcludedIds, live.AddOnMap, 3);
    }

    static void Check(List<GameObject> items, List<int> used, Action<int> add, int number)
    {
        // Runs three passes per list entry; each hides the first active item, as a pickup does,
        // and adds one. Example: 10 fuel entries give 30 passes, each expecting 10 active items
        // and no repeated excluded id.
        for (int i = 0; i < 3 * items.Count; i++)
        {
            items.First(g => g.activeSelf).SetActive(false);
            add(1);
            Assert.Equal(number, items.Count(g => g.activeSelf));
            Assert.Equal(used.Count, used.Distinct().Count());
        }
    }
}
