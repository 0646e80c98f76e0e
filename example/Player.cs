// The Player: does the Unity player's part for the scripts on the engine stand-in (stubs/UnityEngine).
// It builds the scenes and prefabs, runs the frames and reads one command a line (see README.md).
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Player
{
    /// <summary>
    /// Non-public instance members are included, so "menu" and "set" also reach private methods,
    /// fields and properties; static members are never matched.
    /// </summary>
    const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
    /// <summary>
    /// Build runs once per process, so a later Run keeps the prefabs and scene builders registered
    /// by the first.
    /// </summary>
    static bool built;

    public static void Main() => Run(Console.In);

    public static void Run(TextReader input)
    {
        if (!built) Build();
        built = true;
        // Quit is cleared so a Run after one that ended by quitting still reads input; Load then
        // destroys any scene left from before.
        Engine.Quit = false;
        Engine.Load("Login");
        // Reading stops at end of input or once a frame has set Engine.Quit, for example through
        // Application.Quit.
        for (string line; !Engine.Quit && (line = input.ReadLine()) != null;)
        {
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // A failing command, such as an unknown object or a bad number, prints only its
            // message and the next line is read; blank lines are skipped.
            try { if (words.Length > 0) Command(words); }
            catch (Exception e) { Console.WriteLine(e.Message); }
        }
    }

    static void Command(string[] w)
    {
        // Commands that end in break get one frame (below), so scripts see the input in that frame
        // before Frame clears keys, mouse-down flags, scroll and the GUI label; commands that
        // return run no frame.
        switch (w[0])
        {
            case "frame": Frames(w.Length > 1 ? int.Parse(w[1]) : 1); return;
            // click and down first put the mouse on the object's position; enter and exit leave
            // the mouse where it is.
            case "click": Send<IPointerClickHandler>(Pointed(w[1]), h => h.OnPointerClick(new PointerEventData())); break;
            case "down": Send<IPointerDownHandler>(Pointed(w[1]), h => h.OnPointerDown(new PointerEventData())); break;
            case "enter": Send<IPointerEnterHandler>(Find(w[1]), h => h.OnPointerEnter(new PointerEventData())); break;
            case "exit": Send<IPointerExitHandler>(Find(w[1]), h => h.OnPointerExit(new PointerEventData())); break;
            case "drag":
                // "drag NAME X Y": the object is found before the mouse moves, and the drag
                // handlers get the new position.
                var dragged = Find(w[1]);
                Mouse(w[2], w[3]);
                Send<IDragHandler>(dragged, h => h.OnDrag(new PointerEventData()));
                break;
            case "mouse":
                Mouse(w[2], w[3]);
                // "mouse BUTTON X Y": down lasts one frame, held lasts until "release"; a button
                // other than 0, 1 or 2 throws and only the message is printed.
                Engine.MouseDown[int.Parse(w[1])] = Engine.MouseHeld[int.Parse(w[1])] = true;
                break;
            case "move": Mouse(w[1], w[2]); break;
            case "release": Engine.MouseHeld[int.Parse(w[1])] = false; break;
            // The word is a KeyCode name, as in "key Escape".
            case "key": Engine.Keys.Add(Enum.Parse<KeyCode>(w[1])); break;
            case "scroll": Engine.Scroll = F(w[1]); break;
            // The label may hold spaces; GUILayout.Button with exactly that label is true during
            // the next frame.
            case "gui": Engine.Gui = Rest(w, 1); break;
            case "menu":
                // "menu NAME TYPE LABEL": the label is the remaining words joined by single
                // spaces, so a menu item containing two spaces in a row never matches.
                var c = Component(Find(w[1]), w[2]);
                var item = c.GetType().GetMethods(Members).FirstOrDefault(m => m.GetCustomAttribute<ContextMenu>()?.menuItem == Rest(w, 3))
                    ?? throw new ArgumentException("no context menu item " + Rest(w, 3));
                // DoNotWrapExceptions lets the script's own exception be logged instead of a
                // TargetInvocationException, and the frame still follows.
                Engine.Call(() => item.Invoke(c, BindingFlags.DoNotWrapExceptions, null, null, null));
                break;
            case "scene": SceneManager.LoadScene(Rest(w, 1)); break;
            // new, add, set and dump only change or show state; Start of any added script runs in
            // the next frame.
            case "new": New(w[1], w.Length > 2 ? Find(w[2]) : null, false); return;
            case "add": Find(w[1]).AddComponent(Type(w[2])); return;
            case "set": Set(w); return;
            case "dump":
                if (w.Length > 1) Dump(Find(w[1]), "");
                else
                {
                    Console.WriteLine("scene " + Engine.SceneName);
                    // Only root objects are passed, since Dump already prints each child under its
                    // parent.
                    foreach (var g in Engine.Scene().Where(g => g.transform.parent == null)) Dump(g, "");
                }
                return;
            default: Console.WriteLine("unknown command: " + w[0]); return;
        }
        Frames(1);
    }

    static void Frames(int n)
    {
        // Stops early when a frame sets Quit.
        for (int i = 0; i < n && !Engine.Quit; i++) Engine.Frame();
    }

    static string Rest(string[] w, int from) => string.Join(" ", w.Skip(from));
    /// <summary>
    /// Invariant culture, so "0.5" parses the same on every locale.
    /// </summary>
    static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);
    /// <summary>
    /// z is left at 0.
    /// </summary>
    static void Mouse(string x, string y) => Input.mousePosition = new Vector3(F(x), F(y));

    // NAME#N is the N-th active object of that name, in creation order; else as GameObject.Find.
    static GameObject Find(string name)
    {
        // The last '#' splits the name, and N counts from zero: "Line#2" is the third active
        // "Line". An N past the end gives null and throws below; a non-number after '#' throws a
        // FormatException.
        var hash = name.LastIndexOf('#');
        var g = hash < 0 ? GameObject.Find(name)
            : Engine.Scene().Where(o => o.activeInHierarchy && o.name == name[..hash]).ElementAtOrDefault(int.Parse(name[(hash + 1)..]));
        return g ?? throw new ArgumentException("no object " + name);
    }

    // The mouse to the object's position.
    static GameObject Pointed(string name)
    {
        var g = Find(name);
        // Handlers that read Input.mousePosition then see the object's position.
        Input.mousePosition = g.transform.position;
        return g;
    }

    static void Send<T>(GameObject g, Action<T> call)
    {
        // Every component implementing T gets the call, each inside Engine.Call, so one handler
        // throwing does not stop the rest.
        foreach (var handler in g.GetComponents<T>()) Engine.Call(() => call(handler));
    }

    /// <summary>
    /// A full type name is looked up in the scripts' assembly first, then the first Component type
    /// with that simple name in the assembly that defines GameObject.
    /// </summary>
    static Type Type(string name) =>
        typeof(inputI).Assembly.GetType(name)
        ?? typeof(GameObject).Assembly.GetTypes().FirstOrDefault(t => t.Name == name && typeof(Component).IsAssignableFrom(t))
        ?? throw new ArgumentException("no component " + name);

    static Component Component(GameObject g, string type) => g.GetComponent(Type(type)) ?? throw new ArgumentException($"no {type} on {g.name}");

    static void Set(string[] w)
    {
        var g = Find(w[1]);
        // "set NAME TYPE MEMBER VALUE": TYPE "GameObject" targets the object itself, and a field
        // wins over a property of the same name.
        object target = w[2] == "GameObject" ? g : Component(g, w[2]);
        var field = target.GetType().GetField(w[3], Members);
        var property = target.GetType().GetProperty(w[3], Members);
        if (field != null) field.SetValue(target, Parse(Rest(w, 4), field.FieldType));
        else if (property != null) property.SetValue(target, Parse(Rest(w, 4), property.PropertyType));
        else throw new ArgumentException($"no member {w[3]} on {w[2]}");
    }

    static object Parse(string s, Type type)
    {
        // Vector3 and Color take comma-separated numbers, as in "1,0,0"; a Color with three
        // numbers gets alpha 1, and a Vector3 with fewer than three throws.
        var n = type == typeof(Vector3) || type == typeof(Color) ? s.Split(',').Select(F).ToArray() : null;
        return type == typeof(string) ? s
            : type == typeof(bool) ? bool.Parse(s)
            : type == typeof(int) ? int.Parse(s)
            : type == typeof(float) ? F(s)
            : type == typeof(Vector3) ? new Vector3(n[0], n[1], n[2])
            : type == typeof(Color) ? new Color(n[0], n[1], n[2], n.Length > 3 ? n[3] : 1)
            : type == typeof(GameObject) ? Find(s)
            : Component(Find(s), type.Name);
    }

    static void Dump(GameObject g, string indent)
    {
        var t = g.transform;
        // The object line shows the object's own active flag, its tag unless Untagged, world
        // position and rotation, and local scale.
        Console.WriteLine($"{indent}{g.name}{(g.activeSelf ? "" : " (inactive)")}{(g.tag == "Untagged" ? "" : " tag=" + g.tag)} position={t.position} rotation={t.rotation} scale={t.localScale}");
        foreach (var c in g.GetComponents<Component>())
            if (c.GetType() != typeof(Transform)) Console.WriteLine($"{indent}  + {c.GetType().Name}{State(c)}");
        for (int i = 0; i < t.childCount; i++) Dump(t.GetChild(i).gameObject, indent + "  ");
    }

    /// <summary>
    /// The first matching case wins; a component matching none prints only its type name.
    /// </summary>
    static string State(Component c) => c switch
    {
        RectTransform x => $" anchoredPosition={x.anchoredPosition} sizeDelta={x.sizeDelta}",
        Text x => $" text={x.text} color={x.color}",
        Graphic x => $" color={x.color}",
        InputField x => $" text={x.text}",
        Toggle x => $" isOn={x.isOn}",
        Slider x => $" value={x.value}",
        LineRenderer x => $" positions={string.Join(" ", Enumerable.Range(0, x.positionCount).Select(x.GetPosition))} color={x.material.color}",
        Renderer x => $" color={x.material.color}" + (x.material.IsKeywordEnabled("_EMISSION") ? $" emission={x.material.GetColor("_EmissionColor")}" : ""),
        Camera x => $" fieldOfView={x.fieldOfView} forward={x.transform.forward}",
        _ => ""
    };

    /// <summary>
    /// ui goes to the GameObject constructor; the "new" command and the non-UI objects of the
    /// scenes pass false.
    /// </summary>
    static GameObject New(string name, GameObject parent = null, bool ui = true)
    {
        var g = new GameObject(name, ui);
        // worldPositionStays is false, so local values are kept; a null parent leaves a root
        // object.
        g.transform.SetParent(parent?.transform, false);
        return g;
    }

    static GameObject Canvas()
    {
        var canvas = New("Canvas");
        canvas.transform.position = new Vector3(Camera.ScreenWidth / 2, Camera.ScreenHeight / 2);
        canvas.AddComponent<Canvas>();
        return canvas;
    }

    // A toggle: Toggle > Background (Image) > Checkmark (Image), and Label (Text).
    static GameObject Toggle(string name, GameObject parent = null)
    {
        var toggle = New(name, parent);
        toggle.AddComponent<Toggle>();
        var background = New("Background", toggle);
        background.AddComponent<Image>();
        New("Checkmark", background).AddComponent<Image>();
        New("Label", toggle).AddComponent<Text>();
        return toggle;
    }

    static GameObject GraphsToggle(string name, GameObject parent = null)
    {
        var toggle = Toggle(name, parent);
        toggle.transform.Find("Label").gameObject.AddComponent<LineColor>();
        return toggle;
    }

    static void Build()
    {
        // Each load runs the builder again, so every scene load makes fresh objects.
        Engine.Scenes["Login"] = Login;
        Engine.Scenes["Scenes/SampleScene"] = SampleScene;
        // Engine.Prefab returns the same object, so components added after it belong to the
        // registered prefab.
        Engine.Prefab("genb", Toggle("genb")).AddComponent<state>();
        Engine.Prefab("GraphsToggle", GraphsToggle("GraphsToggle"));
        var contents = Engine.Prefab("Contents", New("Contents"));
        contents.AddComponent<contentdata>();
        contents.AddComponent<DragDrop>();
        var button = New("Button", contents);
        button.AddComponent<Button>();
        button.AddComponent<parentDragDrop>();
        New("Text", button).AddComponent<Text>();
        var anker = New("anker", contents);
        anker.AddComponent<Button>();
        anker.AddComponent<buttonOn>();
        anker.AddComponent<GenIm>();
        var guideLine = Engine.Prefab("GuideLine", New("GuideLine"));
        guideLine.AddComponent<Image>();
        guideLine.AddComponent<moveImage>();
        Engine.Prefab("Line", New("Line", null, false)).AddComponent<LineRenderer>();
        Engine.Prefab("Sphere", GameObject.CreatePrimitive(PrimitiveType.Sphere));
    }

    static void Login()
    {
        var canvas = Canvas();
        var name = New("Name", canvas).AddComponent<InputField>();
        var password = New("Password", canvas).AddComponent<InputField>();
        var login = New("Login", canvas);
        login.AddComponent<Button>();
        var input = login.AddComponent<inputI>();
        input.nameField = name;
        input.passField = password;
        // Each scene needs its own GameDerector, because loading a scene destroys every object of
        // the one before.
        New("GameDerector", null, false).AddComponent<GameDerector>();
    }

    static void SampleScene()
    {
        var objGen = New("ObjGen", null, false);
        // TESTOBJGEN's text field is given a Text on the same object.
        objGen.AddComponent<TESTOBJGEN>().text = objGen.AddComponent<Text>();
        New("ToggleGen", null, false).AddComponent<ToggleGen>();
        var select = New("SelectGraph");
        select.tag = "SelectGraph";
        select.AddComponent<Button>();
        var selectGraph = select.AddComponent<SelectGraph>();
        New("LineGen", null, false).AddComponent<LineGen>();
        New("Viewer", null, false).AddComponent<Viewer>();
        New("GameDerector", null, false).AddComponent<GameDerector>();
        var camera = New("Camera", null, false);
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        var brain = New("BRAINPos", null, false);
        New("BRAIN", brain, false);
        New("AtlasBRAIN", brain, false);
        var canvas = Canvas();
        canvas.AddComponent<CanvasOn>();
        canvas.AddComponent<ImageController>();
        New("Slider", canvas).AddComponent<Slider>();
        var axes = New("Axes", canvas);
        var axesGroup = axes.AddComponent<ToggleGroup>();
        // The three axis toggles share one ToggleGroup.
        foreach (var axis in new[] { "x", "y", "z" }) New(axis, axes).AddComponent<Toggle>().group = axesGroup;
        New("ChengeView", canvas).AddComponent<Toggle>();
        New("ThisTarget", canvas).AddComponent<Text>();
        selectGraph.GraphnameField = New("GraphName", canvas).AddComponent<InputField>();
        var scrollView = New("ScrollView", canvas);
        scrollView.tag = "ScrollView";
        scrollView.AddComponent<mouseOver>();
        New("ScrollContent", scrollView).tag = "ScrollContent";
        New("Sub", canvas).tag = "Sub";
        var graphs = New("SelectGraphs", canvas);
        graphs.tag = "SelectGraphs";
        var defaultGraph = GraphsToggle("DefaultGraph", graphs);
        defaultGraph.tag = "DefaultGraph";
        var toggle = defaultGraph.GetComponent<Toggle>();
        toggle.group = graphs.AddComponent<ToggleGroup>();
        // The default graph starts selected, drawn in red.
        toggle.isOn = true;
        defaultGraph.GetComponentInChildren<LineColor>().color = Color.red;
        select.transform.SetParent(canvas.transform);
    }
}
