// The example host: it does the engine's part for the game's scripts. It holds the build list as
// text maps, builds each scene from its map with the game's own classes, and feeds typed keys and
// button names in, one frame each, printing the scene and its state after each command.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Steamworks;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Game
{
    /// <summary>
    /// Seconds that each frame lasts, so a coroutine waiting one second resumes on the fourth frame
    /// after it started.
    /// </summary>
    public const float Step = 0.25f;
    const int Walls = 8, Doors = 9, Crates = 10, Holes = 11, Breakables = 15;
    /// <summary>
    /// The layers that block movement as a bit mask: 1&lt;&lt;8 | 1&lt;&lt;9 | 1&lt;&lt;10 |
    /// 1&lt;&lt;11 | 1&lt;&lt;15 = 36608. Key, portal and the self-flipping hole stay on layer 0,
    /// so raycasts with this mask pass through them and only their triggers act.
    /// </summary>
    const int Mask = 1 << Walls | 1 << Doors | 1 << Crates | 1 << Holes | 1 << Breakables;

    /// <summary>
    /// The first line is the move budget. # wall, P player, B crate, X destructible crate, k key,
    /// D door, O hole, V self-flipping hole, * portal.
    /// </summary>
    static readonly Dictionary<string, string> levels = new Dictionary<string, string>
    {
        ["menu"] = "99\n#####\n#P  #\n#####",
        ["level1"] = "30\n##########\n#P X B   #\n#k########\n#D O V  *#\n##########",
        ["level2"] = "8\n########\n#P k D*#\n########",
    };

    /// <summary>
    /// A fresh copy of levels is made on each Boot, so a map passed in for one start does not stay
    /// for the next.
    /// </summary>
    public static Dictionary<string, string> Maps;
    public static GameMaster master;
    public static UI_Controller ui;
    public static audioManager sound;
    public static GameObject panel;
    /// <summary>
    /// The map's tile objects in reading order; Show looks only at these, so HUD and prefab objects
    /// are never drawn.
    /// </summary>
    static readonly List<GameObject> tiles = new List<GameObject>();
    /// <summary>
    /// Map rows without the budget line; they set the width and height that Show prints.
    /// </summary>
    static string[] rows;

    static readonly Dictionary<string, KeyCode> keys = new Dictionary<string, KeyCode>
    {
        ["w"] = KeyCode.W, ["a"] = KeyCode.A, ["s"] = KeyCode.S, ["d"] = KeyCode.D,
        ["up"] = KeyCode.UpArrow, ["down"] = KeyCode.DownArrow, ["left"] = KeyCode.LeftArrow, ["right"] = KeyCode.RightArrow,
        ["f5"] = KeyCode.F5, ["esc"] = KeyCode.Escape,
    };

    /// <summary>
    /// "play" enables the GameMaster that Build leaves disabled in the menu scene, and "next" does
    /// nothing while the next-level button is hidden.
    /// </summary>
    static readonly Dictionary<string, Action> buttons = new Dictionary<string, Action>
    {
        ["play"] = () => master.enabled = true,
        ["next"] = () => { if (master.nextLevelButton.activeSelf) ui.NextLevel(); },
        ["back"] = () => ui.ReturnLevel(),
        ["menu"] = () => ui.MenuGameButton(),
        ["restart"] = () => ui.RestartGameButton(),
        ["pause"] = () => ui.Menu(panel),
        ["sound"] = () => sound.ControleAudio(),
        ["quit"] = () => ui.Quit(),
    };

    static void Main()
    {
        Boot("menu");
        Console.Write(Show());
        string line;
        // Reads commands until input ends or a quit was asked for, printing the board after each.
        while (!Application.quitRequested && (line = Console.ReadLine()) != null)
            Console.Write(Run(line));
    }

    /// <summary>A new start of the game in the given scene, which may be given its own map.</summary>
    public static void Boot(string scene, string map = null)
    {
        // Reset also clears prefs and stored achievements, so nothing from an earlier start
        // carries over.
        Engine.Reset();
        Maps = new Dictionary<string, string>(levels);
        if (map != null)
            Maps[scene] = map;
        // Position in this list is the build index: menu 0, level1 1, level2 2. Build reads it to
        // set the level numbers.
        Engine.buildList = new[] { "menu", "level1", "level2" };
        Engine.builder = Build;
        Engine.Open(scene);
        // Open only builds; Settle runs the first frames so Awake and Start have run before the
        // first board is shown.
        Settle();
    }

    public static string Run(string line)
    {
        var output = new StringBuilder();
        // Commands are lowercased and split on spaces; each known one gets its own frame and its
        // own Settle, so "d d" is two separate moves.
        foreach (string command in line.ToLower().Split(' ', StringSplitOptions.RemoveEmptyEntries))
        {
            // Once a quit was asked for, the rest of the line is dropped.
            if (Application.quitRequested)
                break;
            // The key counts for that one frame only, since Engine clears held keys at the end of
            // every frame.
            if (keys.TryGetValue(command, out KeyCode key))
                Engine.Frame(Step, key);
            else if (buttons.TryGetValue(command, out Action click))
            {
                click();
                // The click acts outside any frame; the frame after it lets the scripts react.
                Engine.Frame(Step);
            }
            else
            {
                output.AppendLine("unknown command: " + command);
                // An unknown command runs no frame and prints no board.
                continue;
            }
            Settle();
            output.Append(Show());
        }
        return output.ToString();
    }

    /// <summary>
    /// Runs frames until no transition or crate break is waiting, and one more, so that what the
    /// last frame's triggers changed is shown.
    /// </summary>
    public static void Settle()
    {
        // The cap stops after 100 frames, 25 seconds of engine time, if something keeps a
        // coroutine waiting.
        for (int i = 0; i < 100 && Engine.Waiting; i++)
            Engine.Frame(Step);
        Engine.Frame(Step);
    }

    public static string Show()
    {
        var text = new StringBuilder();
        // Map row y sits at world y = -y, since rows run downward and world y grows upward.
        for (int y = 0; y < rows.Length; y++)
        {
            for (int x = 0; x < rows[y].Length; x++)
                text.Append(SpriteAt(x, -y));
            text.AppendLine();
        }
        GameObject music = GameObject.FindGameObjectWithTag("gameMusic");
        // music prints empty when no object tagged gameMusic is found.
        text.AppendLine($"scene={SceneManager.GetActiveScene().name} moves={ui.vidaText.text} level={ui.LevelText.text}"
            + $" next={(master.nextLevelButton.activeSelf ? "shown" : "hidden")} panel={(panel.activeSelf ? "open" : "closed")}"
            + $" sound={PlayerPrefs.GetString("StateMusic")} music={music?.GetComponent<AudioSource>().volume}"
            + $" achievements={string.Join(",", SteamUserStats.Stored)}");
        return text.ToString();
    }

    /// <summary>The name of the sprite drawn on a tile, the player above what it stands on.</summary>
    static string SpriteAt(int x, int y)
    {
        // A tile matches only at an exact whole-number position. Destroyed, inactive and hidden
        // objects are skipped, and the player is picked first when it shares a tile with
        // something.
        SpriteRenderer top = tiles.Where(t => t && t.activeSelf && t.transform.position.x == x && t.transform.position.y == y)
            .Select(t => t.GetComponent<SpriteRenderer>()).Where(r => r.enabled)
            .OrderBy(r => r.gameObject.CompareTag("Player") ? 0 : 1).FirstOrDefault();
        return top ? top.sprite.name : ".";
    }

    static void Build(string name)
    {
        string[] lines = Maps[name].Split('\n');
        rows = lines.Skip(1).ToArray();
        // Open sets the active scene before calling the builder, so this is the new scene's index;
        // the menu gets 0, which leaves the GameMaster disabled there.
        int index = SceneManager.GetActiveScene().buildIndex;
        master = new GameObject("GameMaster").AddComponent<GameMaster>();
        master.enabled = index > 0;
        master.LevelAtual = name;
        master.LevelIndex = index;
        // For example level1, at index 1, gets LevelUnlock 2.
        master.LevelUnlock = index + 1;
        master.ParticleFinish = master.gameObject.AddComponent<ParticleSystem>();
        master.nextLevelButton = new GameObject("nextLevelButton");
        master.transition = master.gameObject.AddComponent<transitionScenes>();
        master.transition.loadObject = new GameObject("transition");
        master.transition.loadObject.AddComponent<Animator>();
        master.transition.transitionTime = 1;
        panel = new GameObject("pause");
        panel.SetActive(false);

        // int.Parse throws on a first line that is not a whole number.
        int budget = int.Parse(lines[0]);
        tiles.Clear();
        for (int y = 0; y < rows.Length; y++)
            for (int x = 0; x < rows[y].Length; x++)
                if (rows[y][x] != ' ')
                    tiles.Add(Tile(rows[y][x], x, -y, budget));
        // Holes get the player only after the loop, since master.player is set when 'P' is reached
        // and a hole may come earlier in reading order. Only holes tagged buraco get it here.
        foreach (GameObject tile in tiles.Where(t => t.CompareTag("buraco")))
            tile.GetComponent<BuracoController>().player = master.player;

        var hud = new GameObject("hud");
        // One source serves as the UI click, the audio manager's click and the first of its
        // managed sources.
        AudioSource click = hud.AddComponent<AudioSource>();
        ui = hud.AddComponent<UI_Controller>();
        ui.vidaText = hud.AddComponent<TextMeshProUGUI>();
        ui.LevelText = new GameObject("levelText").AddComponent<TextMeshProUGUI>();
        ui.player = master.player;
        ui.audioUI = click;
        ui.gameController = master;
        sound = hud.AddComponent<audioManager>();
        sound.clickUI = click;
        // This line and ui.player read master.player, so every map needs a P; without one this
        // line throws.
        sound._audios = new[] { click, master.player.audioMovement };
        sound.botao = hud.AddComponent<Button>();
        sound.botao.image = hud.AddComponent<Image>();
    }

    static GameObject Tile(char kind, int x, int y, int budget)
    {
        var go = new GameObject(kind.ToString());
        go.transform.position = new Vector3(x, y);
        // The sprite is named after the map character, and Show prints sprite names, so an
        // untouched tile shows as its own character.
        go.AddComponent<SpriteRenderer>().sprite = new Sprite(kind.ToString());
        // Key, hole, self-flipping hole and portal are triggers; Engine sends trigger messages
        // only for pairs in which one collider is a trigger.
        go.AddComponent<BoxCollider2D>().isTrigger = "kOV*".Contains(kind);
        switch (kind)
        {
            case '#':
                go.layer = Walls;
                break;
            case 'B':
                go.layer = Crates;
                go.AddComponent<boxController>().LimitMask = Mask;
                break;
            case 'X':
                go.layer = Breakables;
                go.tag = "box_destroy";
                var crate = go.AddComponent<box_destructible>();
                crate.LimitMask = Mask;
                crate.audioDestructible = go.AddComponent<AudioSource>();
                break;
            case 'k':
                go.tag = "key";
                break;
            case 'D':
                go.layer = Doors;
                go.tag = "porta";
                go.AddComponent<AudioSource>();
                go.AddComponent<portaController>();
                break;
            case '*':
                go.tag = "portalLevel";
                go.AddComponent<AudioSource>();
                break;
            case 'O':
                go.layer = Holes;
                go.tag = "buraco";
                var hole = go.AddComponent<BuracoController>();
                hole.audios = go.AddComponent<AudioSource>();
                (hole.spritePlayerBuraco, hole.SpritePlayerCima, hole.SpriteBuracoAtivado, hole.SpriteBuracoInativado) =
                    (new Sprite("@"), new Sprite("p"), new Sprite("O"), new Sprite("o"));
                break;
            case 'V':
                go.tag = "buraco_v2";
                var flipping = go.AddComponent<Buraco_v2Controller>();
                flipping.audios = go.AddComponent<AudioSource>();
                (flipping.spritePlayerBuraco, flipping.SpritePlayerCima, flipping.SpriteBuracoAtivado, flipping.SpriteBuracoInativado) =
                    (new Sprite("@"), new Sprite("p"), new Sprite("V"), new Sprite("v"));
                break;
            case 'P':
                go.tag = "Player";
                // master.player keeps the last P built, so with two P tiles only the second is
                // linked to the GameMaster.
                var player = master.player = go.AddComponent<playerController>();
                player.NumberMovement = budget;
                player.audioMovement = go.AddComponent<AudioSource>();
                player.nextLevelButton = master.nextLevelButton;
                player.MaskColision = Mask;
                player.gameController = master;
                player.UnlockSprite = new Sprite("d");
                // Music and achievement manager start as prefabs outside the scene, so Find and
                // frames see them only once a script clones them with Instantiate.
                player.music = Prefab("music", "gameMusic").AddComponent<AudioSource>();
                player.music.gameObject.AddComponent<DontDestroyThis>();
                player.manager_achv = Prefab("manager_achv", "manager_achv");
                player.manager_achv.AddComponent<dontdestroySteam>();
                player.manager_achv.AddComponent<SteamManager>();
                break;
        }
        return go;
    }

    static GameObject Prefab(string name, string tag)
    {
        // Engine.Prefab objects are left out of the scene's object list; the tag set here is
        // copied to a clone, which FindGameObjectWithTag can then find.
        GameObject prefab = Engine.Prefab(name);
        prefab.tag = tag;
        return prefab;
    }
}
