using UnityEngine;
using Xunit;

public class SmokeTests : World
{
    [Fact]
    public void LogoLoadsTitle()
    {
        Boot();
        Host.Run(2.9f);
        Assert.Equal("Logo", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Host.Run(0.2f);
        Assert.Equal("Title", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }
}
