using UnityEngine;
using UnityEngine.SceneManagement;
using UnityStandardAssets.Characters.FirstPerson;
using Xunit;

// The engine stand-in holds one world, so the tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test loads the example's scenes and steps frames as the example does.</summary>
public class GameTests
{
    [Fact]
    public void MenuLoadSceneOpensTheGameWithTheDifficultyPanelUp()
    {
        Program.Start();
        Program.Frame("click LoadScene 1");
        Program.Frame("");

        Assert.Equal("game", SceneManager.GetActiveScene().name);
        Assert.NotNull(GameObject.Find("Difficulty"));
        Assert.Null(GameObject.Find("Pause"));
        Assert.False(GameObject.Find("Player").GetComponent<FirstPersonController>().enabled);
    }
}
