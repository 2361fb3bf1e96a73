// The host's part: builds scene 0 (the menu) and scene 1 (the game) from code, runs the stand-in engine's frame
// loop on typed commands (the keyboard and mouse) and prints a status line after each (the screen).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Static state shared by Main's console loop and the tests, which call Load, Command, Frames and
/// Status and read shotting directly.
/// </summary>
public static class Host
{
    // A click goes to the first button of its name whose panel is shown.
    public static readonly List<(string name, GameObject panel, Action onClick)> buttons = new List<(string, GameObject, Action)>();
    // The panels, cards, sights, weapons, prompts and HUD objects that the status line names when shown.
    private static readonly List<GameObject> screen = new List<GameObject>();
    public static Shotting shotting;

    /// <summary>
    /// Registers the builders first, because Engine.Step looks a scene number up in
    /// SceneManager.builders when it loads that scene.
    /// </summary>
    static Host()
    {
        SceneManager.builders[0] = Menu;
        SceneManager.builders[1] = Game;
    }

    public static void Main()
    {
        // Status formats floats with F2 in the current culture, and the invariant culture keeps a
        // dot as the decimal separator in every printed line.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Load(0);
        for (string line; (line = Console.ReadLine()) != null;)
        {
            // A blank line gives an empty array and a null command, which ends as an unknown
            // command.
            string error = Command(line.Split(' ', StringSplitOptions.RemoveEmptyEntries));
            // This is checked before printing, so an exit button ends the run without a status
            // line.
            if (Application.quitCalled)
            {
                Console.WriteLine("quit");
                return;
            }
            Console.WriteLine(error ?? Status());
        }
    }

    /// <summary>
    /// LoadScene only records the number. This Step runs one last frame of the old scene and builds
    /// the new one at its end, so the new Start methods run on the next frame. Keys are cleared
    /// first so that none held in the old scene counts in the new one.
    /// </summary>
    public static void Load(int scene)
    {
        Input.keys.Clear();
        SceneManager.LoadScene(scene);
        Engine.Step();
    }

    // Runs one command; says why when it can't.
    public static string Command(string[] words)
    {
        string command = words.FirstOrDefault();
        if (command == "press" && words.Length == 2)
        {
            // A press holds the key for one frame (0.02 / 0.02 = 1), plus the release frame that
            // hold adds.
            return Command(new[] { "hold", words[1], "0.02" });
        }
        if (command == "wait" && words.Length == 2 && Number(words[1], out float seconds))
        {
            Frames(seconds);
            return null;
        }
        if (command == "hold" && words.Length > 2 && Number(words[^1], out seconds) && words[1..^1].All(w => Enum.IsDefined(typeof(KeyCode), w)))
        {
            Frames(seconds, words[1..^1].Select(Enum.Parse<KeyCode>).ToArray());
            // This frame runs with the keys up, so scripts see GetKeyUp now, and a following hold
            // of the same key gives GetKeyDown again.
            Engine.Step();
            return null;
        }
        if (command == "look" && words.Length == 3 && Number(words[1], out float x) && Number(words[2], out float y))
        {
            // Input.EndFrame clears the axes, so a look lasts exactly one frame.
            Input.axes["Mouse X"] = x;
            Input.axes["Mouse Y"] = y;
            Engine.Step();
            return null;
        }
        if (command == "click" && words.Length == 2)
        {
            // With no match, FirstOrDefault gives the default tuple with a null onClick. Of the
            // three "menu" buttons in the game, the one on the shown panel is taken.
            var button = buttons.FirstOrDefault(b => b.name == words[1] && b.panel.activeInHierarchy);
            if (button.onClick == null)
            {
                return "no button " + words[1] + " is shown";
            }
            button.onClick();
            Engine.Step();
            return null;
        }
        return "unknown command: " + string.Join(' ', words) + " (wait S, hold KEY... S, press KEY, look DX DY, click NAME)";
    }

    private static bool Number(string word, out float value) => float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out value);

    // Frames of game time with the keys held; they come up after the last one.
    public static void Frames(float seconds, params KeyCode[] keys)
    {
        Input.keys.UnionWith(keys);
        // One second gives 50 frames and 5.6 s gives 280. A value of 0.01 s gives 0.5, which
        // Math.Round takes to the even 0, so no frame runs.
        for (int frame = 0; frame < Math.Round(seconds / Time.deltaTime); frame++)
        {
            Engine.Step();
        }
        Input.keys.Clear();
    }

    public static string Status()
    {
        string status = $"t={Time.timeAsDouble:F2} scene={SceneManager.loaded} shown={string.Join(",", screen.Where(o => o.activeInHierarchy).Select(o => o.name))}";
        // Outside scene 1, shotting belongs to a scene that is gone, so only the common part is
        // printed.
        if (SceneManager.loaded != 1)
        {
            return status;
        }
        var standing = Engine.objects.Where(o => o.tag == "Zombie" && !o.GetComponent<Animator>().GetBool("IsDed")).ToList();
        var nearest = standing.OrderBy(o => Vector3.Distance(o.transform.position, shotting.transform.position)).FirstOrDefault();
        // Instantiate names its copies with "(Clone)", so the blood and bullet counts are live
        // copies and never the prefabs.
        return status + $" odliczaj=\"{shotting.odliczaj.text}\" killTetx=\"{shotting.killTetx.text}\" musicText=\"{shotting.musicText.text}\""
            + $" sb={shotting.sb.value} run={shotting.run.value:F2} player={Show(shotting.transform.position)} aim=({shotting.xRot:F2},{shotting.yRot:F2})"
            + $" box={Show(shotting.findThis.transform.position)} open={shotting.box.GetComponent<Animator>().GetBool("Open")} zombies={standing.Count}"
            + (nearest == null ? "" : $" nearest={Show(nearest.transform.position)} dist={Vector3.Distance(nearest.transform.position, shotting.transform.position):F2}")
            + $" blood={Engine.objects.Count(o => o.name == "blood(Clone)")} bullets={Engine.objects.Count(o => o.name == "ammo(Clone)")} cursor={Cursor.lockState}";
    }

    private static string Show(Vector3 position) => $"({position.x:F2},{position.y:F2},{position.z:F2})";

    private static void Menu()
    {
        buttons.Clear();
        screen.Clear();
        var scene = new GameObject("menu").AddComponent<Scene>();
        // All three menu buttons sit on the game panel, so none of them can be clicked while the
        // rules are up.
        scene.game = Panel("game", true);
        scene.rules = Panel("rules", false);
        buttons.Add(("start", scene.game, scene.onClickedStart));
        buttons.Add(("rules", scene.game, scene.checkRules));
        buttons.Add(("exit", scene.game, scene.Exit));
    }

    private static void Game()
    {
        buttons.Clear();
        screen.Clear();
        var player = new GameObject("player") { tag = "Player" };
        shotting = player.AddComponent<Shotting>();
        player.AddComponent<CharacterController>();
        player.AddComponent<AudioSource>();
        // The scene's saved value: no red flash before the first bite.
        shotting.red = false;

        // As the inspector would: each GameObject field gets an object of its name.
        const string hidden = " bron zycie robot cel near1 near2 ak47 winButton loseBox pause textK pressText redHurt ";
        const string offScreen = " ammo spawnAmmo findThis box mainCamera ";
        foreach (var field in typeof(Shotting).GetFields().Where(f => f.FieldType == typeof(GameObject)))
        {
            // The spaces around each name make every match whole-name only, so "cel" in hidden
            // does not hide a field named celownik. Names in offScreen get plain objects that are
            // left out of the status line.
            field.SetValue(shotting, offScreen.Contains($" {field.Name} ") ? new GameObject(field.Name) : Panel(field.Name, !hidden.Contains($" {field.Name} ")));
        }
        shotting.spawnAmmo.tag = "CapsuleCol";
        // A child of the player, so the shot spawn point follows the player's moves and turns.
        shotting.spawnAmmo.transform.parent = player.transform;
        shotting.spawnAmmo.transform.position = new Vector3(0, 1.5f, 0.5f);
        shotting.mainCamera.transform.parent = player.transform;
        shotting.mainCamera.transform.position = new Vector3(0, 1.6f, 0);
        shotting.box.transform.parent = shotting.findThis.transform;
        shotting.box.AddComponent<Animator>();
        shotting.plane.AddComponent<AudioSource>();
        shotting.ammo.AddComponent<Rigidbody>();
        // Removed so that only copies of the prefab are in the scene; Instantiate still copies its
        // components.
        Engine.objects.Remove(shotting.ammo);
        shotting.odliczaj = new GameObject("odliczaj").AddComponent<Text>();
        shotting.killTetx = new GameObject("killTetx").AddComponent<Text>();
        shotting.musicText = new GameObject("musicText").AddComponent<Text>();
        shotting.musicText.text = "music:on";
        shotting.sb = new GameObject("sb").AddComponent<Slider>();
        shotting.run = new GameObject("run").AddComponent<Slider>();
        // Three rows of 17 points, with x from -48 to 48 in steps of 6 and z at 6, 18 and 30; i =
        // 20 gives (-30, 0, 18).
        shotting.hide = Enumerable.Range(0, 51).Select(i => Place("hide" + i, i % 17 * 6 - 48, i / 17 * 12 + 6)).ToArray();
        for (int i = 0; i < 30; i++)
        {
            Place("house" + i, i % 6 * 30 - 75, i / 6 * 30 - 60).tag = "house";
        }

        var blood = new GameObject("blood");
        blood.AddComponent<DecalDestroyer>();
        Engine.objects.Remove(blood);
        // Around the player, 35 units away; zombie0 straight ahead.
        for (int i = 0; i < 16; i++)
        {
            // Each step is 22.5 degrees, so zombie4 stands near (35, 0, 0) and zombie8 near (0, 0,
            // -35).
            var zombie = Place("zombie" + i, 35 * (float)Math.Sin(i * Math.PI / 8), 35 * (float)Math.Cos(i * Math.PI / 8));
            zombie.tag = "Zombie";
            zombie.AddComponent<Zombie>().blood = blood;
            zombie.AddComponent<Animator>();
            zombie.AddComponent<CapsuleCollider>();
            zombie.AddComponent<NavMeshAgent>().stoppingDistance = 1.5f;
        }

        buttons.Add(("resume", shotting.pause, shotting.Return));
        buttons.Add(("music", shotting.pause, shotting.switchOnOff));
        buttons.Add(("menu", shotting.pause, shotting.BackToMenu));
        buttons.Add(("exit", shotting.pause, shotting.Exit));
        buttons.Add(("restart", shotting.loseBox, shotting.Restart));
        buttons.Add(("menu", shotting.loseBox, shotting.BackToMenu));
        buttons.Add(("menu", shotting.winButton, shotting.BackToMenu));
    }

    /// <summary>
    /// Records every panel for the status line and starts it shown or hidden as asked.
    /// </summary>
    private static GameObject Panel(string name, bool shown)
    {
        var panel = new GameObject(name);
        panel.SetActive(shown);
        screen.Add(panel);
        return panel;
    }

    private static GameObject Place(string name, float x, float z)
    {
        var placed = new GameObject(name);
        placed.transform.position = new Vector3(x, 0, z);
        return placed;
    }
}
