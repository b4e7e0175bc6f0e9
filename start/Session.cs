/*
 * Runs a game from text: SessionOptions.Parse turns argument words into options, and the
 * constructor points Engine.Out at a Recorder over one shared StringBuilder, prepares the save
 * folder, platform and network flag, registers prefabs and scenes, then loads the first scene. Run
 * hands each command line to Execute, which splits it with Next and dispatches to an input, lookup
 * or show method. It returns only the text added to the shared buffer since the command began.
 * Objects are looked up by name in Engine.Objects through Named, Active and Find, and Show walks
 * each shown panel with Items to print its texts, buttons, fills and tables.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The start's options: first scene, platform, device network, listing mode, save folder.
/// </summary>
public class SessionOptions
{
    /// <summary>
    /// Appended to the exception thrown for an unknown option, so a bad argument list shows the
    /// accepted form.
    /// </summary>
    public const string Usage = "options: [--scene NAME] [--android] [--no-network] [--listing] [--save DIR]";
    public string Scene = "Intro";
    public bool Android;
    public bool NoNetwork;
    public bool Listing;
    public string SaveDir;

    /// <summary>
    /// Reads the words in order; an empty list gives the defaults, with Scene "Intro". A --scene or
    /// --save that is the last word fails its when guard and reaches default, so ["--scene"] throws
    /// "unknown option --scene".
    /// </summary>
    public static SessionOptions Parse(params string[] args)
    {
        SessionOptions o = new SessionOptions();
        for (int i = 0; i < args.Length; i++)
        {
            switch (args[i])
            {
                case "--android": o.Android = true; break;
                case "--no-network": o.NoNetwork = true; break;
                case "--listing": o.Listing = true; break;
                // The ++i both reads the value and skips it, so the loop does not treat the scene
                // name as an option.
                case "--scene" when i + 1 < args.Length: o.Scene = args[++i]; break;
                case "--save" when i + 1 < args.Length: o.SaveDir = args[++i]; break;
                default: throw new ArgumentException("unknown option " + args[i] + "; " + Usage);
            }
        }
        return o;
    }
}

/// <summary>
/// Unity's part of a session: registers the scenes and prefabs, loads the first scene, then runs
/// frames and plays the user's commands. Everything the game logs goes to Engine.Out, which this
/// session records (and echoes when given a writer).
/// </summary>
public class Session
{
    public const string Commands = "commands: wait S | key K[+K] S | click [PARENT/]NAME | send OBJECT METHOD [ARG] | type OBJECT TEXT | scroll OBJECT X | swipe DX DY | show | where OBJECT | quit";
    public readonly SessionOptions Options;
    readonly StringBuilder output = new StringBuilder();

    public Session(params string[] args) : this(SessionOptions.Parse(args)) { }

    /// <summary>
    /// Engine.Out is set first, so anything written during the reset, the registration and the
    /// first scene load is recorded.
    /// </summary>
    public Session(SessionOptions options, TextWriter echo = null)
    {
        Options = options;
        Engine.Out = new Recorder(output, echo);
        // Without --save each session gets a fresh temporary folder named with a GUID in the N
        // format (32 hex digits, no hyphens). Saved state therefore does not carry over from one
        // session to the next.
        Application.persistentDataPath = options.SaveDir ?? Path.Combine(Path.GetTempPath(), "start-save-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Application.persistentDataPath);
        Engine.Reset();
        Application.platform = options.Android ? RuntimePlatform.Android : RuntimePlatform.WindowsPlayer;
        AndroidJavaObject.NetworkAvailable = !options.NoNetwork;
        Prefabs.Register(options.Listing);
        Scenes.Register();
        Engine.LoadScene(options.Scene);
    }

    /// <summary>Everything printed since the session started.</summary>
    public string Output
    {
        get { return output.ToString(); }
    }

    /// <summary>True once quit was asked for (the command or Application.Quit).</summary>
    public bool Ended
    {
        get { return Engine.QuitRequested; }
    }

    /// <summary>Runs one command line; returns what was printed meanwhile.</summary>
    public string Run(string commandLine)
    {
        // The mark is the buffer length before the command, so the result below holds only this
        // command's output.
        int mark = output.Length;
        try
        {
            // A null line becomes empty, which Execute ignores.
            Execute(commandLine ?? string.Empty);
        }
        catch (Exception e)
        {
            // A failing command, such as "wait abc", prints "error: a number is expected, not
            // 'abc'" and the session goes on.
            Print("error: " + e.Message);
        }
        // Recorder keeps text in the buffer as it is written, so this flush matters only to the
        // echo writer.
        Engine.Out.Flush();
        return output.ToString(mark, output.Length - mark);
    }

    void Print(string line)
    {
        Engine.Out.WriteLine(line);
    }

    /// <summary>
    /// Takes the first word off rest and returns it, or null when only whitespace is left. Words
    /// are split by space or tab, so "key up 2" gives "key" and leaves "up 2". A word opening with
    /// a quote runs to the next quote, so "\"My Car\" Go" gives My Car. An unmatched quote makes
    /// IndexOf return -1, so the quote stays part of an ordinary word.
    /// </summary>
    static string Next(ref string rest)
    {
        rest = rest.TrimStart();
        if (rest.Length == 0) return null;
        int end;
        string word;
        if (rest[0] == '"' && (end = rest.IndexOf('"', 1)) > 0)
        {
            word = rest.Substring(1, end - 1);
            rest = rest.Substring(end + 1);
            return word;
        }
        end = rest.IndexOfAny(new[] { ' ', '\t' });
        word = end < 0 ? rest : rest.Substring(0, end);
        rest = end < 0 ? string.Empty : rest.Substring(end + 1);
        return word;
    }

    /// <summary>
    /// Parses with the invariant culture, so "0.5" reads the same whatever the machine's locale. A
    /// missing argument arrives as null and throws the same ArgumentException, which Run prints.
    /// </summary>
    static float Number(string s)
    {
        float f;
        if (s == null || !float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out f)) throw new ArgumentException("a number is expected, not '" + s + "'");
        return f;
    }

    /// <summary>
    /// Blank lines and lines starting with # do nothing. Click and where take the whole remainder,
    /// so a name with spaces needs no quotes. Send and type take the remainder as their last
    /// argument.
    /// </summary>
    void Execute(string line)
    {
        string rest = line.Trim();
        string cmd = Next(ref rest);
        if (cmd == null || cmd.StartsWith("#")) return;
        switch (cmd)
        {
            case "wait": Engine.Run(Number(Next(ref rest))); break;
            // C# evaluates arguments left to right, so the Next calls consume words in the order
            // they are written.
            case "key": Key(Next(ref rest), Number(Next(ref rest))); break;
            case "click": Click(rest.Trim()); break;
            case "send": Send(Next(ref rest), Next(ref rest), rest.Trim()); break;
            case "type": Type(Next(ref rest), rest.Trim()); break;
            case "scroll": Scroll(Next(ref rest), Number(Next(ref rest))); break;
            case "swipe": Swipe(Number(Next(ref rest)), Number(Next(ref rest))); break;
            case "show": Show(); break;
            case "where": Where(rest.Trim()); break;
            case "quit": Engine.Quit(); break;
            case "help": Print(Commands); break;
            default: Print("unknown command '" + cmd + "'; " + Commands); break;
        }
    }

    // ---- finding objects ----

    static IEnumerable<GameObject> Named(string name)
    {
        // Matches the exact name, the name with the "(Clone)" suffix Unity gives instantiated
        // copies, or "Parent/Name" with just the direct parent. Inactive objects match too.
        return Engine.Objects.Where(g => g.name == name || g.name == name + "(Clone)" || (g.transform.parent != null && g.transform.parent.name + "/" + g.name == name));
    }

    static GameObject Active(string name)
    {
        // Gives the first match that is active in the hierarchy, or null.
        return Named(name).FirstOrDefault(g => g.activeInHierarchy);
    }

    static T Find<T>(string name) where T : Component
    {
        GameObject g = Active(name);
        // Looks on the object itself first, then in its children.
        return g == null ? null : g.GetComponent<T>() ?? g.GetComponentInChildren<T>();
    }

    // ---- input commands ----

    static readonly Dictionary<string, KeyCode> KeyNames = new Dictionary<string, KeyCode>(StringComparer.OrdinalIgnoreCase)
    {
        { "up", KeyCode.UpArrow }, { "down", KeyCode.DownArrow }, { "left", KeyCode.LeftArrow }, { "right", KeyCode.RightArrow },
        { "shift", KeyCode.LeftShift }, { "esc", KeyCode.Escape }, { "enter", KeyCode.Return },
    };

    // On a phone the same controls are the on-screen pedals of the car's mobile controller.
    static readonly Dictionary<KeyCode, string> Pedals = new Dictionary<KeyCode, string>
    {
        { KeyCode.UpArrow, "Gas" }, { KeyCode.W, "Gas" }, { KeyCode.DownArrow, "Brake" }, { KeyCode.S, "Brake" },
        { KeyCode.LeftArrow, "Left" }, { KeyCode.A, "Left" }, { KeyCode.RightArrow, "Right" }, { KeyCode.D, "Right" },
        { KeyCode.Space, "Handbrake" }, { KeyCode.LeftShift, "NOS" },
    };

    /// <summary>Holds the keys (names such as up, w, space, shift, or any KeyCode; joined by +) for
    /// S seconds; on Android a held control key also holds its on-screen pedal.</summary>
    void Key(string names, float seconds)
    {
        // Every name is resolved before any key goes down, so one bad name prints a message and
        // holds nothing. Enum.TryParse ignores case and also accepts numbers. An empty or null
        // names gives one empty word and prints "unknown key ''".
        List<KeyCode> keys = new List<KeyCode>();
        foreach (string n in (names ?? string.Empty).Split('+'))
        {
            KeyCode k;
            if (!KeyNames.TryGetValue(n, out k) && !Enum.TryParse(n, true, out k))
            {
                Print("key: unknown key '" + n + "'");
                return;
            }
            keys.Add(k);
        }
        List<RCC_UIController> pedals = new List<RCC_UIController>();
        foreach (KeyCode k in keys)
        {
            Input.SetKey(k, true);
            string pedal;
            // A pedal is the first active object with exactly the pedal's name that carries an
            // RCC_UIController.
            RCC_UIController p = Pedals.TryGetValue(k, out pedal) ? Engine.Objects.Where(g => g.name == pedal && g.activeInHierarchy)
                .Select(g => g.GetComponent<RCC_UIController>()).FirstOrDefault(c => c != null) : null;
            // "up+w" maps both keys to Gas, so the check presses that pedal once and releases it
            // once.
            if (p != null && !pedals.Contains(p))
            {
                p.OnPointerDown(null);
                pedals.Add(p);
            }
        }
        // The keys and pedals stay held for the whole wait. Then all keys are released first,
        // followed by the pedals.
        Engine.Run(seconds);
        foreach (KeyCode k in keys) Input.SetKey(k, false);
        foreach (RCC_UIController p in pedals) p.OnPointerUp(null);
    }

    /// <summary>A UI button (or toggle) by its object name, else an OnGUI button by its label; then
    /// one frame, so what the press activated starts before the next command.</summary>
    void Click(string name)
    {
        // Every active match with a Selectable is collected. Any stops at the first one whose
        // Press returns true, and the frame is stepped only after a successful press.
        List<Selectable> controls = Named(name).Where(g => g.activeInHierarchy).Select(g => g.GetComponent<Selectable>()).Where(c => c != null).ToList();
        if (controls.Count > 0)
        {
            if (!controls.Any(c => c.Press())) Print("click: " + name + " is not clickable now");
            else Engine.Step();
            return;
        }
        // The OnGUI fallback looks for the entry "Button: " plus the label in the list drawn last
        // frame.
        if (GUI.Drawn.Contains("Button: " + name))
        {
            GUI.Press(name);
            Engine.Step();
            return;
        }
        Print("click: no button " + name);
    }

    /// <summary>SendMessage as a button or an animation event wired in the inspector does; the argument
    /// is read as an int, a float, a bool or else a string.</summary>
    void Send(string target, string method, string arg)
    {
        if (target == null || method == null)
        {
            Print("send: OBJECT METHOD [ARG]");
            return;
        }
        // An inactive match is taken only as a fallback, so the command can report it as inactive
        // instead of missing.
        GameObject g = Active(target) ?? Named(target).FirstOrDefault();
        if (g == null)
        {
            Print("send: no object " + target);
            return;
        }
        if (!g.activeInHierarchy)
        {
            Print("send: " + target + " is inactive");
            return;
        }
        // The method is looked up on the object's own behaviours first, so a misspelt name prints
        // a message here and is never sent.
        bool found = g.GetComponents<MonoBehaviour>().Any(b => HasMethod(b.GetType(), method));
        if (!found)
        {
            Print("send: " + target + " has no method " + method);
            return;
        }
        // arg is never null here, since Execute passes the trimmed remainder; an empty remainder
        // sends no argument.
        if (arg.Length == 0) g.SendMessage(method);
        else g.SendMessage(method, Value(arg));
    }

    /// <summary>
    /// Walks up the type chain and stops before MonoBehaviour, so Unity's own base methods do not
    /// count. With DeclaredOnly, each level adds its private methods, which GetMethods on the
    /// derived type alone would leave out.
    /// </summary>
    static bool HasMethod(Type t, string method)
    {
        for (; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            if (t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Any(m => m.Name == method)) return true;
        return false;
    }

    /// <summary>
    /// The order decides the type: "3" gives an int, "3.5" or "1e3" gives a float, "True" gives a
    /// bool, and anything else stays a string.
    /// </summary>
    static object Value(string s)
    {
        int i;
        float f;
        bool b;
        if (int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) return i;
        if (float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out f)) return f;
        if (bool.TryParse(s, out b)) return b;
        return s;
    }

    void Type(string target, string text)
    {
        // A missing OBJECT word gives no field, so the message ends with an empty name.
        InputField field = target == null ? null : Find<InputField>(target);
        if (field == null) Print("type: no input field " + target);
        else if (!field.Type(text)) Print("type: " + target + " cannot be typed in now");
    }

    void Scroll(string target, float x)
    {
        ScrollRect sr = target == null ? null : Find<ScrollRect>(target);
        if (sr == null) Print("scroll: no scroll view " + target);
        else if (CanvasGroup.VisibleAlpha(sr.gameObject) <= 0) Print("scroll: " + target + " is not shown");
        else sr.horizontalNormalizedPosition = x;
    }

    /// <summary>Drags the pointer from the screen centre by (dx, dy) pixels over a few frames.</summary>
    void Swipe(float dx, float dy)
    {
        // Presses at the screen centre for one frame, then moves a fifth of the way each frame.
        // With dx 100 the pointer goes to 20, 40, 60, 80 and 100 pixels right, then the button is
        // released on a seventh frame.
        Vector3 centre = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
        Input.SetMousePosition(centre);
        Input.SetMouseButton(0, true);
        Engine.Step();
        for (int i = 1; i <= 5; i++)
        {
            Input.SetMousePosition(centre + new Vector3(dx, dy, 0) * (i / 5f));
            Engine.Step();
        }
        Input.SetMouseButton(0, false);
        Engine.Step();
    }

    // ---- show ----

    /// <summary>Prints an active object's world position, its rotation in degrees and its place in the
    /// main camera's view (x and y from 0 to 1 across it, depth in front of it).</summary>
    void Where(string name)
    {
        GameObject g = Active(name);
        if (g == null) { Print("where: no active object named " + name); return; }
        Camera cam = Camera.main;
        // Each vector prints with two decimals in the invariant culture, for example (1.50, 0.00,
        // -3.25).
        Func<Vector3, string> v = p => string.Format(CultureInfo.InvariantCulture, "({0:0.00}, {1:0.00}, {2:0.00})", p.x, p.y, p.z);
        Print(name + " at " + v(g.transform.position) + ", rotation " + v(g.transform.eulerAngles)
            + (cam == null ? ", no main camera" : ", view " + v(cam.WorldToViewportPoint(g.transform.position))));
    }

    /// <summary>Prints what a player sees: the shown canvases with their texts, buttons, input fields,
    /// gauges and tables, the OnGUI labels and buttons of the last frame, and texts in the world.</summary>
    void Show()
    {
        List<string> scenes = new List<string>();
        // Every loaded scene is listed, joined by " + ", for additively loaded scenes.
        for (int i = 0; i < SceneManager.sceneCount; i++) scenes.Add(SceneManager.GetSceneAt(i).name);
        Print("scene " + string.Join(" + ", scenes) + ", time " + Time.time.ToString("0.00", CultureInfo.InvariantCulture));
        foreach (GameObject g in Engine.Objects)
        {
            // Only panels that are shown get a block, and a block with no texts or buttons is left
            // out.
            if (!IsPanel(g) || !Shown(g)) continue;
            List<string> lines = new List<string>(), buttons = new List<string>();
            Items(g.transform, lines, buttons, true);
            if (buttons.Count > 0) lines.Add("buttons: " + string.Join(", ", buttons));
            if (lines.Count == 0) continue;
            Print("[" + g.name + "]");
            foreach (string l in lines) Print("  " + l);
        }
        if (GUI.Drawn.Count > 0) Print("[GUI] " + string.Join(" | ", GUI.Drawn));
        List<string> cameras = Engine.Objects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<Camera>())
            .Where(c => c != null && c.enabled).Select(c => c.gameObject.name + " fov " + c.fieldOfView.ToString("0", CultureInfo.InvariantCulture)).ToList();
        if (cameras.Count > 0) Print("[cameras] " + string.Join(", ", cameras));
        List<string> world = Engine.Objects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<TextMesh>())
            .Where(t => t != null && t.text.Length > 0).Select(t => t.gameObject.name + ": " + OneLine(t.text)).ToList();
        if (world.Count > 0) Print("[world] " + string.Join(" | ", world));
    }

    static bool IsPanel(GameObject g)
    {
        // A canvas or canvas group counts as a panel only when it is not itself a Selectable, so a
        // button carrying a CanvasGroup is listed as a button.
        return (g.GetComponent<Canvas>() != null || g.GetComponent<CanvasGroup>() != null) && g.GetComponent<Selectable>() == null;
    }

    // Visible and, for a panel moved by its local position, on the screen.
    static bool Shown(GameObject g)
    {
        // A Canvas counts as shown whenever its alpha is visible. A canvas group also needs its
        // local position inside half the screen: on a screen 1920 wide, a panel at x = 1000 is
        // treated as moved off-screen.
        if (CanvasGroup.VisibleAlpha(g) <= 0) return false;
        Vector3 p = g.transform.localPosition;
        return g.GetComponent<Canvas>() != null || (Mathf.Abs(p.x) < Screen.width / 2f && Mathf.Abs(p.y) < Screen.height / 2f);
    }

    static string OneLine(string s)
    {
        // Drops carriage returns and turns line feeds into " / ", so "A\r\nB" prints as "A / B".
        return s.Replace("\r", string.Empty).Replace("\n", " / ");
    }

    /// <summary>
    /// The top flag lets the starting panel past the panel test. Panels nested under it return
    /// here, so they are not listed under their parent.
    /// </summary>
    static void Items(Transform t, List<string> lines, List<string> buttons, bool top)
    {
        GameObject g = t.gameObject;
        if (!g.activeInHierarchy || (!top && IsPanel(g))) return;
        Selectable sel = g.GetComponent<Selectable>();
        if (sel != null)
        {
            // A selectable's children are not walked, so its label appears only in the button
            // entry and not again as a text line.
            if (CanvasGroup.VisibleAlpha(g) <= 0) return;
            InputField field = sel as InputField;
            if (field != null)
            {
                lines.Add(g.name + " [" + field.text + "]");
                return;
            }
            Text label = g.GetComponentInChildren<Text>();
            // The label is added only when it is not empty and differs from the object's name. A
            // button named Play labelled "Play" prints just Play.
            string s = g.name + (label != null && label.text.Length > 0 && label.text != g.name ? " \"" + OneLine(label.text) + "\"" : string.Empty);
            buttons.Add(s + (Clickable(sel) ? string.Empty : " (off)"));
            return;
        }
        Text text = g.GetComponent<Text>();
        if (text != null && text.enabled && text.text.Length > 0 && CanvasGroup.VisibleAlpha(g) > 0)
            lines.Add(g.name + ": " + OneLine(text.text));
        Image img = g.GetComponent<Image>();
        // A fill prints when it is partial, or at any positive amount on an object whose name
        // contains Gauge, so a full gauge shows 1.00. An empty fill never prints.
        if (img != null && img.enabled && img.fillAmount > 0 && (img.fillAmount < 1 || g.name.Contains("Gauge")) && CanvasGroup.VisibleAlpha(g) > 0)
            lines.Add(g.name + " " + img.fillAmount.ToString("0.00", CultureInfo.InvariantCulture));
        if (img != null && img.enabled && img.color.a > 0 && img.color.a < 1 && CanvasGroup.VisibleAlpha(g) > 0)
            lines.Add(g.name + " alpha " + img.color.a.ToString("0.00", CultureInfo.InvariantCulture));
        LORMETRO.Widgets.Table.Table table = g.GetComponent<LORMETRO.Widgets.Table.Table>();
        if (table != null)
            foreach (string row in table.Dump()) lines.Add("| " + row);
        for (int i = 0; i < t.childCount; i++) Items(t.GetChild(i), lines, buttons, false);
    }

    /// <summary>
    /// Walks from the control up through its parents. Disabled groups are skipped, and an enabled
    /// group that does not block raycasts turns the control off. A group with ignoreParentGroups
    /// ends the walk, so groups above it do not count.
    /// </summary>
    static bool Clickable(Selectable s)
    {
        if (!s.IsInteractable()) return false;
        for (Transform t = s.transform; t != null; t = t.parent)
        {
            CanvasGroup g = t.GetComponent<CanvasGroup>();
            if (g == null || !g.enabled) continue;
            if (!g.blocksRaycasts) return false;
            if (g.ignoreParentGroups) break;
        }
        return true;
    }

    /// <summary>Keeps what is written and passes it on to the echo writer.</summary>
    class Recorder : TextWriter
    {
        /// <summary>
        /// The buffer is shared with Session, which reads it and takes marks in it, so this writer
        /// only appends.
        /// </summary>
        readonly StringBuilder sb;
        readonly TextWriter echo;

        public Recorder(StringBuilder sb, TextWriter echo)
        {
            this.sb = sb;
            this.echo = echo;
        }

        public override Encoding Encoding
        {
            get { return Encoding.UTF8; }
        }

        public override void Write(char value)
        {
            sb.Append(value);
            if (echo != null) echo.Write(value);
        }

        public override void Write(string value)
        {
            sb.Append(value);
            if (echo != null) echo.Write(value);
        }

        /// <summary>
        /// Text already sits in the buffer, so only the echo writer has anything to flush.
        /// </summary>
        public override void Flush()
        {
            if (echo != null) echo.Flush();
        }
    }
}
