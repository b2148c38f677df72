// The host's part, as Unity would play it: builds the menu and game scenes from the names and fields that
// the scripts read, turns each typed line into one frame of input, and prints what the game shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Characters.FirstPerson;

public static class Program
{
    /// <summary>
    /// Show lists these in this order, and only those that GameObject.Find returns, which are the
    /// active ones; a panel made with active false appears once a script switches it on.
    /// </summary>
    static readonly string[] Panels = { "Menu", "Difficulty", "Controls", "Pause", "Win", "Lose", "E", "TextUI" };

    public static void Main()
    {
        Start();
        Console.WriteLine(Show() + "\n");
        // Host.Quitting is tested before each read, so after a click on a button that calls
        // Application.Quit the loop ends without reading another line; it also ends when standard
        // input closes.
        for (string line; !Host.Quitting && (line = Console.ReadLine()) != null;)
        {
            Frame(line);
            Console.WriteLine(Show() + "\n");
        }
    }

    /// <summary>Registers the two scenes and loads build index 0.</summary>
    public static void Start() => Host.Start(("menu", Menu), ("game", Game));

    /// <summary>
    /// One frame: KeyCode names pressed, "mouse DX DY" in degrees, "click NAME [N]" for a button of the
    /// SceneManager object.
    /// </summary>
    public static void Frame(string line)
    {
        var keys = new List<KeyCode>();
        float mouseX = 0f, mouseY = 0f;
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < words.Length; i++)
        {
            // Several mouse words add up: 'mouse 90 0 mouse 45 10' gives 135 and 10. If either
            // number fails to parse, 'mouse' itself is reported unknown and the numbers are read
            // as words of their own.
            if (words[i] == "mouse" && i + 2 < words.Length
                && float.TryParse(words[i + 1], NumberStyles.Float, CultureInfo.InvariantCulture, out float x)
                && float.TryParse(words[i + 2], NumberStyles.Float, CultureInfo.InvariantCulture, out float y))
            {
                (mouseX, mouseY, i) = (mouseX + x, mouseY + y, i + 2);
            }
            else if (words[i] == "click" && i + 1 < words.Length)
            {
                string name = words[++i];
                // Only public instance methods declared on SceneManagement itself count as
                // buttons, so inherited members such as GetComponent cannot be clicked; the name
                // must match in case.
                var button = typeof(SceneManagement).GetMethod(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                int number = 0;
                // A following integer becomes the argument only when the method takes exactly one
                // parameter: 'click LoadScene 1' passes 1, while 'click Normal 3' is refused and
                // the 3 is then read as a separate word, where the KeyCode name check turns it
                // away.
                bool withNumber = i + 1 < words.Length && int.TryParse(words[i + 1], out number);
                if (button == null || button.GetParameters().Length != (withNumber ? 1 : 0))
                {
                    Console.WriteLine("unknown: click " + name);
                    continue;
                }
                if (withNumber) i++;
                try
                {
                    // The click runs at once, while the line is still being read, so it acts
                    // before the Start and Update calls that Host.Step makes for this frame.
                    button.Invoke(GameObject.Find("SceneManager").GetComponent<SceneManagement>(), withNumber ? new object[] { number } : null);
                }
                catch (TargetInvocationException failed)
                {
                    // As Unity's console does, a button that throws is reported and the frame goes on.
                    Console.WriteLine($"error: click {name}: {failed.InnerException.Message}");
                }
            }
            else if (Enum.TryParse(words[i], true, out KeyCode key) && key.ToString().Equals(words[i], StringComparison.OrdinalIgnoreCase)) keys.Add(key);
            else Console.WriteLine("unknown: " + words[i]);
        }
        // All keys of the line count as pressed together in this one frame, and the mouse movement
        // is the summed total.
        Host.Step(keys, mouseX, mouseY);
    }

    /// <summary>The scene, its UI, the cursor, the player and, once a board stands, its top view.</summary>
    public static string Show()
    {
        var shown = new StringBuilder($"scene: {UnityEngine.SceneManagement.SceneManager.GetActiveScene().name}\n");
        shown.Append("ui: " + string.Join(" ", Panels.Where(name => GameObject.Find(name) != null)));
        var swipes = GameObject.Find("TextUI");
        if (swipes != null) shown.Append(", swipes: " + swipes.GetComponent<Text>().text);
        shown.Append($"\ncursor: {(Cursor.visible ? "visible" : "hidden")}, {(Cursor.lockState == CursorLockMode.Locked ? "locked" : "free")}\n");

        // Both scene builders make an object named Player, so this lookup finds one in either
        // scene.
        var player = GameObject.Find("Player").transform;
        var facing = player.TransformDirection(Vector3.forward);
        int px = (int)MathF.Round(player.position.x), pz = (int)MathF.Round(player.position.z);
        // Yaw comes from the forward direction: Atan2(x, z) is 0 toward +z and 90 toward +x;
        // facing -x gives -90, which the +360 and the modulo turn into 270.
        shown.Append($"player: {(player.GetComponent<FirstPersonController>().enabled ? "free" : "frozen")}, cell {px},{pz}, facing {(MathF.Atan2(facing.x, facing.z) * 180f / MathF.PI + 360f) % 360f:0} degrees\n");

        var board = GameObject.Find("SpawnBoardManager")?.transform;
        // The top view waits until SpawnBoardManager is active and holds Cube_0_0, the corner
        // cube.
        if (board == null || board.Find("Cube_0_0") == null) return shown.ToString().TrimEnd();
        var statuette = board.Find("Start(Clone)/statuette_low");
        shown.Append("statuette: " + (statuette == null ? "taken" : statuette.GetComponent<Renderer>().material.color == Color.yellow ? "yellow, E takes it" : "in place") + "\n");
        int dim = GameObject.Find("SceneManager").GetComponent<SceneManagement>().GetSize();
        // Rows run from the highest z down, so +z is printed at the top and +x to the right.
        for (int z = dim - 1; z >= 0; z--)
        {
            var row = new StringBuilder();
            var below = new StringBuilder();
            for (int x = 0; x < dim; x++)
            {
                // Wall_vertical_x_z stands between cells x-1 and x of row z, so it is printed
                // between their letters; column 0 has none.
                if (x > 0) row.Append(Stands(board, $"Walls/Wall_vertical_{x}_{z}") ? '|' : ' ');
                char cell = Letter(board.Find($"Cube_{x}_{z}"));
                // The player's cell shows @ when it is empty, or the cube's letter in lower case.
                row.Append(x == px && z == pz ? (cell == '.' ? '@' : char.ToLower(cell)) : cell);
                // Wall_horizontal_x_z lies between rows z-1 and z, so it goes on the line printed
                // under row z, two characters per cell to line up with the row.
                below.Append(Stands(board, $"Walls/Wall_horizontal_{x}_{z}") ? "- " : "  ");
            }
            shown.Append(row).Append('\n');
            // No separator line follows the bottom row, and trailing spaces are cut.
            if (z > 0) shown.Append(below.ToString().TrimEnd()).Append('\n');
        }
        return shown.ToString().TrimEnd();
    }

    static bool Stands(Transform board, string path)
    {
        var wall = board.Find(path);
        // A wall counts as standing only while it is raised above y 0 and rendered, so sunken or
        // hidden walls print as blanks.
        return wall != null && wall.position.y > 0f && wall.GetComponent<Renderer>().enabled;
    }

    static char Letter(Transform cube)
    {
        if (cube == null) return '.';
        var color = cube.GetComponent<Renderer>().material.color;
        // Any colour other than exact red or exact green prints as B.
        return color == Color.red ? 'R' : color == Color.green ? 'G' : 'B';
    }

    static GameObject Make(string name, Transform parent = null, bool active = true)
    {
        var made = new GameObject(name);
        if (parent != null) made.transform.SetParent(parent);
        // SetActive comes after parenting; an inactive parent also hides its children from
        // GameObject.Find.
        made.SetActive(active);
        return made;
    }

    static GameObject Art(string name, Transform parent)
    {
        var art = Make(name, parent);
        art.AddComponent<Renderer>();
        return art;
    }

    static Collider Box(GameObject owner, float x, float y, float z)
    {
        var box = owner.AddComponent<Collider>();
        box.size = new Vector3(x, y, z);
        return box;
    }

    /// <summary>Scene 0: the menu panel stands as the difficulty panel, and the player is frozen.</summary>
    static void Menu()
    {
        // In the menu scene the Menu panel is stored in the difficulte field.
        var manager = Make("SceneManager").AddComponent<SceneManagement>();
        var canvas = Make("Canvas").transform;
        manager.difficulte = Make("Menu", canvas);
        manager.pause = Make("Pause", canvas, false);
        manager.controlsInfo = Make("Controls", canvas, false);
        var player = Make("Player");
        player.AddComponent<FirstPersonController>().enabled = false;
        manager.player = player.transform;
    }

    /// <summary>
    /// Scene 1: SceneManager, then the inactive board, then the player, so that the board's end screens
    /// freeze the player after SceneManagement has freed it in the same frame.
    /// </summary>
    static void Game()
    {
        var manager = Make("SceneManager").AddComponent<SceneManagement>();
        // Made inactive, so its BoardManager neither starts nor updates, and no board exists until
        // something switches the object on.
        var spawn = Make("SpawnBoardManager", null, false);
        var board = spawn.AddComponent<BoardManager>();
        Make("Walls", spawn.transform);
        var exit = Make("Exit", spawn.transform);
        exit.transform.position = new Vector3(-1f, 1f, 13f);
        // A trigger box 1 wide, 2 high and 30 deep centred at x -1, z 13, so it reaches from z -2
        // to 28 along the west edge. A player at x 0 stays clear of it (a distance of 1 exceeds
        // 0.5 + 0.25) and meets it after stepping to x -1.
        Box(exit, 1f, 2f, 30f).isTrigger = true;
        exit.AddComponent<TriggerVictory>();

        var player = Make("Player");
        player.tag = "Player";
        Box(player, 0.5f, 2f, 0.5f);
        player.AddComponent<FirstPersonController>().enabled = false;
        var eye = Make("FirstPersonCharacter", player.transform);
        var pickUp = eye.AddComponent<PickUp>();
        Make("Compass", eye.transform).AddComponent<Boussole>();
        player.transform.position = new Vector3(0f, 1f, 0f);

        var canvas = Make("Canvas").transform;
        manager.pause = Make("Pause", canvas, false);
        manager.difficulte = Make("Difficulty", canvas);
        manager.controlsInfo = Make("Controls", canvas, false);
        board.uiWin = Make("Win", canvas, false);
        board.uiLose = Make("Lose", canvas, false);
        pickUp.ePrendre = Make("E", canvas, false);
        board.textSwipes = Make("TextUI", canvas).AddComponent<Text>();

        // The templates sit under an inactive root, so they are never shown and their components
        // never run; copies made by Instantiate keep their own active flag and live under a new
        // parent.
        var prefabs = Make("Prefabs", null, false).transform;
        board.cube = Art("Cube", prefabs);
        board.wall = Art("Wall", prefabs);
        Box(board.wall, 0.1f, 2f, 1f);
        board.ground = Art("Ground", prefabs);
        board.pillar = Art("Pillar", prefabs);
        board.start = Make("Start", prefabs);
        var statuette = Art("statuette_low", board.start.transform);
        statuette.tag = "pickUp";
        // The statuette rests 0.6 above the origin of its Start parent, and each clone keeps that
        // offset.
        statuette.transform.position = new Vector3(0f, 0.6f, 0f);
        Box(statuette, 0.3f, 0.6f, 0.3f);

        (board.player, board.swipes, pickUp.managerWalls) = (player, 15, spawn);
        (manager.player, manager.spawnManager) = (player.transform, spawn);
    }
}
