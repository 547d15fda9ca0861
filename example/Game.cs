// The start: does the engine's part for the scripts in src/ on the Unity stand-in in stubs/. It builds
// each scene's objects with the real components wired as the Inspector would, then reads one command a
// line from standard input (see README.md) and prints what a player would see or hear.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using CoverShooter;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Game
{
    /// <summary>
    /// The layer index that Cover gives every cover. Player sets hitLayers to 1 &lt;&lt; 8 = 256.
    /// The stub Raycast keeps a collider only when bit (its layer) of the mask is 1, so that mask
    /// selects colliders on this layer and no others.
    /// </summary>
    const int CoverLayer = 8;

    /// <summary>
    /// Marks a command that names a missing object, component, method, field or command word. Run
    /// catches only this type and prints its message. Any other exception thrown while a command
    /// runs leaves Run, for example a parse error or a missing second word.
    /// </summary>
    class NoSuch : Exception
    {
        public NoSuch(string message) : base(message) { }
    }

    /// <summary>
    /// Start must run before the loop, because it sets Engine.BuildScene, which every scene load
    /// needs. The loop ends at the end of input, or once Engine.Quit is set by Application.Quit.
    /// </summary>
    public static void Main()
    {
        Start();
        string line;
        while (!Engine.Quit && (line = Console.ReadLine()) != null) Run(line);
    }

    /// <summary>Opens the game on the main menu and runs its first frame.</summary>
    public static void Start()
    {
        // Start runs again for each test, so a Quit left by an earlier run is cleared here.
        Engine.Quit = false;
        // Must be set before LoadScene. The stub LoadScene calls BuildScene to create the objects
        // of the new scene.
        Engine.BuildScene = Build;
        // Destroys whatever objects exist, clears pending Invokes and trigger contacts, and builds
        // scene 0 (Menu).
        SceneManager.LoadScene(0);
        // The first frame sends Start to the menu's new behaviours.
        Engine.Frame();
    }

    /// <summary>Runs one command, then at least one frame.</summary>
    public static void Run(string line)
    {
        // Empty entries are dropped, so repeated spaces don't shift the words. A blank line
        // returns without running a frame.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        try
        {
            switch (words[0])
            {
                // The optional third word becomes a single int argument. "call
                // Mainmenu.SelectLevel 3" calls SelectLevel(3).
                case "call": Call(words[1], words.Length > 2 ? words[2] : null); break;
                case "tap":
                    // The stub camera looks straight down, and its ScreenPointToRay turns screen x
                    // and y back into world x and z. Passing the object's x and z as the screen
                    // point aims the ray at that object. Cover1 at (3, 0, 5) gives mousePosition
                    // (3, 5, 0).
                    var point = Named(words[1]).transform.position;
                    Input.mousePosition = new Vector3(point.x, point.z, 0);
                    // Frame clears this flag at its end. The release is therefore seen only during
                    // the one frame that Run runs after the switch.
                    Input.mouseReleased = true;
                    break;
                // The stub KeyCode defines only Escape, so any other name makes Enum.Parse throw.
                case "key": Input.keyReleased = Enum.Parse<KeyCode>(words[1]); break;
                case "wait":
                    // Converts seconds to frames at 60 a second. The loop starts at 1 because
                    // Run's own frame after the switch adds the last one. "wait 2" runs 119 frames
                    // here plus 1, giving 120. "wait 0" still runs that single frame.
                    for (int i = 1; i < Math.Round(double.Parse(words[1], CultureInfo.InvariantCulture) * 60); i++) Engine.Frame();
                    break;
                case "set":
                    var field = Field(words[1]);
                    // Uses the invariant culture, so "2.5" parses with a dot, and "false" or
                    // "true" becomes a bool for a bool field.
                    field.SetValue(null, Convert.ChangeType(words[2], field.FieldType, CultureInfo.InvariantCulture));
                    break;
                case "get": Console.WriteLine(words[1] + " = " + Field(words[1]).GetValue(null)); break;
                // In the stub, destroying a GameObject also destroys its children and takes it out
                // of Engine.Objects at once.
                case "destroy": Object.Destroy(Named(words[1])); break;
                // Copies only the position. The frame that follows checks overlaps, so this can
                // fire OnTriggerEnter on both objects.
                case "move": Named(words[1]).transform.position = Named(words[2]).transform.position; break;
                case "show": Show(); break;
                // The message is printed by the catch below, and no frame runs for an unknown
                // command.
                default: throw new NoSuch("no command " + words[0]);
            }
            // Each command that succeeds gets one frame, so new behaviours start and Update,
            // Invokes, agents and triggers see its effect.
            Engine.Frame();
        }
        catch (NoSuch e)
        {
            Console.WriteLine(e.Message);
        }
    }

    /// <summary>
    /// Engine.Find returns the first object with that name in creation order. When it returns null,
    /// the command fails with NoSuch.
    /// </summary>
    static GameObject Named(string name) => Engine.Find(name) ?? throw new NoSuch("no object named " + name);

    /// <summary>A UI button: the public method on the scene's component of that type.</summary>
    static void Call(string target, string argument)
    {
        // The target is "Type.Method". names[0] is matched against a component's runtime type
        // name, and the last part is the method name.
        var names = target.Split('.');
        // Searches every object, active or not, in creation order. It takes the first component
        // whose exact type name matches; a base type's name does not match.
        var component = Engine.Objects.SelectMany(o => o.components).FirstOrDefault(c => c.GetType().Name == names[0])
            ?? throw new NoSuch("no " + names[0] + " in this scene");
        var method = component.GetType().GetMethod(names.Last()) ?? throw new NoSuch("no method " + target);
        // Passes null as the arguments for a method that takes none, otherwise the parsed int.
        method.Invoke(component, argument == null ? null : new object[] { int.Parse(argument) });
    }

    static FieldInfo Field(string target)
    {
        var names = target.Split('.');
        // Looks up the simple type name, without namespace, first among the types of Mainmenu's
        // assembly and then among Gun's. The first match wins, so "MovementList.inCover" and
        // "MobileController.isShooting" both resolve.
        var type = typeof(Mainmenu).Assembly.GetTypes().Concat(typeof(Gun).Assembly.GetTypes()).FirstOrDefault(t => t.Name == names[0]);
        // Only static fields are reachable, public or not. Instance fields, and a type that isn't
        // found, both end in NoSuch.
        return type?.GetField(names.Last(), BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
            ?? throw new NoSuch("no static field " + target);
    }

    /// <summary>
    /// Prints the scene, timeScale and saved prefs, then one line per object in creation order.
    /// Each component type listed below adds its state to the line, and every other type adds
    /// nothing.
    /// </summary>
    static void Show()
    {
        Console.WriteLine($"scene {Engine.Scene}, timeScale {Time.timeScale}, prefs: "
            + string.Join(", ", Engine.Prefs.Select(p => p.Key + " = " + p.Value)));
        foreach (var o in Engine.Objects)
        {
            var line = $"{o.name}: {(o.activeSelf ? "active" : "inactive")}, tag {o.tag}, at {o.transform.position}";
            foreach (var c in o.components)
            {
                line += c switch
                {
                    TextMesh t => $", text \"{t.text}\"",
                    Button b => ", interactable " + b.interactable,
                    MeshRenderer r => ", renderer " + (r.enabled ? "on" : "off"),
                    Animator a => $", animator speed {a.speed} " + string.Join(" ", a.parameters.Select(p => p.Key + "=" + p.Value)),
                    NavMeshAgent n => $", agent to {n.destination} speed {n.speed}",
                    CharacterMotor m => ", gun " + m.Gun?.name,
                    _ => ""
                };
            }
            Console.WriteLine(line);
        }
    }

    static void Build(int scene)
    {
        // Index 0 is the menu and 9 is the tutorial. Every other index builds the same level
        // layout, so levels 1 to 8 differ only in their build index.
        if (scene == 0) Menu();
        else if (scene == 9) TutorialScene();
        else Level();
    }

    static GameObject Make(string name, float x = 0, float z = 0, GameObject parent = null, string tag = "Untagged", bool active = true)
    {
        // The position is set at y = 0 before the parent. In the stub a parent doesn't carry its
        // children, so x and z are world coordinates. Activity is set last.
        var o = new GameObject(name) { tag = tag };
        o.transform.position = new Vector3(x, 0, z);
        o.transform.parent = parent?.transform;
        o.SetActive(active);
        return o;
    }

    /// <summary>An object with an AudioManager, its clips named after their fields, and an AudioSource.</summary>
    static GameObject Manager(string name)
    {
        var o = Make(name);
        var audio = o.AddComponent<AudioManager>();
        // Every public AudioClip field of AudioManager gets a clip named after the field. A
        // PlayOneShot on that clip therefore prints "sound " plus the field name, such as "sound
        // ButtonTap".
        foreach (var f in typeof(AudioManager).GetFields().Where(f => f.FieldType == typeof(AudioClip)))
        {
            f.SetValue(audio, new AudioClip { name = f.Name });
        }
        o.AddComponent<AudioSource>();
        return o;
    }

    static void Menu()
    {
        // Only the main panel starts active. The level-select and exit panels wait to be switched
        // on.
        var main = Make("MainmenuPanel");
        var levels = Make("LevelSelectPanel", active: false);
        var exit = Make("ExitPanel", active: false);
        var menu = Manager("Menu");
        var mainmenu = menu.AddComponent<Mainmenu>();
        (mainmenu.MainmenuPanel, mainmenu.LevelSelectPanel, mainmenu.ExitPanel) = (main, levels, exit);
        (mainmenu.SoundOn, mainmenu.SoundOff) = (Make("SoundOn"), Make("SoundOff"));
        (mainmenu.MusicOn, mainmenu.MusicOff) = (Make("MusicOn"), Make("MusicOff"));
        // Eight buttons named Level1 to Level8, children of the level-select panel, in level
        // order. The unlock code is given them as its list.
        menu.AddComponent<LevelsUnlocker>().LevelList =
            Enumerable.Range(1, 8).Select(i => Make("Level" + i, parent: levels).AddComponent<Button>()).ToList();
        var exitGame = menu.AddComponent<exitGame>();
        (exitGame.mainmenu_canvas, exitGame.Levels_canvas, exitGame.gameExit_canvas) = (main, levels, exit);
        menu.AddComponent<TestLevels>();
        // The music has its own object and AudioSource, separate from the menu's AudioSource used
        // for button sounds.
        var music = Make("BGMusic");
        music.AddComponent<AudioSource>();
        mainmenu.BGMusicComponent = music.AddComponent<BGMusic>();
    }

    /// <summary>The camera above the ground and the player, as in every level and the tutorial.</summary>
    static MovementList Player(GameObject controls)
    {
        var camera = Make("Main Camera", tag: "MainCamera");
        // Height 10 becomes the origin y of every tap ray, which then points down at the objects
        // at y = 0.
        camera.transform.position = new Vector3(0, 10, 0);
        camera.AddComponent<Camera>();
        camera.AddComponent<ThirdPersonCamera>();
        var player = Make("Player", tag: "Player");
        player.AddComponent<Collider>();
        player.AddComponent<NavMeshAgent>();
        player.AddComponent<Animator>();
        player.AddComponent<CharacterMotor>();
        var movement = player.AddComponent<MovementList>();
        // Both guns are children of the player, named Pistol and Rifle, which is what Show and the
        // tests read back from CharacterMotor.Gun.
        movement.gunPistol = Make("Pistol", parent: player).AddComponent<Gun>();
        movement.gunRifle = Make("Rifle", parent: player).AddComponent<Gun>();
        movement.controlCanvas = controls;
        movement.hitLayers = 1 << CoverLayer;
        return movement;
    }

    /// <summary>A cover on the covers' layer; its first child is the spot the player runs to.</summary>
    static GameObject Cover(string name, float x, float z, GameObject parent = null)
    {
        var cover = Make(name, x, z, parent, "Cover");
        cover.layer = CoverLayer;
        cover.AddComponent<Collider>();
        // Made right after the cover, so it is the cover's first child: 0.4 toward the player at
        // lower z. For Cover1 at (3, 5) the spot is (3, 4.6).
        Make(name + "Spot", x, z - 0.4f, cover);
        return cover;
    }

    static PauseGame Pause(GameObject game, GameObject player, GameObject controls, params GameObject[] enemies)
    {
        // The game object carries PauseGame. Every enemy passed in gets an Animator here, so
        // pausing has an animator speed to set on each one.
        var pause = game.AddComponent<PauseGame>();
        (pause.player, pause.enemies, pause.ControlCanvas) = (player, enemies.ToList(), controls);
        pause.PauseCanvas = Make("PauseCanvas", active: false);
        foreach (var enemy in enemies) enemy.AddComponent<Animator>();
        return pause;
    }

    static LevelCompletion Completion(GameObject game, GameObject controls)
    {
        var completion = game.AddComponent<LevelCompletion>();
        (completion.ControlCanvas, completion.CompletePanel) = (controls, Make("CompletePanel", active: false));
        return completion;
    }

    static void Level()
    {
        // The control canvas starts hidden, to be shown once the player has taken cover.
        var controls = Make("ControlCanvas", active: false);
        var player = Player(controls).gameObject;
        Cover("Cover1", 3, 5);
        Cover("Cover2", -3, 8);
        var game = Manager("Game");
        // Two enemies, which matches the totalEnemies count of 2 set below.
        var pause = Pause(game, player, controls, Make("Enemy1", 3, 12), Make("Enemy2", -3, 14));
        var completion = Completion(game, controls);
        game.AddComponent<TotalEnemies>().totalEnemies = 2;
        var exitGame = game.AddComponent<exitGame>();
        (exitGame.ControlCanvas, exitGame.mainmenu_canvas) = (controls, pause.PauseCanvas);
        (exitGame.Levels_canvas, exitGame.gameExit_canvas) = (completion.CompletePanel, Make("ExitPanel", active: false));
        // At x = 10, while the bullet sits at x = 15. With 1-unit cubes they don't touch until
        // something moves the bullet onto the destroyer.
        var destroyer = Make("Destroyer", 10, 0);
        destroyer.AddComponent<Collider>();
        destroyer.AddComponent<Destroyer>();
        Make("Bullet", 15, 0, tag: "Bullet").AddComponent<Collider>();
    }

    static void TutorialScene()
    {
        var controls = Make("ControlCanvas", active: false);
        var player = Player(controls).gameObject;
        var covers = new List<GameObject>();
        var texts = new List<TextMesh>();
        // Each (x, z) pair places one cover group. Its cover, text and hidden marker all share
        // that point.
        var places = new[] { (0f, 5f), (4f, 8f), (-4f, 10f), (4f, 12f) };
        for (int i = 0; i < places.Length; i++)
        {
            var (x, z) = places[i];
            var group = Make("CoverGroup" + i, x, z);
            covers.Add(Cover("Cover" + i, x, z, group));
            covers[i].AddComponent<CoverStatus>();
            texts.Add(Make("CoverText" + i, x, z, group).AddComponent<TextMesh>());
            Make("CoverMarker" + i, x, z, group).AddComponent<MeshRenderer>().enabled = false;
        }
        var game = Manager("Game");
        var tutorial = game.AddComponent<Tutorial>();
        (tutorial.Cover0, tutorial.Cover1, tutorial.Cover2, tutorial.Cover3) = (covers[0], covers[1], covers[2], covers[3]);
        (tutorial.Cover0Text, tutorial.Cover1Text, tutorial.Cover2Text, tutorial.Cover3Text) = (texts[0], texts[1], texts[2], texts[3]);
        (tutorial.TutorialPanel, tutorial.ControlCanvas) = (Make("TutorialPanel"), controls);
        // The tutorial enemy starts inactive, so it takes no part in frames until the tutorial
        // shows it.
        tutorial.Enemy = Make("Enemy", 0, 15, active: false);
        (tutorial.proceedButton, tutorial.shootButton) = (Make("ProceedButton"), Make("ShootButton"));
        tutorial.weaponChangeButton = Make("WeaponChangeButton");
        // Each name is a public field of Tutorial, filled by reflection with an inactive object of
        // the same name.
        foreach (var message in new[] { "TakeCoverText", "TakeCoverMSGText", "ShootText", "AimText", "SecondCoverText", "ChangeWeaponText", "eliminateEnemyText" })
        {
            typeof(Tutorial).GetField(message).SetValue(tutorial, Make(message, active: false));
        }
        // The tutorial enemy is the only one passed to the pause, so it is the only enemy given an
        // Animator.
        Pause(game, player, controls, tutorial.Enemy);
        Completion(game, controls);
    }
}
