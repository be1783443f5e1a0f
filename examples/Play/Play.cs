// Does Unity's part: builds the scene the scripts expect, runs frames, turns commands into clicks and keys.
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using TMPro;
using UnityEditor;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using static System.Reflection.BindingFlags;
using Object = UnityEngine.Object;

/// <summary>
/// Only the editor commands (readme, section, editor, menu, inspect and tutorial) touch the
/// in-memory asset, selection and session stores. Every other command works on the objects the
/// constructor builds.
/// </summary>
public class Play
{
    public ColorPicker Picker;
    /// <summary>
    /// Marker is the picker's selectedImage. Preview shares its GameObject with the Button and
    /// SpriteRenderer that every colour changer is also given.
    /// </summary>
    public Image Marker, Preview;
    public Image[] Swatches;
    public InputField NameField;
    public UIManager UI;
    public _NetworkManager Network;
    /// <summary>
    /// Stays false until LoadEditor first runs. After that, static constructors are called
    /// directly, since the runtime runs each one only once.
    /// </summary>
    static bool editorLoaded;

    public static void Main(string[] args)
    {
        // The first command runs one frame, so Start has run on every object before any input
        // arrives. Reading stops when ReadLine returns null at end of input.
        var play = new Play(args.Contains("--server"));
        for (var line = "frames 1"; line != null; line = Console.ReadLine())
            play.Do(line);
    }

    /// <summary>
    /// FindObjectsOfType skips inactive objects, so the inactive player template never counts. This
    /// is null until an owned player has been spawned.
    /// </summary>
    public Movements Local => Object.FindObjectsOfType<Movements>().FirstOrDefault(m => m.hasAuthority);

    public Play(bool serverBuild)
    {
        // Layer 8 matches the 1 << 8 mask given to Movements, so its ground check can hit this
        // box. The box sits at the origin and is 1 high, so its top face is at y 0.5.
        new GameObject("Ground") { layer = 8 }.AddComponent<BoxCollider2D>().size = new Vector2(40, 1);
        new GameObject("ColorHolder").AddComponent<ColorHolder>();
        var audio = new GameObject("Audio");
        // AddComponent has already woken the AudioManager before Set fills its fields, so Awake
        // sees them unset. There is one entry for each AudioName value n, with volume (n+1)/4 and
        // pitch 1 + n/2: n 0 gives 0.25 and 1, and n 1 gives 0.5 and 1.5.
        Set(audio.AddComponent<AudioManager>(), "MainaudioSource", audio.AddComponent<AudioSource>(), "audioEntities", Enum.GetValues<AudioManager.AudioName>()
            .Select(n => new AudioEntity { audioName = n, AudioClip = new AudioClip { name = n.ToString() }, Volume = ((int)n + 1) / 4f, Picth = 1 + (int)n / 2f }).ToList());

        var menu = new GameObject("Menu");
        Picker = menu.AddComponent<ColorPicker>();
        Set(Picker, "selectedImage", Marker = new GameObject("Marker").AddComponent<Image>());
        // Swatch i sits at x = 2i, y = -3. Index 0 is red, 1 green and 2 blue, and this index is
        // the number the color command takes.
        Swatches = new[] { Color.red, Color.green, new Color(0, 0, 1, 1) }.Select((color, i) =>
        {
            var swatch = new GameObject("Swatch").AddComponent<Image>();
            (swatch.color, swatch.transform.position) = (color, new Vector3(i * 2, -3));
            return swatch;
        }).ToArray();
        NameField = menu.AddComponent<InputField>();
        UI = menu.AddComponent<UIManager>();

        var preview = new GameObject("Preview");
        Preview = preview.AddComponent<Image>();
        var (button, sprite) = (preview.AddComponent<Button>(), preview.AddComponent<SpriteRenderer>());
        // Each _Type value gets its own changer, and every changer is wired to the same Image,
        // Button and SpriteRenderer.
        foreach (var type in Enum.GetValues<SlelectedColorChanger._Type>())
        {
            var changer = preview.AddComponent<SlelectedColorChanger>();
            (changer.type, changer.image, changer.Btn, changer.sprite) = (type, Preview, button, sprite);
        }

        Network = new GameObject("NetworkManager").AddComponent<_NetworkManager>();
        // ServerBuild is set after AddComponent, so Awake of the manager ran while the field still
        // held false.
        Set(Network, "ServerBuild", serverBuild);
        // The template stays in the scene, inactive. Players are copies of it made by Instantiate
        // and activated by Spawn.
        Network.playerPrefab = Player();
    }

    static GameObject Player()
    {
        var player = new GameObject("Player");
        // The template is made inactive before any component is added, so no Awake runs on it.
        // Each copy's Awake runs when Spawn activates that copy.
        player.SetActive(false);
        // With a box 1 high, the bottom starts at y 2.5, which is 2 above the ground's top at 0.5.
        player.transform.position = new Vector3(0, 3);
        player.AddComponent<Rigidbody2D>();
        player.AddComponent<BoxCollider2D>().size = new Vector2(1, 1);
        // Sprite is created as the first child, so GetChild(0) in Do finds its SpriteRenderer.
        Child(player, "Sprite").AddComponent<SpriteRenderer>();
        var nameTag = Child(player, "NameTag");
        var parts = nameTag.AddComponent<playername>();
        (parts.colorimage, parts.textname) = (nameTag.AddComponent<Image>(), nameTag.AddComponent<TMP_Text>());
        // Values go in as name/value pairs. layerMask 1 << 8 selects only the ground's layer.
        Set(player.AddComponent<Movements>(), "v_MovementSpeed", 250f, "JumpPower", 8f, "RequestTime", .2f, "ChekerOffset", new Vector3(0, .5f),
            "BoxSize", new Vector2(.9f, .1f), "Dis", .1f, "layerMask", (LayerMask)(1 << 8), "NameUITransform", nameTag.transform, "Offset", new Vector3(0, -1));
        var camera = Child(player, "Camera").AddComponent<FollowThePlayer>();
        camera.Player = player.transform;
        Set(camera, "Offset", new Vector3(0, 0, 10));
        return player;
    }

    static GameObject Child(GameObject parent, string name)
    {
        var child = new GameObject(name);
        // Setting the parent puts the child in the player's Tree, so Instantiate copies it with
        // the player and its activeness follows the player's.
        child.transform.parent = parent.transform;
        return child;
    }

    // Sets private serialized fields as Unity's scene loading does.
    static void Set(object target, params object[] fieldsAndValues)
    {
        // Arguments come in pairs of field name and value. Each field must be declared on the
        // target's own class, and an unknown name or an odd count throws.
        for (var i = 0; i < fieldsAndValues.Length; i += 2)
            target.GetType().GetField((string)fieldsAndValues[i], Instance | NonPublic).SetValue(target, fieldsAndValues[i + 1]);
    }

    public void Do(string line)
    {
        // arg is everything after the first space, inner spaces kept, so "name Ann Lee" gives "Ann
        // Lee".
        var arg = line.Contains(' ') ? line[(line.IndexOf(' ') + 1)..] : "";
        // Looked up again for every command. It is null until a readme command has created the
        // asset, and the section command depends on it.
        var readme = (Readme)AssetDatabase.LoadMainAssetAtPath("Assets/Readme.asset");
        // Game commands break out of the switch, then one frame runs and the state is printed.
        // Editor commands return at once, with no frame.
        switch (line.Split(' ')[0])
        {
            case "color": Picker.PickColor(Swatches[int.Parse(arg)]); break;
            case "hover": UI.HoverOverColor(); break;
            case "name": NameField.text = arg; Picker.SaveText(NameField); break;
            case "host": UI.StartHost(); break;
            case "server": UI.StartServerButton(); break;
            case "join": UI.JoinClient(); break;
            case "disconnect": UI.DisconnectButton(); break;
            case "friend": Network.Spawn(Object.Instantiate(Network.playerPrefab), false); break;
            // The value is put where the Move action reads it. OnMove itself is given a default
            // context.
            case "move": InputAction.device["Move"] = new Vector2(float.Parse(arg), 0); Local?.OnMove(default); break;
            case "jump": Local?.OnJump(new InputAction.CallbackContext { started = true }); break;
            // Runs N - 1 frames here and the last one after the switch, so "frames 10" runs 10 in
            // all and "frames 1" runs only the final frame.
            case "frames": PlayerLoop.Run(int.Parse(arg) - 1); break;
            // Calls the private gizmo method on the local player directly. Like every case that
            // returns, it prints no state.
            case "gizmos": typeof(Movements).GetMethod("OnDrawGizmos", Instance | NonPublic).Invoke(Local, null); return;
            case "readme": AssetDatabase.CreateAsset(new Readme { title = arg, sections = new Readme.Section[0] }, "Assets/Readme.asset"); return;
            case "section":
                var s = arg.Split('|');
                // The argument needs four |-separated parts: heading, text, link text and url. The
                // array is rebuilt with the new section at its end.
                readme.sections = readme.sections.Append(new Readme.Section { heading = s[0], text = s[1], linkText = s[2], url = s[3] }).ToArray();
                return;
            case "editor":
                LoadEditor();
                Console.WriteLine($"Selected: {string.Join(", ", Selection.objects.Select(o => o.name))}; loadedLayout {readme?.loadedLayout}");
                return;
            // Invokes the single static non-public method of ReadmeEditor that carries MenuItem.
            // Single throws unless exactly one such method exists.
            case "menu": typeof(ReadmeEditor).GetMethods(Static | NonPublic).Single(m => m.IsDefined(typeof(MenuItem))).Invoke(null, null); return;
            case "inspect":
                // GUI.Button returns true only for the label equal to this value, so "inspect
                // Docs" clicks the Docs button.
                GUI.clicked = arg;
                // The inspector targets the one selected object, as left by the menu or editor
                // command. Any other selection count makes Single throw.
                var inspector = new ReadmeEditor { target = Selection.objects.Single() };
                inspector.DrawHeader();
                inspector.OnInspectorGUI();
                return;
            case "tutorial": ReadmeEditor.ShowTutorial(); return;
            default: Console.WriteLine("Unknown command: " + line); return;
        }
        PlayerLoop.Run(1);
        Console.WriteLine("Preview " + Preview.color);
        if (Local is Movements player)
        {
            var nameTag = player.GetNameUIGameObject().transform;
            // The camera is found by its Player field rather than through the hierarchy.
            Console.WriteLine($"{player.tag} at {player.transform.position}, colour {player.transform.GetChild(0).GetComponent<SpriteRenderer>().color}; name tag \"{nameTag.GetComponent<TMP_Text>().text}\" at {nameTag.position}; "
                + $"camera at {Object.FindObjectsOfType<FollowThePlayer>().First(f => f.Player == player.transform).transform.position}");
        }
    }

    // As after each domain reload: the InitializeOnLoad static constructors run, then the delayed calls.
    static unsafe void LoadEditor()
    {
        // Scans only the assembly that holds Readme. The first run uses RunClassConstructor, which
        // the runtime honours once per type, so later runs call each type initializer through its
        // function pointer to run it again.
        foreach (var type in typeof(Readme).Assembly.GetTypes().Where(t => t.IsDefined(typeof(InitializeOnLoadAttribute))))
            if (editorLoaded)
                ((delegate*<void>)type.TypeInitializer.MethodHandle.GetFunctionPointer())();
            else
                RuntimeHelpers.RunClassConstructor(type.TypeHandle);
        editorLoaded = true;
        // delayCall is cleared before the calls are invoked, so each queued call runs once, and
        // calls added while they run wait for the next load.
        var delayed = EditorApplication.delayCall;
        EditorApplication.delayCall = null;
        delayed?.Invoke();
    }
}
