/*
 * Drives the game through a Session with scripted commands (waits, clicks, typed text, held keys,
 * swipes) and checks scoring, tricks, the garage and the ball. Assertions use the text a command
 * returns and live scene objects and globals. Play and Jump are shared starting points chained
 * through Run, which feeds commands to one session in order, so each step continues from where the
 * last one stopped. Several checks read state partway through a run, so the waits between commands
 * decide which moment is observed.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ScoringTests
{
    /// <summary>
    /// Car is found by the Player tag and Ball by the name Unity gives an instantiated clone; both
    /// are looked up again on every access and are null until that object exists.
    /// </summary>
    static GameObject Car { get { return GameObject.FindWithTag("Player"); } }
    static GameObject Ball { get { return GameObject.Find("Ball(Clone)"); } }
    static int Score { get { return PhotonNetwork.player.GetScore(); } }

    /// <summary>
    /// Runs the commands in order on the same session and returns it so calls can be chained; the
    /// text each command returns is discarded here.
    /// </summary>
    static Session Run(Session s, params string[] commands)
    {
        foreach (string c in commands) s.Run(c);
        return s;
    }

    // First start up to the car spawned on the map, facing the centre.
    static Session Play(params string[] args)
    {
        return Run(new Session(args), "wait 6", "type NameField Bob", "click NameOK", "click FR", "click CrossPromoClose", "click Play", "wait 4");
    }

    // Back into the garage behind the spawn, out of it onto the plateau and off its edge: in the air.
    static Session Jump(params string[] args)
    {
        return Run(Play(args), "key down 4", "wait 2", "click Quit", "key up 2.6", "wait 1");
    }

    [Fact]
    public void Scoring_DriftAirTimeTrickScoreboard()
    {
        // A short right tap in the air is expected to count as a right flip worth 100, and the
        // shown score must equal the truncated TotalAirTime plus 100, e.g. 140 air points give
        // "Score :240".
        Session s = Run(Jump(), "key right 0.1", "wait 1.3");
        int air = (int)GlobalsSingleton.Instance.TotalAirTime;
        Assert.True(air > 100);
        string shown = s.Run("show");
        Assert.Contains("FlipTxt: Right Flip +100", shown);
        Assert.Contains("Score :" + (air + 100), shown);

        // Holding up, left and space on the ground makes a drift whose points are added on top of
        // the air and flip total, and the scoreboard row shows the same sum.
        shown = Run(s, "key up+left+space 1.5", "wait 1").Run("show");
        int drift = GlobalsSingleton.Instance.TotalDriftPoints;
        Assert.True(drift > 0);
        Assert.Contains("AddScore: +" + drift, shown);
        Assert.Contains("TotalPlayerScore: Score :" + (air + 100 + drift), shown);
        RowDisplayer row = GameObject.Find("Row0").GetComponent<RowDisplayer>();
        Assert.Equal("Bob " + (air + 100 + drift), row.PlayerName.text + " " + row.PlayerScore.text);
        // TimeToGo of the first row is compared with the country index of FR, the flag clicked in
        // Play.
        Assert.Equal(Object.FindObjectOfType<CountryData>().GetCountryIndexFromCode("FR"), row.TimeToGo);
    }

    [Fact]
    public void TrickDirections_ArrowKeysAndSwipes()
    {
        // The same trick comes from arrow keys on desktop and from swipes with --android: down
        // gives a back flip worth 500, the swipe 0 200 a front flip worth 250.
        Assert.Contains("FlipTxt: Back Flip +500", Run(Jump(), "key down 0.1", "wait 2.5").Run("show"));
        Assert.Contains("FlipTxt: Front flip +250", Run(Jump("--android"), "swipe 0 200", "wait 2").Run("show"));
        // A 30-unit swipe is expected to be too short to count, while a later 200-unit swipe in
        // the same jump still gives a left flip.
        Session s = Run(Jump("--android"), "swipe 30 0", "wait 0.2");
        Assert.DoesNotContain("FlipTxt", s.Run("show"));
        Assert.Contains("FlipTxt: Left Flip +100", Run(s, "swipe -200 0", "wait 1.5").Run("show"));
    }

    [Fact]
    public void Garage_HealTimerExitDoor()
    {
        // After the drive the car is expected to be damaged. Within one more second it is healed
        // to full, and 1.5 seconds after that the garage timer reads 28 with the car held
        // kinematic.
        Session s = Run(Play(), "key up 5", "wait 1");
        Player_Health health = Car.GetComponent<Player_Health>();
        Assert.True(health.health < health.GetMaxHealth());
        Assert.DoesNotContain("[Garage]", Run(s, "wait 1").Run("show"));
        Assert.Equal(health.GetMaxHealth(), health.health);
        string shown = Run(s, "wait 1.5").Run("show");
        Assert.Contains("GarageTimer: 28", shown);
        Assert.Contains("GarageUpgradePointsTxt: 0", shown);
        Assert.True(Car.GetComponent<Rigidbody>().isKinematic);
        // The garage stays open for the remaining countdown; one second after it closes the car is
        // non-kinematic and placed exactly on one of the GarageExit markers.
        Assert.Contains("[Garage]", Run(s, "wait 27").Run("show"));
        Assert.DoesNotContain("[Garage]", Run(s, "wait 1").Run("show"));
        Assert.False(Car.GetComponent<Rigidbody>().isKinematic);
        Assert.Contains(GameObject.FindGameObjectsWithTag("GarageExit"), e => e.transform.position == Car.transform.position);

        // The moving part is the child named Door. Opening raises it to 3.6 within three seconds,
        // closing returns it to 0 within 0.2 seconds, both checked to two decimals.
        Transform door = GameObject.Find("GarageDoor0").transform.Find("Door");
        Run(s, "send GarageDoor0 OpenGarage", "wait 3");
        Assert.Equal(3.6f, door.position.y, 2);
        Run(s, "send GarageDoor0 CloseGarage", "wait 0.2");
        Assert.Equal(0f, door.position.y, 2);
    }

    [Fact]
    public void UpgradeThresholds_OneLevelPerThousandPoints()
    {
        // Backing into the garage opens the upgrade screen; points are then added directly to the
        // Photon player to test the 1000-point threshold.
        Session s = Run(Play(), "key down 4", "wait 2");
        Player_Upgrade up = Car.GetComponent<Player_Upgrade>();
        GarageIconAnimator icon = Object.FindObjectOfType<GarageIconAnimator>();
        // At 999 points there is no upgrade point, so clicking Energy leaves its level at 0 and
        // the garage icon does not blink.
        PhotonNetwork.player.AddScore(999);
        s.Run("click Energy/BT");
        Assert.Equal(0, up.UpdatesLevel[0]);
        Assert.False(icon.ShouldBlink);

        // One more point reaches 1000 and gives exactly one upgrade point. Energy spends it (level
        // 1, max health 110), so the following Max Speed click changes nothing.
        PhotonNetwork.player.AddScore(1);
        Assert.Contains("GarageUpgradePointsTxt: 1", s.Run("show"));
        Assert.True(icon.ShouldBlink);
        Run(s, "click Energy/BT", "click Max Speed/BT");
        Assert.Equal(new[] { 1, 0, 0, 0, 0 }, up.UpdatesLevel);
        Assert.Equal(110, Car.GetComponent<Player_Health>().GetMaxHealth());

        // Another 1000 points (2000 in total) give one new point. Acceleration, the fourth entry
        // of UpdatesLevel, takes it, Max Speed again has none left, and the icon stops blinking.
        PhotonNetwork.player.AddScore(1000);
        Run(s, "click Acceleration/BT", "click Max Speed/BT");
        Assert.Equal(new[] { 1, 0, 0, 1, 0 }, up.UpdatesLevel);
        Assert.Contains("GarageUpgradePointsTxt: 0", s.Run("show"));
        Assert.False(icon.ShouldBlink);
    }

    [Fact]
    public void BallAndSuperCoin()
    {
        Session s = Play();
        Vector3 start = Ball.transform.position;
        // The sign of the dot product with the car's right vector tells which side the ball is on,
        // so the route turns toward it from either side of the spawn.
        bool right = Vector3.Dot(start - Car.transform.position, Car.transform.right) > 0;
        string turn = right ? "right" : "left", back = right ? "left" : "right";
        // Over to the ball's lane, then straight through the super coin, pushing the ball to the far goal.
        Run(s, "key up 1", "key up+" + turn + " 0.9", "key up 0.55", "key up+" + back + " 0.9", "key up 2");
        GameObject coin = GameObject.Find("SuperCoin(Clone)");
        // Passing through the super coin is expected to give exactly 1000 points and disable its
        // collider, and touching the ball makes the car its owner.
        Assert.Equal(1000, Score);
        Assert.False(coin.GetComponent<Collider>().enabled);
        Assert.Equal(Car.transform, Ball.GetComponent<Ball>().myOwner);

        // The goal adds 200 to the owner's 1000.
        string shown = Run(s, "key up 2").Run("show");
        Assert.Contains("GOAL !", shown);
        Assert.Contains("Score :1200", shown);
        // Three seconds after the goal the ball is back at its start, while the coin stays
        // disabled. After five more seconds the coin is active again on one of the SuperCoinSpawn
        // points.
        s.Run("wait 3");
        Assert.Equal(start, Ball.transform.position);
        Assert.False(coin.GetComponent<Collider>().enabled);
        s.Run("wait 5");
        Assert.True(coin.GetComponent<Collider>().enabled);
        Assert.Contains(GameObject.FindGameObjectsWithTag("SuperCoinSpawn"), p => p.transform.position == coin.transform.position);
    }

    [Fact]
    public void Ball_GoalWithoutOwnerScoresNothing_OutOfFieldResetsUnscored()
    {
        Session s = Play();
        Ball ball = Ball.GetComponent<Ball>();
        Vector3 start = ball.transform.position;
        // A ball dropped straight into GoalZone0 with no owner still shows the GOAL message but
        // scores nothing, and it is reset three seconds later.
        ball.transform.position = GameObject.Find("GoalZone0").transform.position;
        Assert.Contains("GOAL", s.Run("wait 0.5"));
        Assert.Equal(0, Score);
        s.Run("wait 3");
        Assert.Equal(start, ball.transform.position);

        // With the car set as owner, moving the ball onto BallRespawner0 is expected to clear the
        // owner with no goal and no points, then reset the ball the same way.
        ball.SetNewOwnerForAll(Car.name, PhotonNetwork.player);
        ball.transform.position = GameObject.Find("BallRespawner0").transform.position;
        Assert.DoesNotContain("GOAL", s.Run("wait 0.5"));
        Assert.Equal(0, Score);
        Assert.Null(ball.myOwner);
        s.Run("wait 3");
        Assert.Equal(start, ball.transform.position);
    }
}
