/*
 * Checks a first start on a fresh save folder (intro, then Home, save file, services, start
 * counter), then a second start on the same folder. Parallel tests are turned off because sessions
 * share GlobalsSingleton.Instance and the loaded scene.
 */
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class StartupTests
{
    [Fact]
    public void StartUp_LoadsOrCreatesTheSaveCountsTheStartAndGoesHome()
    {
        string save = Path.Combine(Path.GetTempPath(), "j1-" + System.Guid.NewGuid().ToString("N"));
        Session s = new Session("--save", save);
        s.Run("wait 4");
        Assert.Equal("Intro", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        s.Run("wait 2");
        Assert.Equal("Home", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.Equal(1, GlobalsSingleton.Instance.NbAppStart);
        Assert.True(ES2.Exists(MyGlobals.SaveSlot));
        Assert.NotNull(LifeManager.Instance);
        foreach (string m in new[] { "[Social] signed in", "[Billing] init", "interstitial requested" }) Assert.Contains(m, s.Output);
        Assert.Contains("[NameInput]", s.Run("show"));
        // Reaching car 1's game threshold unlocks car 1, but not car 2, on the next start, and the
        // stored start count becomes 2.
        GlobalsSingleton.Instance.NbGamePlayed = GlobalsSingleton.Instance.NbGamesToUnlock[1];
        GlobalsSingleton.Instance.SaveProgress();

        new Session("--save", save).Run("wait 1");
        Assert.True(GlobalsSingleton.Instance.UnlockedCars[1]);
        Assert.False(GlobalsSingleton.Instance.UnlockedCars[2]);
        Assert.Equal(2, ES2.Load<GlobalsSingleton>(MyGlobals.SaveSlot).NbAppStart);
    }
}
