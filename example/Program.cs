// The start: builds the scene, runs the frames and takes one command a line (see README.md).
using System;
using System.Globalization;
using System.Reflection;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Runs the game without a screen, driven by typed commands. Main builds the scene through Start,
/// then hands each console line to Execute. Execute turns a line into input for the scripts:
/// buttons, keys, axes, calls of UI methods, and slider or toggle values. It steps the engine after
/// each one, so the next frame sees it. The android flag that Start stores decides whether buttons
/// and axes go to SimpleInput and the on-screen sticks or to Input. Show reads the state back as
/// text: the active menu and HUD panels and a minimap drawn from the map's textures.
/// </summary>
public static class Program
{
    /// <summary>
    /// Set by Start and read by Button and Axis on every command.
    /// </summary>
    static bool android;

    public static void Main(string[] args)
    {
        // Both flags are words found anywhere among the arguments, and the seed is the current
        // tick count; Start itself accepts any seed.
        Start(Array.IndexOf(args, "android") >= 0, Environment.TickCount, Array.IndexOf(args, "gamepad") >= 0);
        Console.WriteLine("Type a command: wait S, press/hold/release B, key K, axis A V, click C.M [ARG], set NAME V, show, quit");
        string line;
        // isQuitting is checked before the next read, so a command that quits ends the loop
        // without waiting for another line; a null line (end of input) also ends it.
        while (!Application.isQuitting && (line = Console.ReadLine()) != null && line.Trim() != "quit")
            Console.Write(Execute(line));
    }

    // The scene built and its first frame run, as Unity loads the scene.
    public static void Start(bool on_android, int seed, bool gamepad = false)
    {
        android = on_android;
        Scene.Build(android, seed);
        // The gamepad is set before the first Step, so the scripts see it from the first frame.
        if (gamepad) Input.SetJoysticks("Gamepad");
        Engine.Step();
    }

    public static string Execute(string line)
    {
        // Empty entries are dropped, so repeated spaces are allowed and a blank line returns an
        // empty string.
        var w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0) return "";
        try
        {
            switch (w[0])
            {
                case "wait": Engine.Run(Number(w[1])); return "";
                // press is hold then release: two steps, with the button down in the first and up
                // in the second.
                case "press": Button(w[1], true); Engine.Step(); Button(w[1], false); Engine.Step(); return "";
                case "hold": Button(w[1], true); Engine.Step(); return "";
                case "release": Button(w[1], false); Engine.Step(); return "";
                case "key": Input.PressKey(Enum.Parse<KeyCode>(w[1])); Engine.Step(); return "";
                // Axis names may hold spaces, so every word between the command and the last word
                // is the name: axis Mouse ScrollWheel -1 gives the name Mouse ScrollWheel and the
                // value -1.
                case "axis": Axis(string.Join(" ", w, 1, w.Length - 2), Number(w[^1])); Engine.Step(); return "";
                // Words after the target are joined back into one argument, so an object name with
                // spaces works.
                case "click": return Click(w[1], w.Length > 2 ? string.Join(" ", w, 2, w.Length - 2) : null);
                case "set": return Set(string.Join(" ", w, 1, w.Length - 2), w[^1]);
                case "show": return Show();
                default: return "unknown command: " + w[0] + "\n";
            }
        }
        catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException || e is TargetInvocationException)
        {
            // Only these failures become a message: missing words, bad numbers, unknown names, and
            // errors thrown inside a method called by click, which reflection wraps in
            // TargetInvocationException. Any other exception ends Main.
            return "cannot do that: " + line + "\n";
        }
    }

    /// <summary>
    /// The invariant culture makes 0.5 parse the same whatever the machine's locale.
    /// </summary>
    static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    static void Button(string name, bool pressed)
    {
        if (android) SimpleInput.SetButton(name, pressed); else Input.SetButton(name, pressed);
    }

    // On Android the on-screen sticks: the left one moves, the right one turns.
    static void Axis(string name, float value)
    {
        // The scroll wheel goes to Input even on Android. There, Horizontal and Vertical set the
        // move stick, and any other name sets the look stick's x axis.
        if (android && name != "Mouse ScrollWheel")
        {
            if (name == "Horizontal") global::Main.pl.js_move.xAxis.value = value;
            else if (name == "Vertical") global::Main.pl.js_move.yAxis.value = value;
            else global::Main.pl.js_rotate.xAxis.value = value;
        }
        else Input.SetAxis(name, value);
    }

    /// <summary>
    /// A missing object becomes an ArgumentException, which Execute reports as cannot do that.
    /// </summary>
    static GameObject Find(string name) => GameObject.Find(name) ?? throw new ArgumentException(name);

    // What a UI button does: a public method of a scene component, with its argument.
    static string Click(string target, string arg)
    {
        // The target is Type.Method. The type is looked up by name in the game's assembly. The
        // component is searched among all objects, inactive ones included, so methods on hidden
        // panels can be called. Only a public instance method matches.
        var parts = target.Split('.');
        var type = typeof(global::Main).Assembly.GetType(parts[0]) ?? throw new ArgumentException(parts[0]);
        var component = UnityEngine.Object.FindObjectOfType(type, true) ?? throw new ArgumentException(parts[0]);
        var method = type.GetMethod(parts[1], BindingFlags.Public | BindingFlags.Instance) ?? throw new ArgumentException(parts[1]);
        var ps = method.GetParameters();
        object[] args = new object[ps.Length];
        // A method with one parameter gets it from arg. An int, float or bool is parsed, and a
        // GameObject is found by name. Any other type is fetched as that component of the named
        // object, so a Slider parameter with arg Master_slider gets that object's slider.
        if (ps.Length == 1)
        {
            var t = ps[0].ParameterType;
            if (t == typeof(int)) args[0] = int.Parse(arg, CultureInfo.InvariantCulture);
            else if (t == typeof(float)) args[0] = Number(arg);
            else if (t == typeof(bool)) args[0] = bool.Parse(arg);
            else if (t == typeof(GameObject)) args[0] = Find(arg);
            else args[0] = typeof(GameObject).GetMethod("GetComponent").MakeGenericMethod(t).Invoke(Find(arg), null);
        }
        method.Invoke(component, args);
        Engine.Step();
        return "";
    }

    // As dragging a slider or ticking a toggle does.
    static string Set(string name, string value)
    {
        var go = Find(name);
        // Slider is tried before Toggle; an object with neither is an error.
        if (go.GetComponent<Slider>() is Slider s) s.value = Number(value);
        else if (go.GetComponent<Toggle>() is Toggle t) t.isOn = bool.Parse(value);
        else throw new ArgumentException(name);
        Engine.Step();
        return "";
    }

    // What the screen shows: the active panels with their texts and values, and the minimap.
    public static string Show()
    {
        var sb = new StringBuilder();
        // The first line comes from the Hide bool of Main's Hide_panel animator, with the loader's
        // progress while that bool is set.
        sb.AppendLine(global::Main.Hide_panel.GetBool("Hide") ? "screen: hidden (loading " + global::Main.hide_scripts.Loader.value + "/" + global::Main.hide_scripts.Loader.maxValue + ")" : "screen: shown");
        // MainMenu is listed before HUD; only root objects with those names count, and only while
        // active.
        foreach (var root in new[] { "MainMenu", "HUD" })
            foreach (var go in Engine.SceneObjects)
                if (go.name == root && go.transform.parent == null && go.activeInHierarchy) Panel(go, 0, sb);
        var map = global::Main.pl_g.map;
        // The minimap is printed only when the map is active, st_map is set and the back image has
        // a sprite.
        if (map.gameObject.activeInHierarchy && map.st_map && map.img_b.sprite != null)
        {
            Texture2D back = map.img_b.sprite.texture, front = map.img_f.sprite.texture;
            sb.AppendLine("minimap (@ player, E enemy, S stairs, . explored):");
            // Rows go from the top texture row down, so the map prints upright. The front texture
            // wins: green is the player and red an enemy. After that, a blue back pixel is stairs
            // and a white one is explored. Empty rows are dropped and only trailing spaces
            // trimmed, so columns stay aligned.
            for (int y = back.height - 1; y >= 0; y--)
            {
                var row = new StringBuilder();
                for (int x = 0; x < back.width; x++)
                {
                    Color f = front.GetPixel(x, y), b = back.GetPixel(x, y);
                    row.Append(f == Color.green ? '@' : f == Color.red ? 'E' : b == Color.blue ? 'S' : b == Color.white ? '.' : ' ');
                }
                if (row.ToString().Trim().Length > 0) sb.AppendLine("  |" + row.ToString().TrimEnd());
            }
        }
        return sb.ToString();
    }

    static void Panel(GameObject go, int depth, StringBuilder sb)
    {
        // The two map images are skipped because Show prints the minimap itself.
        if (go.name == "Map_back" || go.name == "Map_front") return;
        // Text wins over slider, and slider over toggle. A slider at 72 of 100 prints : 72/100,
        // and one at 0.66 of 1 prints : 0.7/1.
        string value = go.GetComponent<TMP_Text>() is TMP_Text t ? ": " + t.text
            : go.GetComponent<Slider>() is Slider s ? ": " + s.value.ToString("0.#", CultureInfo.InvariantCulture) + "/" + s.maxValue
            : go.GetComponent<Toggle>() is Toggle g ? (g.isOn ? ": on" : ": off") : "";
        var es = UnityEngine.Object.FindObjectOfType(typeof(EventSystem)) as EventSystem;
        sb.AppendLine(new string(' ', depth * 2) + go.name + value + (es != null && es.currentSelectedGameObject == go ? "  <selected" : ""));
        // Only children that are active themselves are followed, so an inactive panel hides its
        // whole subtree; each level indents two spaces.
        foreach (Transform child in go.transform)
            if (child.gameObject.activeSelf) Panel(child.gameObject, depth + 1, sb);
    }
}
