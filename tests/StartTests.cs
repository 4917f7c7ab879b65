using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests
{
    [Fact]
    public void MissionsButtonLoadsTheGameSceneAfterFiveSeconds()
    {
        Play.Start();
        Play.Type("click Missions", "wait 4");
        Assert.Equal("menu", SceneManager.GetActiveScene().name);
        Play.Type("wait 2");
        Assert.Equal("game", SceneManager.GetActiveScene().name);
        Assert.Equal(1, PlayerPrefs.GetInt("MissionsMode"));
    }
}
