// The start: does the engine's part and no more. It builds the scenes (Scenes.cs), runs frames, and
// turns commands on standard input into what a user does: the messages the app's buttons and
// controls send, drags and typing, the back key, waiting, and a look at the screen.
//   dotnet run --project host -- [--screen WxH] [--touches N] [--web URL]
//   commands: send OBJECT METHOD [ARG] | set OBJECT VALUE | key escape | wait SECONDS | show | quit
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;

public class AppHost
{
    public const float frameTime = 0.02f;

    readonly int width_ = 768;
    readonly int height_ = 1024;
    readonly int touches_;
    readonly string webUrl_;

    public AppHost(params string[] args)
    {
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--screen")
            {
                string[] size = args[i + 1].Split('x');
                width_ = int.Parse(size[0]);
                height_ = int.Parse(size[1]);
            }
            else if (args[i] == "--touches") touches_ = int.Parse(args[i + 1]);
            else if (args[i] == "--web") webUrl_ = args[i + 1];
            else throw new ArgumentException("unknown option " + args[i]);
        }
    }

    public static void Main(string[] args)
    {
        var host = new AppHost(args);
        host.start();
        string line;
        while ((line = Console.ReadLine()) != null && host.execute(line)) { }
    }

    /// <summary>Launches the app: the splash scene, or as the web player the main scene.</summary>
    public void start()
    {
        Engine.Clear();
        Screen.width = width_;
        Screen.height = height_;
        Input.touchCount = touches_;
        Application.isWebPlayer = webUrl_ != null;
        Application.srcValue = webUrl_ ?? string.Empty;
        Engine.levelNames = Scenes.levelNames;
        Engine.levelLoader = Scenes.load;
        Application.LoadLevel(webUrl_ != null ? 1 : 0);
        Engine.Frame(0f);
    }

    /// <summary>Runs one command; false when the app has quit or was told to.</summary>
    public bool execute(string line)
    {
        string[] words = line.Trim().Split(' ', 4, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return true;
        switch (words[0])
        {
            case "send": send(words[1], words[2], words.Length > 3 ? words[3] : null); break;
            case "set": set(words[1], string.Join(" ", words.Skip(2))); break;
            case "key":
                Input.pressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true));
                Engine.Frame(frameTime);
                break;
            case "wait": wait(float.Parse(words[1], CultureInfo.InvariantCulture)); break;
            case "show": Console.Write(show()); break;
            case "quit": return false;
            default: Console.WriteLine("unknown command: " + line); break;
        }
        return !Engine.quitRequested;
    }

    /// <summary>Frames of 0.02 s; paced in real time while a web request is under way.</summary>
    public void wait(float seconds)
    {
        for (int i = 0; i < Math.Round(seconds / frameTime) && !Engine.quitRequested; i++)
        {
            if (WWW.pendingRequests > 0) Thread.Sleep((int)(frameTime * 1000));
            Engine.Frame(frameTime);
        }
    }

    static GameObject find(string name)
    {
        GameObject go = GameObject.Find(name);
        if (go == null) Console.WriteLine("no active object named " + name);
        return go;
    }

    /// <summary>A button's or control's message; ARG is converted to the method's parameter type.</summary>
    public void send(string objectName, string method, string arg)
    {
        GameObject go = find(objectName);
        if (go == null) return;
        if (arg == null)
        {
            go.SendMessage(method);
            return;
        }
        Type parameter = go.GetComponents<MonoBehaviour>()
            .SelectMany(b => b.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            .Where(m => m.Name == method && m.GetParameters().Length == 1)
            .Select(m => m.GetParameters()[0].ParameterType).FirstOrDefault() ?? typeof(string);
        go.SendMessage(method, Convert.ChangeType(arg, parameter, CultureInfo.InvariantCulture));
    }

    /// <summary>What a drag or typing does: the control takes the value, then sends its message.</summary>
    public void set(string objectName, string value)
    {
        GameObject go = find(objectName);
        if (go == null) return;
        MonoBehaviour script = null;
        string method = null;
        if (go.GetComponent<UISlider>() is UISlider slider)
        {
            slider.Value = float.Parse(value, CultureInfo.InvariantCulture);
            (script, method) = (slider.scriptWithMethodToInvoke, slider.methodToInvoke);
        }
        else if (go.GetComponent<UIStateToggleBtn>() is UIStateToggleBtn toggle)
        {
            toggle.SetToggleState(value);
            (script, method) = (toggle.scriptWithMethodToInvoke, toggle.methodToInvoke);
        }
        else if (go.GetComponent<UITextField>() is UITextField field)
        {
            field.Text = value;
            (script, method) = (field.scriptWithMethodToInvoke, field.methodToInvoke);
        }
        else Console.WriteLine(objectName + " takes no value");
        if (script != null && !string.IsNullOrEmpty(method)) script.SendMessage(method);
    }

    /// <summary>The screen: every active text, slider, toggle and progress bar, by object name.</summary>
    public static string show()
    {
        var screen = new StringBuilder();
        foreach (GameObject root in Engine.allObjects.Where(go => go.transform.parent == null)) show(root, screen);
        return screen.ToString();
    }

    static void show(GameObject go, StringBuilder screen)
    {
        if (!go.activeInHierarchy || go.GetComponent<UIPanel>() is UIPanel panel && !panel.shown) return;
        string label = (go.transform.parent != null ? go.transform.parent.name + "/" : string.Empty) + go.name + ": ";
        if (go.GetComponent<SpriteText>() is SpriteText text) screen.AppendLine(label + text.Text);
        if (go.GetComponent<UISlider>() is UISlider slider) screen.AppendLine(label + slider.Value.ToString(CultureInfo.InvariantCulture));
        if (go.GetComponent<UIStateToggleBtn>() is UIStateToggleBtn toggle) screen.AppendLine(label + toggle.StateName);
        if (go.GetComponent<UIProgressBar>() is UIProgressBar bar) screen.AppendLine(label + (bar.hidden ? "(hidden)" : bar.Value.ToString("0.00", CultureInfo.InvariantCulture)));
        for (int i = 0; i < go.transform.childCount; i++) show(go.transform.GetChild(i).gameObject, screen);
    }
}
