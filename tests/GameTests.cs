/*
 * Drives the example as a player would. Each test restarts the host through Program.Start, feeds
 * typed lines through Program.Frame, and then reads the world back by object names, colours,
 * positions and UI state. The helpers look objects up on the board that the game scene builds.
 * AssertWallsFollowColours checks the rule that ties raised walls to the colours of neighbouring
 * tiles. A scene change takes effect only at the end of its frame, and some effects show a frame
 * later, so many Play calls end with empty lines.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.Characters.FirstPerson;
using Xunit;

// The engine stand-in holds one world, so the tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test loads the example's scenes and steps frames as the example does.</summary>
public class GameTests
{
    // Normal: a 10 by 10 board whose empty centre is cells 4 and 5 on each axis.
    const int Dim = 10, Centre = 5;

    /// <summary>
    /// Each string is one frame, so Play("E", "") presses E in one frame and nothing in the next.
    /// </summary>
    static void Play(params string[] lines)
    {
        foreach (var line in lines) Program.Frame(line);
    }

    /// <summary>
    /// Loads the menu and asks for the game scene, which replaces it at the end of that frame. It
    /// then chooses Normal in the next frame and adds one empty frame, by which the player is free.
    /// </summary>
    static void NewGame()
    {
        Program.Start();
        Play("click LoadScene 1", "click Normal", "");
    }

    static Transform Board => GameObject.Find("SpawnBoardManager").transform;
    static Transform Cube(int x, int z) => Board.Find($"Cube_{x}_{z}");
    static Color ColourOf(Transform tile) => tile.GetComponent<Renderer>().material.color;
    static Transform Statuette => Board.Find("Start(Clone)/statuette_low");
    static string Swipes => GameObject.Find("TextUI").GetComponent<Text>().text;
    static bool Shown(string name) => GameObject.Find(name) != null;
    static bool PlayerFree => GameObject.Find("Player").GetComponent<FirstPersonController>().enabled;
    static bool CursorFree => Cursor.visible && Cursor.lockState == CursorLockMode.None;
    static void Stand(int x, int z) => GameObject.Find("Player").transform.position = new Vector3(x, 1f, z);
    /// <summary>
    /// True for the four empty centre cells, 4 and 5 on each axis.
    /// </summary>
    static bool InCentre(int x, int z) => (x == Centre - 1 || x == Centre) && (z == Centre - 1 || z == Centre);

    /// <summary>Each cube stands at the cell its name gives, and a wall stands between two neighbouring cubes exactly when their colours differ.</summary>
    static void AssertWallsFollowColours()
    {
        // Missing cubes, such as the centre ones, are skipped; a neighbour off the board comes
        // back null from Find and is skipped too.
        for (int x = 0; x < Dim; x++)
            for (int z = 0; z < Dim; z++)
            {
                var tile = Cube(x, z);
                if (tile == null) continue;
                Assert.Equal((x, z), ((int)MathF.Round(tile.position.x), (int)MathF.Round(tile.position.z)));
                // Wall_vertical_x_z separates cube x-1 from cube x, and Wall_horizontal_x_z
                // separates z-1 from z; a wall above y 0 counts as raised.
                foreach (var (kind, neighbour) in new[] { ("vertical", Cube(x - 1, z)), ("horizontal", Cube(x, z - 1)) })
                    if (neighbour != null)
                        Assert.True((ColourOf(tile) != ColourOf(neighbour)) == Board.Find($"Walls/Wall_{kind}_{x}_{z}").position.y > 0f, $"Wall_{kind}_{x}_{z}");
            }
    }

    [Fact]
    public void MenuFreesTheCursorShowsTheControlsAndOpensTheGame()
    {
        Program.Start();
        (Cursor.visible, Cursor.lockState) = (false, CursorLockMode.Locked);
        Play("", "click Controls");
        Assert.True(CursorFree);
        Assert.True(Shown("Controls"));
        Play("click LeaveControls");
        Assert.False(Shown("Controls"));

        // Two frames, because LoadScene takes effect only at the end of the frame in which it was
        // called.
        Play("click LoadScene 1", "");
        Assert.Equal("game", SceneManager.GetActiveScene().name);
        Assert.True(Shown("Difficulty"));
        Assert.False(Shown("Pause"));
        Assert.False(PlayerFree);
    }

    [Fact]
    public void DifficultyBuildsTheBoardAndFreesThePlayerTheNextFrame()
    {
        Program.Start();
        Play("click LoadScene 1", "", "click Normal");
        Assert.False(Shown("Difficulty"));
        // The loops go one past the board, so a cube at x or z equal to Dim would fail; 100 cells
        // minus the 4 centre ones leave 96 cubes.
        for (int x = 0; x <= Dim; x++)
            for (int z = 0; z <= Dim; z++)
            {
                var tile = Cube(x, z);
                Assert.Equal(x < Dim && z < Dim && !InCentre(x, z), tile != null);
                if (tile != null) Assert.True(ColourOf(tile) == Color.red || ColourOf(tile) == Color.green || ColourOf(tile) == Color.blue);
            }

        Play("");
        Assert.True(PlayerFree);
        Assert.False(Cursor.visible);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
    }

    [Fact]
    public void BoardPutsTheStatuetteAndThePlayerOnTheCentreWithItsWallsHidden()
    {
        NewGame();
        Assert.NotNull(Statuette);
        // 4.5 is the middle of the empty 2 by 2 centre.
        Assert.Equal((4.5f, 4.5f), (Statuette.position.x, Statuette.position.z));
        var player = GameObject.Find("Player").transform.position;
        Assert.Equal((5f, 5f), (player.x, player.z));
        Assert.Equal("15", Swipes);

        int hidden = 0;
        for (int x = 0; x < Dim; x++)
            for (int z = 0; z < Dim; z++)
                foreach (var kind in new[] { "vertical", "horizontal" })
                {
                    var wall = Board.Find($"Walls/Wall_{kind}_{x}_{z}");
                    Assert.Equal(kind == "vertical" ? x > 0 : z > 0, wall != null);
                    if (wall == null) continue;
                    bool bordersCentre = InCentre(x, z) || (kind == "vertical" ? InCentre(x - 1, z) : InCentre(x, z - 1));
                    Assert.Equal(!bordersCentre, wall.GetComponent<Renderer>().enabled);
                    Assert.Equal(!bordersCentre, wall.GetComponent<Collider>().enabled);
                    // Every wall starts sunk below ground, including the ones still rendered.
                    Assert.True(wall.position.y < 0f);
                    if (bordersCentre) hidden++;
                }
        // Twelve walls touch the centre: four between its own cells and two on each of its four
        // outer sides.
        Assert.Equal(12, hidden);
    }

    [Fact]
    public void StatuetteLightsUpWhenLookedAtAndTakingItRaisesTheWalls()
    {
        NewGame();
        // Turning 225 degrees from +z at cell 5,5 faces (-0.71, -0.71), straight at the statuette
        // at 4.5,4.5.
        Play("mouse 225 0");
        Assert.True(ColourOf(Statuette) == Color.yellow);
        Assert.True(Shown("E"));
        // At 315 degrees the player looks away, and the highlight goes.
        Play("mouse 90 0");
        Assert.True(ColourOf(Statuette) == Color.white);
        Assert.False(Shown("E"));

        // Back to 225 degrees, then E takes the statuette.
        Play("mouse -90 0", "E");
        Assert.Null(Statuette);
        Assert.False(Shown("E"));
        // The empty frames let the raised walls settle before the check.
        Play("", "", "");
        AssertWallsFollowColours();
    }

    [Fact]
    public void ArrowsSwapTheTileUnderThePlayerWithItsNeighbour()
    {
        NewGame();
        for (int x = 0; x < Dim; x++)
            for (int z = 0; z < Dim; z++)
                if (Cube(x, z) != null) Cube(x, z).GetComponent<Renderer>().material.color = Color.green;
        var red = Cube(2, 2);
        red.GetComponent<Renderer>().material.color = Color.red;
        // Taking the statuette from 5,5 raises the walls, so the first swap below happens while
        // they are still moving.
        Play("mouse 225 0", "E");

        // The red tile goes round a square, the player following it, the first swap while its walls still rise;
        // walls rise around it and sink behind it.
        Stand(2, 2);
        int swipes = 15;
        // UpArrow swaps toward +z and RightArrow toward +x, so the tile goes from 2,2 to 2,3, then
        // 3,3 and 3,2, and back to 2,2, using one swipe each time.
        foreach (var (key, x, z) in new[] { ("UpArrow", 2, 3), ("RightArrow", 3, 3), ("DownArrow", 3, 2), ("LeftArrow", 2, 2) })
        {
            var neighbour = Cube(x, z);
            var from = red.position;
            Play(key, "", "", "");
            Assert.Same(red, Cube(x, z));
            // The neighbour moves to where the red tile was; the (int) casts work because tiles
            // sit on whole coordinates.
            Assert.Same(neighbour, Cube((int)from.x, (int)from.z));
            Assert.Equal((--swipes).ToString(), Swipes);
            AssertWallsFollowColours();
            Stand(x, z);
        }

        // Toward the edge or the empty centre nothing moves.
        var edge = Cube(0, 2);
        Stand(0, 2);
        // From 0,2, LeftArrow would leave the board; from 5,6, DownArrow points at the empty cell
        // 5,5.
        Play("LeftArrow");
        Stand(Centre, Centre + 1);
        Play("DownArrow");
        Assert.Same(edge, Cube(0, 2));
        Assert.Null(Cube(Centre, Centre));
        Assert.Equal(swipes.ToString(), Swipes);

        // A swap undone at once, while its walls still move, leaves them as the colours say.
        Stand(2, 2);
        // Two UpArrows in a row swap and swap back before the walls finish moving.
        Play("UpArrow", "UpArrow", "", "", "");
        AssertWallsFollowColours();
    }

    [Fact]
    public void SwapWithNoSwipeLeftLosesAndStopsTheArrows()
    {
        NewGame();
        Stand(2, 2);
        // The player stays put, so the same pair is swapped 16 times, taking the count from 15 to
        // -1.
        for (int i = 0; i < 16; i++) Play("RightArrow");
        Assert.Equal("-1", Swipes);
        // The Lose panel, the frozen player and the free cursor show one frame after the last
        // swap.
        Play("");
        Assert.True(Shown("Lose"));
        Assert.False(PlayerFree);
        Assert.True(CursorFree);

        var tile = Cube(2, 2);
        // Once the game is lost, an arrow neither swaps nor counts.
        Play("RightArrow");
        Assert.Same(tile, Cube(2, 2));
        Assert.Equal("-1", Swipes);
    }

    [Fact]
    public void ReachingTheExitWinsOnlyWithTheStatuetteTaken()
    {
        NewGame();
        Stand(0, 2);
        // A from 0,2 steps to x -1 and into the exit trigger while the statuette is still in
        // place.
        Play("A");
        Assert.False(Shown("Win"));

        Stand(Centre, Centre);
        // 225 then 135 more brings the facing back to 360, so A again walks toward -x.
        Play("mouse 225 0", "E", "mouse 135 0");
        Stand(0, 2);
        Play("A");
        Assert.True(Shown("Win"));
        // The player freezes at once; the free cursor shows one frame later.
        Assert.False(PlayerFree);
        Play("");
        Assert.True(CursorFree);
    }

    [Fact]
    public void EscapePausesAndEscapeOrBackPauseResumes()
    {
        // Before a difficulty is chosen, resuming goes back to its panel with the player frozen and the cursor free.
        Program.Start();
        // Escape twice before a difficulty is chosen: first pause, then resume.
        Play("click LoadScene 1", "", "Escape", "Escape", "");
        Assert.True(Shown("Difficulty") && !PlayerFree && CursorFree);
        Play("Escape", "click BackPause", "");
        Assert.True(Shown("Difficulty") && !PlayerFree && CursorFree);

        NewGame();
        Play("Escape", "");
        Assert.True(Shown("Pause"));
        Assert.False(PlayerFree);
        Assert.True(CursorFree);

        Play("Escape", "");
        Assert.False(Shown("Pause"));
        Assert.True(PlayerFree);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);

        // BackPause resumes just as Escape does.
        Play("Escape", "click BackPause");
        Assert.False(Shown("Pause"));
        Assert.True(PlayerFree);
    }

    [Fact]
    public void ReloadStartsAfreshLoadSceneZeroReturnsToTheMenuAndQuitEnds()
    {
        NewGame();
        // ReloadScene rebuilds the game scene, so the board object is inactive again and the
        // difficulty panel is back.
        Play("click ReloadScene", "");
        Assert.Equal("game", SceneManager.GetActiveScene().name);
        Assert.True(Shown("Difficulty"));
        Assert.False(Shown("SpawnBoardManager"));

        Play("click LoadScene 0", "");
        Assert.Equal("menu", SceneManager.GetActiveScene().name);
        Assert.True(Shown("Menu"));
        Play("click QuitApp");
        Assert.True(Host.Quitting);
    }

    [Fact]
    public void CompassKeepsFacingYaw180WhenThePlayerTurns()
    {
        NewGame();
        // After a 90 degree turn the compass still points along -z in world space.
        Play("mouse 90 0");
        var facing = GameObject.Find("Compass").transform.rotation * Vector3.forward;
        Assert.Equal((0f, -1f), (MathF.Round(facing.x, 3), MathF.Round(facing.z, 3)));
    }
}
