using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// The host: launches the game as the engine does and plays the player's part, one command at a time.
public static class Host
{
    static readonly CultureInfo inv = CultureInfo.InvariantCulture;

    public static void Launch()
    {
        Engine.Reset();
        Engine.RegisterScene("Loading", Scenes.LoadingScene);
        Engine.RegisterScene("Main", Scenes.MainScene);
        SceneManager.LoadScene("Loading");
        Engine.Frame(); // the load takes effect at the end of this frame; the scene's first frame follows
        Engine.Frame();
    }

    // Runs one command, then one frame; returns what it prints.
    public static string Do(string command)
    {
        string[] w = command.Split(' ', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
        string output = "";
        try
        {
            if (w.Length == 0 || w[0] == "quit")
                return output;
            if (w[0] == "wait")
                Engine.Run(float.Parse(w[1], inv));
            else if (w[0] == "show")
                output = Show();
            else if (w[0] == "set")
                Set(Find(w[1]), string.Join(" ", w.Skip(2)));
            else
                Tap(Find(w[0]), w.ElementAtOrDefault(1), w.Skip(2).ToArray());
            Engine.Frame();
        }
        catch (Exception e)
        {
            e = e is TargetInvocationException ? e.InnerException : e;
            output = "error: " + (e is HostError ? "" : e.GetType().Name + ": ") + e.Message.Replace('\n', ' ');
        }
        return output;
    }

    // A path is the names from a root down, joined by '/'; inactive objects are found too.
    public static GameObject Find(string path)
    {
        string[] n = path.Split('/', 2);
        GameObject root = Engine.Roots().FirstOrDefault(r => r.name == n[0]);
        Transform t = root == null ? null : n.Length == 1 ? root.transform : root.transform.Find(n[1]);
        return t != null ? t.gameObject : throw new HostError("no object " + path);
    }

    // A button's click: the public method of the first component of the object that has it.
    static void Tap(GameObject go, string method, string[] args)
    {
        foreach (Component c in go.GetComponents<Component>())
            foreach (MethodInfo m in c.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static))
            {
                ParameterInfo[] ps = m.GetParameters();
                if (m.Name != method || args.Length > ps.Length || ps.Skip(args.Length).Any(p => !p.IsOptional))
                    continue;
                m.Invoke(m.IsStatic ? null : c, ps.Select((p, i) => i >= args.Length ? p.DefaultValue
                    : p.ParameterType.IsEnum ? Enum.Parse(p.ParameterType, args[i])
                    : Convert.ChangeType(args[i], p.ParameterType, inv)).ToArray());
                return;
            }
        throw new HostError("no method " + method + " on " + go.name);
    }

    // As the player's input does: the new value, then onValueChanged.
    static void Set(GameObject go, string value)
    {
        if (go.GetComponent<InputField>() is InputField field)
        {
            field.text = value;
            field.onValueChanged.Invoke(value);
        }
        else if (go.GetComponent<Toggle>() is Toggle toggle)
            toggle.onValueChanged.Invoke(toggle.isOn = bool.Parse(value));
        else if (go.GetComponent<Slider>() is Slider slider)
            slider.onValueChanged.Invoke(slider.value = float.Parse(value, inv));
        else
            throw new HostError("no input field, toggle or slider on " + go.name);
    }

    // The screen: active texts, tiles (column,row) and the log since the last show.
    static string Show()
    {
        StringBuilder sb = new StringBuilder();
        GameController gc = GameStatic.ins != null ? GameStatic.ins.gameController : null;
        foreach (GameObject root in Engine.Roots())
            Walk(root, root.name, gc != null ? gc.tileContainer : null, sb);
        Engine.Log.ForEach(line => sb.AppendLine(line));
        Engine.Log.Clear();
        return sb.ToString().TrimEnd();
    }

    static void Walk(GameObject go, string path, Transform tiles, StringBuilder sb)
    {
        if (!go.activeInHierarchy)
            return;
        Text text = go.GetComponent<Text>();
        Vector3 p = go.transform.localPosition;
        if (text != null && text.enabled && !string.IsNullOrEmpty(text.text))
            sb.AppendLine(path + ": " + text.text.Replace('\n', ' '));
        if (tiles != null && go.transform.parent == tiles && go.GetComponent<SpriteRenderer>() != null)
            sb.AppendLine(path + ": tile " + Math.Round(p.x) + "," + Math.Round(p.y, 2).ToString(inv));
        for (int i = 0; i < go.transform.childCount; i++)
            Walk(go.transform.GetChild(i).gameObject, path + "/" + go.transform.GetChild(i).name, tiles, sb);
    }

    class HostError : Exception
    {
        public HostError(string message) : base(message) { }
    }
}
