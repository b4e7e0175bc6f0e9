/*
 * Checks networking and in-game presentation by running Session commands, then inspecting Photon
 * state, scene objects and the text Session.Run returns. The Run helper issues its commands in
 * order and joins their outputs, so one assert can search the log of a whole sequence. Flags such
 * as --android, --no-network and --listing start sessions in other modes.
 * AndroidJavaObject.NetworkAvailable is switched on partway through to bring the network back.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.Utility;
using Xunit;

public class NetworkTests
{
    static string Run(Session s, params string[] commands)
    {
        // string.Concat enumerates the Select in order, so each command runs once, in sequence,
        // when the concatenation is built.
        return string.Concat(commands.Select(s.Run));
    }

    static Transform Find(string name)
    {
        return GameObject.Find(name).transform;
    }

    [Fact]
    public void ConnectAndJoin()
    {
        Session s = new Session("--scene", "GameScene");
        // Set before the wait so the join uses them. Car 2 spawns as yitiao(Clone) owned by this
        // client, and the log names the map from the room's map property plus one.
        GlobalsSingleton.Instance.SelectedCar = 2;
        GlobalsSingleton.Instance.PlayerName = "Bob";
        string log = Run(s, "wait 1", "show");
        int map = (int)PhotonNetwork.room.customProperties["map"];
        Assert.Contains("scene GameScene + map" + (map + 1), log);
        Assert.Contains("Name: Bob", log);
        RCC_CarControllerV3 car = Object.FindObjectOfType<RCC_CarControllerV3>();
        Assert.Equal("yitiao(Clone)", car.name);
        Assert.True(car.GetComponent<PhotonView>().isMine);

        // Listing mode stays in the lobby with the room list.
        s = new Session("--listing", "--scene", "GameScene");
        log = Run(s, "wait 1", "show");
        Assert.Contains("[GUI] Label: spectator mode", log);
        Assert.False(PhotonNetwork.inRoom);
        Assert.Null(Object.FindObjectOfType<RCC_CarControllerV3>());
    }

    [Fact]
    public void RoomNameFilter()
    {
        // Pairs of typed name and expected shown name. Names containing admin or bonecracker in
        // any letter case become FOOL, bcg gets the admin title, and an empty name shows as
        // anonymous.
        foreach (string[] c in new[] { new[] { "superaDmin", "FOOL" }, new[] { "xBONECRACKER", "FOOL" }, new[] { "bcg", "Master BoneCracker (Admin)" }, new[] { "", "anonymous" } })
        {
            Session s = new Session("--scene", "GameScene");
            GlobalsSingleton.Instance.PlayerName = c[0];
            Assert.Contains("Name: " + c[1], Run(s, "wait 1", "show"));
        }
    }

    [Fact]
    public void NoNetworkShowsAMessageWhoseRetryRetries()
    {
        Session s = new Session("--android", "--no-network", "--scene", "GameScene");
        string show = Run(s, "wait 1", "show");
        Assert.Contains("TitleTxt: No Network", show);
        Assert.Contains("BtContinue \"RETRY\"", show);
        // Retrying while still offline logs the no-connection message again and stays
        // disconnected. Once the network is flagged available, the same button joins a room.
        Assert.Contains("No Internet Connection", Run(s, "click BtContinue", "wait 1"));
        Assert.False(PhotonNetwork.connected);
        AndroidJavaObject.NetworkAvailable = true;
        show = Run(s, "click BtContinue", "wait 1", "show");
        Assert.DoesNotContain("No Network", show);
        Assert.True(PhotonNetwork.inRoom);
    }

    [Fact]
    public void RegionFromThePlayersCountry()
    {
        // Pairs of country code and region; BR maps to us and MA to eu.
        foreach (string[] c in new[] { new[] { "JP", "asia" }, new[] { "AU", "au" }, new[] { "US", "us" }, new[] { "BR", "us" }, new[] { "MA", "eu" } })
        {
            Session s = new Session("--scene", "Home");
            string log = Run(s, "wait 1", "type NameField Bob", "click NameOK", "click " + c[0], "click CrossPromoClose", "click Play", "wait 1.5");
            Assert.Contains("Connect " + c[1], log);
        }
    }

    [Fact]
    public void Drive()
    {
        Session s = new Session("--scene", "GameScene");
        s.Run("wait 1");
        Transform car = Object.FindObjectOfType<RCC_CarControllerV3>().transform, mini = Find("MiniMapCamera");
        SmoothFollow follow = Object.FindObjectOfType<SmoothFollow>();
        Vector3 start = car.position;
        string show = Run(s, "key up 2", "show");
        Assert.True(Vector3.Distance(start, car.position) > 5);
        // The minimap camera tracks the car from straight above at height 60, and the follow
        // camera stays within 8 units.
        Assert.True(Vector3.Distance(new Vector3(car.position.x, 60, car.position.z), mini.position) < 0.1f);
        Assert.True(Vector3.Distance(follow.transform.position, car.position) < 8);
        Assert.True(Object.FindObjectOfType<WarpEffect>().particle.emissionRate > 0);
        Assert.Matches("TheCamera fov 6[1-9]", show);

        // Backing into the wall behind: the camera zooms in near it and shakes at the hit.
        s.Run("key up+" + (Vector3.Cross(car.forward, -car.position).y > 0 ? "right" : "left") + " 1");
        s.Run("key down 5");
        bool shook = false;
        // Reverses in 0.1 s steps for up to 3 s until the shake exceeds 0.1. The != null check
        // only lets Run sit inside the condition.
        for (int i = 0; i < 30 && !shook; i++)
            shook = s.Run("key down 0.1") != null && follow.maxShakeAmount > 0.1f;
        Assert.True(shook);
        Vector3 gap = follow.transform.position - car.position;
        Assert.True(new Vector2(gap.x, gap.z).magnitude < 4);

        Assert.Contains("[StuckPanel]", Run(s, "wait 7", "show"));
        Assert.DoesNotContain("[StuckPanel]", Run(s, "click ResetCar", "wait 1.5", "show"));

        // R pressed in the air, then landing: the camera turns with the car again.
        Run(s, "send RCCMainCamera SetCamInAir true", "key r 0.1", "send RCCMainCamera SetCamInAir false", "key up+right 1.5", "key up 1");
        Assert.True(Vector3.Dot(car.forward, follow.transform.forward) > 0.8f);

        // On a phone the mobile controller drives.
        s = new Session("--android", "--scene", "GameScene");
        s.Run("wait 1");
        car = Object.FindObjectOfType<RCC_CarControllerV3>().transform;
        start = car.position;
        s.Run("key up 1");
        Assert.True(Vector3.Distance(start, car.position) > 2);
    }

    [Fact]
    public void LeaveOnPurposeThenLoseTheConnection()
    {
        Session s = new Session("--android", "--scene", "GameScene");
        s.Run("wait 1");
        // Quitting through settings goes home without a Game Over and keeps the 4 lives. Starting
        // a game takes one, and the Game Over after the home key shows 4 again.
        Assert.Equal(4, LifeManager.Instance.lifeNb);
        string log = Run(s, "click SettingsBt", "click SettingsHome", "wait 2", "show");
        Assert.Equal("Home", SceneManager.GetActiveScene().name);
        Assert.Contains("ReportScore", log);
        Assert.DoesNotContain("Game Over", log);
        Assert.True(ES2.Exists(MyGlobals.SaveSlot));
        Assert.Equal(4, LifeManager.Instance.lifeNb);

        Run(s, "type NameField Bob", "click NameOK", "click FR", "click CrossPromoClose", "click Play", "wait 3");
        Assert.Equal(3, LifeManager.Instance.lifeNb);
        Assert.Contains("TitleTxt: Game Over", Run(s, "key home 0.1", "wait 1", "show"));
        Assert.Equal(4, LifeManager.Instance.lifeNb);
        Run(s, "click BtContinue", "wait 1.5");
        Assert.Equal("Home", SceneManager.GetActiveScene().name);

        // Leaving while offline: the next game's lost connection is still a Game Over.
        s = new Session("--android", "--no-network", "--scene", "GameScene");
        Run(s, "wait 1", "click SettingsBt", "click SettingsHome", "wait 2", "type NameField Bob", "click NameOK", "click FR", "click CrossPromoClose");
        // The network returns only after the offline leave, so the next game connects and its
        // interruption must still end in Game Over.
        AndroidJavaObject.NetworkAvailable = true;
        Assert.Contains("TitleTxt: Game Over", Run(s, "click Play", "wait 3", "key home 0.1", "wait 1", "show"));
    }

    [Fact]
    public void MessageWindow()
    {
        Session s = new Session("--scene", "GameScene");
        s.Run("wait 1");
        // Fuel burns 100 times faster for 1.5 s to end the game quickly. The finally restores the
        // shared static scale, so a failure does not leave fast fuel for later tests.
        MyGlobals.fuelTimeScale = 100;
        try { s.Run("wait 1.5"); }
        finally { MyGlobals.fuelTimeScale = 1; }
        string show = s.Run("show");
        Assert.Contains("TitleTxt: GAME OVER", show);
        Assert.Contains("Message: " + TranslateManager.Instance.GameTexts[20], show);
        // The end message is GameTexts entry 20. RESTART and HOME appear only after two more
        // seconds.
        Assert.DoesNotContain("BtContinue", show);
        show = Run(s, "wait 2", "show");
        Assert.Contains("buttons: BtContinue \"RESTART\", BtHome \"HOME\"", show);
        Run(s, "click BtContinue", "wait 1");
        Assert.Equal("Home", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void SceneEffects()
    {
        Session s = new Session("--scene", "GameScene");
        GlobalsSingleton.Instance.qualitylevel = 2;
        string show = Run(s, "wait 1.6", "show");
        // Four lives read 0.80 on the battery, and the lives text is gone by 3.1 s.
        Assert.Contains("BatteryGauge 0.80", show);
        Assert.DoesNotContain("LivesTxt", Run(s, "wait 1.5", "show"));
        AtmosphereManager atmos = Object.FindObjectOfType<AtmosphereManager>();
        Assert.Same(atmos.MyAtmos[atmos.CurrentAtmos].SkyBoxMat, RenderSettings.skybox);
        Assert.Equal("Sun", Object.FindObjectOfType<UnityStandardAssets.ImageEffects.SunShafts>().sunTransform.name);
        Assert.NotEqual(0, Find("Loader").eulerAngles.z);
        s.Run("key up 1");
        Vector3 cam = Find("TheCamera").position, probe = Find("ReflectionProbe").position;
        // The reflection probe mirrors the camera below y = 0: a camera at (x, 3, z) needs the
        // probe near (x, -3, z).
        Assert.True(Vector3.Distance(new Vector3(cam.x, -cam.y, cam.z), probe) < 0.5f);
        Transform label = Object.FindObjectOfType<LookAtCameraYonly>().transform;
        // The label's forward must point from the camera toward it, within about 8 degrees.
        Assert.True(Vector3.Dot(label.forward, (label.position - cam).normalized) > 0.99f);

        Image fuel = Find("GaugeFuel").GetComponent<Image>();
        bool blinked = false;
        MyGlobals.fuelTimeScale = 25;
        // At 25 times the fuel burn, polled every 0.1 s for up to 4 s, the fuel gauge must be red
        // at some poll. The finally restores the scale.
        try { for (int i = 0; i < 40 && !blinked; i++) blinked = s.Run("wait 0.1") != null && fuel.color == Color.red; }
        finally { MyGlobals.fuelTimeScale = 1; }
        Assert.True(blinked);

        // Home: the battery fills, the shop's wheels turn.
        s = new Session("--scene", "Home");
        show = Run(s, "wait 1", "type NameField Bob", "click NameOK", "click FR", "click CrossPromoClose", "wait 3", "show");
        Assert.Contains("BatteryGauge 1.00", show);
        // The wheel must turn more than about 11 degrees, the 0.98 dot limit, within 0.3 s.
        Vector3 wheel = Find("Wheel0").forward;
        s.Run("wait 0.3");
        Assert.True(Vector3.Dot(wheel, Find("Wheel0").forward) < 0.98f);
    }

    [Fact]
    public void Trailer()
    {
        Session s = new Session("--scene", "Trailer");
        // The trailer moves its first camera, fades, logs a line starting with Cut Caméra,
        // switches to the second camera, and has loaded Intro by 13.8 s in all.
        Assert.Contains("TrailerCam0", Run(s, "wait 1", "show"));
        Transform cam = Find("TrailerCam0");
        Vector3 start = cam.position;
        string log = Run(s, "wait 2.3", "show");
        Assert.NotEqual(start, cam.position);
        Assert.Contains("TrailerFader alpha", log);
        log = Run(s, "wait 2.5", "show");
        Assert.Matches("(?m)^Cut Caméra", log);
        Assert.Contains("TrailerCam1 fov", log);
        s.Run("wait 8");
        Assert.Equal("Intro", SceneManager.GetActiveScene().name);
    }
}
