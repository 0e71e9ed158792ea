// The engine's part of the game: registers the scenes "pig" and "fly", builds each in code as its
// scene file would hold it, and turns the player's typed input into touches, tilt and time.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using iGUI;
using UnityEngine;

public static class Game
{
    /// <summary>
    /// The moving body, set last in each build (the Animal in the pen, the AnimalRun in the run);
    /// Touch measures from it and sends it the contact message.
    /// </summary>
    static MonoBehaviour mover;
    /// <summary>
    /// Set only by BuildPen; while its passive flag is true, Pick refuses every label.
    /// </summary>
    static iGUIContainer packs;

    /// <summary>
    /// LoadLevel only records the name, so the Frame after it runs the pen's builder and then Awake
    /// and Start for the new behaviours; scenes must be registered by then.
    /// </summary>
    public static void Start()
    {
        Engine.Reset();
        Engine.Register("pig", BuildPen);
        Engine.Register("fly", BuildRun);
        Application.LoadLevel("pig");
        Engine.Frame();
    }

    /// <summary>
    /// Scene-changing commands get one frame afterwards so callbacks, Update and coroutines react;
    /// wait runs its own frames and show only reads, so both return early.
    /// </summary>
    public static void Do(string line)
    {
        // Splits at the first space: "type searchTextBox a b" gives "type" and "searchTextBox a
        // b", which Type splits again; a blank line leaves the command "".
        var words = line.Trim().Split(' ', 2);
        var rest = words.Length > 1 ? words[1].Trim() : "";
        switch (words[0])
        {
            case "click": Click(rest); break;
            case "type": Type(rest); break;
            case "pick": Pick(rest); break;
            // Sets only the x tilt; text that isn't a number throws FormatException out of Do.
            case "tilt": Input.acceleration = new Vector3(float.Parse(rest, CultureInfo.InvariantCulture), 0, 0); break;
            case "touch": Touch(rest); break;
            // Engine.Run rounds to whole 0.02-second frames: "wait 1" runs 50, "wait 0.005" none.
            case "wait": Engine.Run(float.Parse(rest, CultureInfo.InvariantCulture)); return;
            case "show": Show(rest); return;
            case "": return;
            default: Console.WriteLine($"unknown command {words[0]}"); return;
        }
        Engine.Frame();
    }

    static void Click(string name)
    {
        var go = GameObject.Find(name);
        // The pattern matches only an existing UIButton that is disabled; inactive objects and
        // missing names fail Find, while objects without a UIButton stay clickable.
        if (go == null || go.GetComponent<UIButton>() is { isEnabled: false })
        {
            Console.WriteLine($"{name} can't be touched now");
            return;
        }
        Console.WriteLine($"> touched {name}");
        // Press, release, then click imitates a tap; with no listener the touch is reported but
        // nothing runs.
        var listener = go.GetComponent<UIEventListener>();
        listener?.onPress?.Invoke(go, true);
        listener?.onPress?.Invoke(go, false);
        listener?.onClick?.Invoke(go);
    }

    static void Type(string rest)
    {
        var parts = rest.Split(' ', 2);
        var box = GameObject.Find(parts[0])?.GetComponent<UILabel>();
        if (box == null) Console.WriteLine($"{parts[0]} can't be typed into now");
        else box.text = parts.Length > 1 ? parts[1] : "";
    }

    static void Pick(string label)
    {
        // The first active iGUIButton in creation order whose label text equals LABEL exactly.
        var button = Engine.objects.Select(o => o.GetComponent<iGUIButton>())
            .FirstOrDefault(b => b != null && b.gameObject.activeInHierarchy && b.label.text == label);
        if (button == null || packs.passive)
        {
            Console.WriteLine($"{label} can't be picked now");
            return;
        }
        Console.WriteLine($"> picked {label}");
        // Invoked directly, without the press steps Click sends.
        button.clickCallback(button);
    }

    /// <summary>The physics engine's part: a contact between the moving body and the nearest active NAME.</summary>
    static void Touch(string name)
    {
        // OrderBy is stable, so among equally near objects the earliest created wins; an object
        // with the name but no Collider counts as absent.
        var other = Engine.objects.Where(o => o.name == name && o.activeInHierarchy)
            .OrderBy(o => Vector3.Distance(o.transform.position, mover.transform.position)).FirstOrDefault();
        var hit = other?.GetComponent<Collider>();
        if (hit == null)
        {
            Console.WriteLine($"no {name} to touch");
            return;
        }
        Console.WriteLine($"> {mover.name} touches {name}");
        // Only the mover gets a message, called by method name through Engine.Send; the touched
        // object gets none.
        if (hit.isTrigger) Engine.Send(mover, "OnTriggerEnter", hit);
        else Engine.Send(mover, "OnCollisionEnter", new Collision { collider = hit, gameObject = other });
    }

    static void Show(string name)
    {
        // false sorts first, so an active object wins and a hidden one is shown only when no
        // active one has the name.
        var go = Engine.objects.Where(o => o.name == name).OrderBy(o => !o.activeInHierarchy).FirstOrDefault();
        if (go == null)
        {
            Console.WriteLine($"no {name} here");
            return;
        }
        var text = $"{name}: {(go.activeInHierarchy ? "shown" : "hidden")}, at {go.transform.position}, facing {go.transform.forward}";
        if (go.GetComponent<UILabel>() is UILabel label) text += $", text \"{label.text}\"";
        if (go.GetComponent<UIButton>() is UIButton button) text += button.isEnabled ? ", enabled" : ", disabled";
        if (go.GetComponent<Animation>() is { isPlaying: true }) text += ", animating";
        if (go.GetComponent<iGUIElement>() is iGUIElement element) text += $", opacity {element.opacity:0.##}";
        if ((go.renderer?.material.mainTexture ?? go.GetComponent<iGUIElement>()?.label.image) is Texture texture)
            text += $", texture {texture.name} {texture.width}x{texture.height}";
        Console.WriteLine(text);
    }

    /// <summary>
    /// The GameObject constructor registers the object in Engine.objects; parts are added in the
    /// given order.
    /// </summary>
    static GameObject Obj(string name, GameObject parent = null, params Type[] parts)
    {
        var go = new GameObject(name);
        go.transform.parent = parent?.transform;
        foreach (var part in parts) go.AddComponent(part);
        return go;
    }

    static GameObject Hidden(GameObject go)
    {
        go.SetActive(false);
        return go;
    }

    static GameObject Window(string name, params string[] buttons)
    {
        var window = Hidden(Obj(name));
        foreach (var button in buttons) Obj(button, window, typeof(UIButton));
        return window;
    }

    static void Labels(GameObject parent, params string[] names)
    {
        foreach (var name in names) Obj(name, parent, typeof(UILabel));
    }

    static GameObject Solid(string name, GameObject parent, Vector3 at, Vector3 size, bool trigger)
    {
        var go = Obj(name, parent, typeof(Collider));
        go.transform.position = at;
        go.GetComponent<Collider>().size = size;
        go.GetComponent<Collider>().isTrigger = trigger;
        return go;
    }

    /// <summary>
    /// Unlike Find, hidden objects count; First throws InvalidOperationException when no object has
    /// the name.
    /// </summary>
    static GameObject Named(string name) => Engine.objects.First(o => o.name == name);

    static Texture2D Blank(string name) => new Texture2D(64, 32) { name = name };

    /// <summary>
    /// True only for strict descendants; a root is never under itself.
    /// </summary>
    static bool Under(GameObject go, GameObject root) =>
        go.transform.parent != null && (go.transform.parent.gameObject == root || Under(go.transform.parent.gameObject, root));

    /// <summary>Fills each empty public field from the object named after it, the behaviour's own children first.</summary>
    static void Wire(MonoBehaviour script)
    {
        // Fields already set are kept, so assignments before Wire (fenceCollider, help, animRun)
        // win over lookups; value-type fields are never null and are skipped.
        foreach (var field in script.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance).Where(f => f.GetValue(script) == null))
        {
            // false sorts first: an object of the field's name under the script's own GameObject
            // beats the rest; prefabs are out of Engine.objects and never match.
            var named = Engine.objects.Where(o => o.name == field.Name).OrderBy(o => !Under(o, script.gameObject)).FirstOrDefault();
            var type = field.FieldType;
            // Clips and textures are made fresh and named after the field even when no object has
            // that name; other types stay null.
            object value = type == typeof(GameObject) ? named
                : type == typeof(Transform) ? named?.transform
                : type == typeof(AudioClip) ? new AudioClip { name = field.Name }
                : typeof(Texture).IsAssignableFrom(type) ? Blank(field.Name)
                : typeof(iGUIElement).IsAssignableFrom(type) ? named?.GetComponent<iGUIElement>() : null;
            if (value != null) field.SetValue(script, value);
        }
    }

    /// <summary>The pig with its wings and rider.</summary>
    static GameObject Model(GameObject parent)
    {
        var pig = Obj("pig", parent, typeof(Animation));
        Obj("pigBody", pig, typeof(SkinnedMeshRenderer)).renderer.material.mainTexture = Blank("pig");
        Obj("wings", parent, typeof(Animation));
        var steve = Obj("steve", parent, typeof(SkinnedMeshRenderer));
        steve.renderer.material.mainTexture = Blank("steve");
        return steve;
    }

    static T Camera<T>(Vector3 at) where T : MonoBehaviour
    {
        var camera = Obj("Main Camera", null, typeof(Camera), typeof(AudioSource), typeof(T));
        camera.tag = "MainCamera";
        camera.transform.position = at;
        camera.GetComponent<AudioSource>().clip = new AudioClip { name = "music" };
        return camera.GetComponent<T>();
    }

    static void MenuAndHelp()
    {
        // Wiring waits until helpWindow exists, so both scripts' name lookups can reach every
        // object made here.
        var menu = Obj("Menu", null, typeof(Menu));
        var panel = Hidden(Obj("menuPanel", menu));
        foreach (var button in new[] { "contactButton", "moreAppsButton", "helpButton", "closeButton" }) Obj(button, panel, typeof(UIButton));
        var help = Window("helpWindow", "closeButton").AddComponent<MyHelp>();
        Wire(menu.GetComponent<Menu>());
        Wire(help);
    }

    static void BuildPen()
    {
        var animal = Obj("Animal", null, typeof(AudioSource), typeof(Animation), typeof(Animal)).GetComponent<Animal>();
        var pigObj = Obj("pigObj", animal.gameObject);
        var steve = Model(pigObj);
        // Shares steve's Material object, so a texture set through either renderer shows on both.
        Obj("body_001", steve, typeof(Renderer)).renderer.material = steve.renderer.material;
        Obj("idleHorse", animal.gameObject);
        Obj("walkHorse", animal.gameObject);
        animal.fenceCollider = Solid("Colliders", null, Vector3.zero, new Vector3(20, 4, 20), true);
        Solid("trough", null, new Vector3(4, 0, 4), new Vector3(1, 1, 1), true);
        // As a prefab it is out of Engine.objects: no Awake or Start, and Find and Wire can't see
        // it until Instantiate copies it.
        animal.skinManager = Engine.Prefab(Obj("SkinManager", null, typeof(SkinManager)));

        var ui = Obj("mainUI");
        foreach (var button in new[] { "callButton", "trickButton", "flyButton", "openMainButton", "openMenuButton" }) Obj(button, ui, typeof(UIButton));
        Window("mainWindow", "closeMainButton", "chooseAnimalButton", "chooseRiderButton", "riderCheckbox");
        Labels(Window("changeRiderSkinWindow", "closeChangeSkinButton", "searchButton", "riderLock", "defaultCowgirlButton", "defaultCowboyButton"), "searchTextBox");
        Labels(Window("changePigSkinWindow", "closeChangePigSkinButton", "searchButtonPig", "pigLock", "setDefaultSkinButton"), "pigSearchTextBox");
        Window("usernameNotFound", "closeUsernameNotFoundButton");
        Window("storeWindow");

        var root = Obj("root1", null, typeof(iGUIRoot), typeof(iGUICode_pig));
        var code = root.GetComponent<iGUICode_pig>();
        // One iGUIImage is both image1 and the fade screen; it starts transparent and disabled.
        code.image1 = animal.fadeScreen = Obj("fadeScreen", root, typeof(iGUIImage)).GetComponent<iGUIImage>();
        animal.fadeScreen.opacity = 0;
        animal.fadeScreen.setEnabled(false);
        Obj("image2", root, typeof(iGUIImage));
        code.container1 = packs = Hidden(Obj("listBoxContainer", root, typeof(iGUIContainer))).GetComponent<iGUIContainer>();
        code.listBox1 = Obj("theListBox", packs.gameObject, typeof(iGUIListBox)).GetComponent<iGUIListBox>();
        Wire(code);

        var skins = Obj("Settings", null, typeof(Skins)).GetComponent<Skins>();
        // Read once; each riderCheckbox click flips this copy and passes the new value to Skins'
        // SetRider through Engine.Send.
        bool riderOn = Skins.hasRider;
        UIEventListener.Get(Named("riderCheckbox")).onClick += go =>
        {
            riderOn = !riderOn;
            Engine.Send(skins, "SetRider", riderOn);
        };
        var camera = Camera<MyCamera>(new Vector3(0, 3, -8));
        camera.riderLookAt = steve.transform;
        camera.animalLookAt = pigObj.transform;
        MenuAndHelp();
        Wire(animal);
        Wire(skins);
        mover = animal;
    }

    static GameObject Piece(string name, params string[] parts)
    {
        var piece = Obj(name);
        // Pieces sit at the origin, so positions are also local: Floor solid at the origin,
        // 4x1x11.4; carrot a trigger at z 3; other parts 1x1x1 at z 6, a trigger only for noFloor.
        foreach (var part in parts)
            Solid(part, piece, part == "Floor" ? Vector3.zero : new Vector3(0, 1, part == "carrot" ? 3 : 6),
                part == "Floor" ? new Vector3(4, 1, 11.4f) : new Vector3(1, 1, 1), part == "carrot" || part == "noFloor");
        return piece;
    }

    static void BuildRun()
    {
        var run = Obj("runner", null, typeof(Rigidbody), typeof(AudioSource), typeof(AnimalRun)).GetComponent<AnimalRun>();
        Model(run.gameObject);
        run.transform.position = new Vector3(0, 3, 0);
        run.rigidbody.useGravity = false;
        var ui = Obj("mainUI");
        foreach (var button in new[] { "JumpButton", "openMenuButton" }) Obj(button, ui, typeof(UIButton));
        Labels(ui, "scoreObj", "carrotCountLabel");
        Hidden(Obj("startRunButton", null, typeof(UIButton)));
        Labels(Window("scoreWindow", "flyAgainButton", "backToPenButton"), "scoreDistance", "scoreCarrots", "bestDistance", "bestCarrotCount");
        MenuAndHelp();
        run.help = Named("helpWindow");
        Wire(run);
        // Must follow Wire(run), which fills wingSound when it is an empty public clip field.
        run.audio.clip = run.wingSound;
        run.audio.loop = true;
        var follow = Camera<PlayerCamera>(new Vector3(0, 4, -8));
        // Disabled, the follow camera gets no Start from Engine.Frame until something enables it.
        follow.enabled = false;
        Wire(follow);

        var track = Obj("BuildTrack", null, typeof(BuildTrack)).GetComponent<BuildTrack>();
        track.animRun = run;
        Piece("trackPiece", "Floor", "carrot");
        track.obstaclePieces = Enumerable.Range(0, 6).Select(i => Engine.Prefab(Piece("obstacle" + i, "Floor", "Obstacle"))).ToArray();
        // Child 1 is the Obstacle part (Floor is child 0); only obstacle0's is tagged tnt.
        track.obstaclePieces[0].transform.GetChild(1).gameObject.tag = "tnt";
        track.trackPiecesHarder = new[] { Engine.Prefab(Piece("harderPiece", "Floor", "noFloor")) };
        Wire(track);
        mover = run;
    }
}
