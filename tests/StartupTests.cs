using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class StartupTests
{
    [Fact]
    public void IntroCreatesTheSaveCountsTheStartAndGoesHome()
    {
        Session s = new Session();
        s.Run("wait 4");
        Assert.Equal("Intro", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        s.Run("wait 2");
        Assert.Equal("Home", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.Equal(1, GlobalsSingleton.Instance.NbAppStart);
        Assert.True(ES2.Exists(MyGlobals.SaveSlot));
        Assert.NotNull(LifeManager.Instance);
        Assert.Contains("[NameInput]", s.Run("show"));
    }
}
