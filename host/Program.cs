// host/: stand-in for the Unity player — the program: loads "City", runs frames of 1/30 s and plays the
// player's typed input (one command a line from standard input) until the input ends.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    const float FRAME = 1f / 30f;
    const int SETTLE_FRAMES = 2;
    const int MOVE_STEPS = 3;

    public static int Main(string[] args)
    {
        Console.OutputEncoding = Encoding.UTF8;
        Start();

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#"))
                continue;
            Console.WriteLine("> " + line);
            if (!Run(line))
                return 0;
        }
        // The input ended: the player closed the game.
        Engine.Quit();
        return 0;
    }

    // What the player does on launch: the scenes and prefabs registered, "City" loaded. Tests start here too.
    public static void Start()
    {
        HostContent.Register();
        SceneManager.LoadScene("City");
        Frames(SETTLE_FRAMES);
    }

    // Runs one command; false after "quit".
    public static bool Run(string line)
    {
        string[] parts = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        string cmd = parts[0].ToLowerInvariant();
        try
        {
            switch (cmd)
            {
                case "click":
                    Click(Need(parts, 2, "click NAME"), false);
                    break;
                case "press":
                    Press(Need(parts, 2, "press NAME"));
                    break;
                case "release":
                    Release();
                    break;
                case "toggle":
                    Click(Need(parts, 2, "toggle NAME"), true);
                    break;
                case "type":
                    TypeText(Need(parts, 2, "type NAME TEXT"), line);
                    break;
                case "drag":
                    Need(parts, 4, "drag NAME [X0 Y0] X Y");
                    if (parts.Length >= 6)
                        Drag(parts[1], new Vector2(Num(parts[2]), Num(parts[3])), new Vector2(Num(parts[4]), Num(parts[5])));
                    else
                        Drag(parts[1], null, new Vector2(Num(parts[2]), Num(parts[3])));
                    break;
                case "touch":
                    Touch(parts);
                    break;
                case "pinch":
                    Pinch(parts);
                    break;
                case "wait":
                    Need(parts, 2, "wait SECONDS");
                    Frames(Math.Max(1, (int)Math.Round(Num(parts[1]) / FRAME)));
                    return true;
                case "show":
                    Show();
                    return true;
                case "quit":
                    Engine.Quit();
                    return false;
                default:
                    Console.WriteLine("error: unknown command " + parts[0]);
                    return true;
            }
        }
        catch (UsageException e)
        {
            Console.WriteLine("error: usage: " + e.Message);
            return true;
        }
        Frames(SETTLE_FRAMES);
        return true;
    }

    class UsageException : Exception
    {
        public UsageException(string message) : base(message)
        {
        }
    }

    static string Need(string[] parts, int count, string usage)
    {
        if (parts.Length < count)
            throw new UsageException(usage);
        return parts[1];
    }

    static float Num(string s)
    {
        float v;
        if (!float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out v))
            throw new UsageException("not a number: " + s);
        return v;
    }

    static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            Engine.Step(FRAME);
            EchoMessages();
        }
    }

    // ---- tips and reminders go to the output as they appear (MessageMgr's tip line and reminder window) ----

    static GameObject s_MessageMgr;
    static readonly Dictionary<Text, string> s_Shown = new Dictionary<Text, string>();

    static void EchoMessages()
    {
        if (!s_MessageMgr || !s_MessageMgr.activeInHierarchy)
        {
            s_MessageMgr = GameObject.Find("MessageMgr");
            if (!s_MessageMgr)
                return;
        }
        foreach (Text text in s_MessageMgr.GetComponentsInChildren<Text>())
        {
            string shown;
            s_Shown.TryGetValue(text, out shown);
            if (shown == text.text)
                continue;
            s_Shown[text] = text.text;
            if (text.name == "MessageText" && text.text.Length > 0)
                Console.WriteLine("tip: " + text.text);
            else if (text.name == "RemindText")
                Console.WriteLine("remind: " + TitleOf(text) + text.text);
        }
        // A tip that hid (or a reminder that closed) shows again as new when it comes back.
        foreach (Text text in new List<Text>(s_Shown.Keys))
            if (!text || !text.gameObject.activeInHierarchy)
                s_Shown.Remove(text);
    }

    static string TitleOf(Text remindText)
    {
        Transform title = remindText.transform.parent.Find("TitleText");
        return title != null && title.GetComponent<Text>() != null ? title.GetComponent<Text>().text + ": " : "";
    }

    // ---- finding objects ----

    static IEnumerable<GameObject> ActiveObjects()
    {
        foreach (GameObject root in Engine.Roots)
            foreach (GameObject go in Walk(root))
                yield return go;
    }

    static IEnumerable<GameObject> Walk(GameObject go)
    {
        if (!go || !go.activeInHierarchy)
            yield break;
        yield return go;
        foreach (Transform child in go.transform)
            foreach (GameObject inner in Walk(child.gameObject))
                yield return inner;
    }

    static string PathOf(GameObject go)
    {
        string path = go.name;
        for (Transform t = go.transform.parent; t != null; t = t.parent)
            path = t.name + "/" + path;
        return path;
    }

    // The first active object named NAME, or whose path ends with NAME when it holds "/" (e.g. "HelpWd/CloseBT");
    // NAME#N is the N-th of them (1-based), for copies of one template.
    static GameObject Find(string name)
    {
        int hash = name.LastIndexOf('#');
        int nth = hash > 0 && int.TryParse(name.Substring(hash + 1), out nth) ? nth : 1;
        string key = hash > 0 ? name.Substring(0, hash) : name;
        foreach (GameObject go in ActiveObjects())
        {
            if ((key.Contains("/") ? ("/" + PathOf(go)).EndsWith("/" + key, StringComparison.Ordinal) : go.name == key) && --nth == 0)
                return go;
        }
        Console.WriteLine("error: no active object named " + name);
        return null;
    }

    static Vector2 ScreenPos(GameObject go)
    {
        Vector3 p = go.transform.position;
        return new Vector2(p.x, p.y);
    }

    // ---- pointer input ----

    // A tap: pointer down, up and click on the object (its Button, Toggle or EventTriggerListener answers).
    static void Click(string name, bool mustBeToggle)
    {
        GameObject go = Find(name);
        if (go == null)
            return;
        if (mustBeToggle && go.GetComponent<Toggle>() == null)
        {
            Console.WriteLine("error: " + name + " is not a toggle");
            return;
        }
        Vector2 pos = ScreenPos(go);
        Input.mousePosition = pos;
        bool handled = Engine.PointerDown(go, pos);
        handled |= Engine.PointerUp(go, pos);
        handled |= Engine.PointerClick(go, pos);
        if (!handled)
            Console.WriteLine("error: " + name + " does not answer a click");
    }

    static GameObject s_Pressed;

    // Pointer down on the object, held (a later "release" lifts it: skill tooltips, long presses).
    static void Press(string name)
    {
        GameObject go = Find(name);
        if (go == null)
            return;
        Vector2 pos = ScreenPos(go);
        Input.mousePosition = pos;
        if (!Engine.PointerDown(go, pos))
            Console.WriteLine("error: " + name + " does not answer a press");
        s_Pressed = go;
    }

    // Pointer up and click on the object last pressed.
    static void Release()
    {
        GameObject go = s_Pressed;
        s_Pressed = null;
        if (!go || !go.activeInHierarchy)
        {
            Console.WriteLine("error: nothing pressed");
            return;
        }
        Vector2 pos = ScreenPos(go);
        Engine.PointerUp(go, pos);
        Engine.PointerClick(go, pos);
    }

    static void TypeText(string name, string line)
    {
        GameObject go = Find(name);
        if (go == null)
            return;
        InputField field = go.GetComponent<InputField>();
        if (field == null)
        {
            Console.WriteLine("error: " + name + " is not an input field");
            return;
        }
        // Everything after the name is the text.
        int at = line.IndexOf(name, line.IndexOf(' ') + 1, StringComparison.Ordinal) + name.Length;
        string text = line.Substring(at).Trim();
        field.text = text;
    }

    // Press on the object (at the screen point start, else at the object), begin a drag there, move to the
    // screen point (first vertically, then sideways, a frame per step), end the drag and release.
    static void Drag(string name, Vector2? start, Vector2 to)
    {
        GameObject go = Find(name);
        if (go == null)
            return;
        Vector2 from = start ?? ScreenPos(go);
        Vector2 corner = new Vector2(from.x, to.y);
        List<Vector2> path = new List<Vector2>();
        for (int i = 1; i <= MOVE_STEPS; i++)
            path.Add(Lerp(from, corner, (float)i / MOVE_STEPS));
        for (int i = 1; i <= MOVE_STEPS; i++)
            path.Add(Lerp(corner, to, (float)i / MOVE_STEPS));

        Input.mousePosition = from;
        Engine.PointerDown(go, from);
        bool handled = Engine.BeginDrag(go, from);
        Frames(1);
        Vector2 last = from;
        foreach (Vector2 p in path)
        {
            if (p == last)
                continue;
            if (!go)
                break;
            Input.mousePosition = p;
            Engine.Drag(go, p);
            last = p;
            Frames(1);
        }
        if (go)
        {
            Engine.EndDrag(go, to);
            Engine.PointerUp(go, to);
        }
        if (!handled)
            Console.WriteLine("error: " + name + " does not answer a drag");
    }

    // ---- screen touches (the camera's EasyTouch reads Input.touches) ----

    static Vector2 Lerp(Vector2 a, Vector2 b, float t)
    {
        return a + (b - a) * t;
    }

    static UnityEngine.Touch MakeTouch(int finger, Vector2 pos, Vector2 delta, TouchPhase phase)
    {
        UnityEngine.Touch t = new UnityEngine.Touch();
        t.fingerId = finger;
        t.position = pos;
        t.deltaPosition = delta;
        t.deltaTime = FRAME;
        t.tapCount = 1;
        t.phase = phase;
        return t;
    }

    // touch X Y: a tap at the point. touch X Y X2 Y2: one finger down at (X,Y), moved to (X2,Y2), lifted.
    static void Touch(string[] parts)
    {
        if (parts.Length != 3 && parts.Length != 5)
            throw new UsageException("touch X Y [X2 Y2]");
        Vector2 from = new Vector2(Num(parts[1]), Num(parts[2]));
        Vector2 to = parts.Length == 5 ? new Vector2(Num(parts[3]), Num(parts[4])) : from;
        Stroke(new[] { from }, new[] { to });
    }

    // pinch CX CY FROM TO: two fingers either side of (CX,CY), FROM pixels apart, moved until TO apart, lifted
    // (TO > FROM spreads, TO < FROM pinches).
    static void Pinch(string[] parts)
    {
        if (parts.Length != 5)
            throw new UsageException("pinch CX CY FROM TO");
        Vector2 c = new Vector2(Num(parts[1]), Num(parts[2]));
        float from = Num(parts[3]) / 2f;
        float to = Num(parts[4]) / 2f;
        Stroke(new[] { c - new Vector2(from, 0f), c + new Vector2(from, 0f) },
               new[] { c - new Vector2(to, 0f), c + new Vector2(to, 0f) });
    }

    // Fingers go down at "from" (one frame), move to "to" over a few frames, then lift (one frame).
    static void Stroke(Vector2[] from, Vector2[] to)
    {
        int n = from.Length;
        UnityEngine.Touch[] touches = new UnityEngine.Touch[n];
        for (int f = 0; f < n; f++)
            touches[f] = MakeTouch(f, from[f], Vector2.zero, TouchPhase.Began);
        Input.SetTouches(touches);
        Frames(1);

        Vector2[] last = (Vector2[])from.Clone();
        bool moves = false;
        for (int f = 0; f < n; f++)
            moves |= from[f] != to[f];
        if (moves)
        {
            for (int i = 1; i <= MOVE_STEPS * 2; i++)
            {
                for (int f = 0; f < n; f++)
                {
                    Vector2 p = Lerp(from[f], to[f], (float)i / (MOVE_STEPS * 2));
                    touches[f] = MakeTouch(f, p, p - last[f], TouchPhase.Moved);
                    last[f] = p;
                }
                Input.SetTouches(touches);
                Frames(1);
            }
        }

        for (int f = 0; f < n; f++)
            touches[f] = MakeTouch(f, to[f], Vector2.zero, TouchPhase.Ended);
        Input.SetTouches(touches);
        Frames(1);
        Input.SetTouches();
    }

    // ---- show ----

    // The active windows (UI objects named ...Wd/...Window/...Tips/...Page or carrying a game script) and every
    // active, non-empty Text with its path.
    static void Show()
    {
        Console.WriteLine("scene: " + Engine.ActiveSceneName);
        List<string> windows = new List<string>();
        List<string> texts = new List<string>();
        foreach (GameObject go in ActiveObjects())
        {
            if (IsWindow(go))
                windows.Add(PathOf(go));
            Text text = go.GetComponent<Text>();
            if (text != null && text.enabled && text.text.Length > 0)
                texts.Add(PathOf(go) + " = " + text.text.Replace("\n", "\\n"));
        }
        Console.WriteLine("windows: " + string.Join(", ", windows));
        foreach (string t in texts)
            Console.WriteLine("text " + t);
    }

    static bool IsWindow(GameObject go)
    {
        if (!(go.transform is RectTransform))
            return false;
        string n = go.name;
        if (n.EndsWith("Wd") || n.EndsWith("Window") || n.EndsWith("Tips") || n.EndsWith("Page"))
            return true;
        foreach (MonoBehaviour mb in go.GetComponentsInChildren<MonoBehaviour>(true))
        {
            if (mb.gameObject != go || mb is DataAdapter || mb is SpriteAtlas || mb is EventTriggerListener)
                continue;
            if (mb.GetType().Assembly == typeof(DataAdapter).Assembly)
                return true;
        }
        return false;
    }
}
