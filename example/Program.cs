// The host: it does the engine's part for the game's scripts. It builds scene 0 (menu), reads
// commands from standard input, one a line, runs frames and prints what the game logs.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using ThirdPersonCover;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Program
{
    /// <summary>
    /// Reads commands until standard input ends, when ReadLine returns null; Engine.Quit runs only
    /// after the last line has been executed.
    /// </summary>
    public static void Main()
    {
        Start();
        string line;
        while ((line = Console.ReadLine()) != null)
            Execute(line);
        Engine.Quit();
    }

    /// <summary>A fresh world: both scenes registered, scene 0 built and its first frame run.</summary>
    public static void Start()
    {
        // Reset clears any earlier world before the scenes are registered, so calling Start again
        // begins from nothing; one frame runs after loading scene 0 so the menu is in place before
        // the first command is read.
        Engine.Reset();
        Engine.RegisterScene(0, Scenes.Menu);
        Engine.RegisterScene(1, Scenes.Game);
        Engine.LoadScene(0);
        Engine.Frame();
    }

    public static void Execute(string line)
    {
        // Splitting with RemoveEmptyEntries lets words be separated by runs of spaces; a blank or
        // all-space line gives no words and is ignored without running a frame.
        string[] a = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (a.Length == 0)
            return;
        // Any failure, such as a missing word (index out of range), a number that does not parse
        // or an unknown object name, goes to Engine.LogException instead of ending the input loop,
        // so later commands still run.
        try
        {
            switch (a[0])
            {
                case "load":
                    // The load happens at the end of the first frame; the new scene starts in the second.
                    SceneManager.LoadScene(int.Parse(a[1]));
                    Engine.Frame();
                    Engine.Frame();
                    break;
                // click Type.Method followed by words calls that public method, e.g. "click
                // WeaponsStore.OnNextButtonClick" with no arguments; the remaining words become
                // its arguments.
                case "click": Click(a[1], a.Skip(2).ToArray()); break;
                // First throws when no button found has that name, and the catch below logs it.
                case "press": Object.FindObjectsOfType<Button>().First(b => b.name == a[1]).onClick.Invoke(); break;
                // The pointer takes the x and y words, with z fixed at 0.
                case "pointer": Input.mousePosition = new Vector3(Number(a[1]), Number(a[2]), 0); break;
                // Point reads three numbers starting at word 2, so "move Player 0 1 5" places
                // Player at (0, 1, 5).
                case "move": Named(a[1]).transform.position = Point(a, 2); break;
                case "look": Named(a[1]).transform.LookAt(Point(a, 2)); break;
                // With a fourth word the message carries a Hit whose Damage is that number, e.g.
                // "send Enemy OnHit 30"; with three words it is sent with no argument.
                case "send":
                    if (a.Length > 3)
                        Named(a[1]).SendMessage(a[2], new Hit { Damage = Number(a[3]) });
                    else
                        Named(a[1]).SendMessage(a[2]);
                    break;
                case "slide": Named(a[1]).GetComponent<Slider>().value = Number(a[2]); break;
                case "wait": Engine.Run(Number(a[1])); break;
                case "state": Console.WriteLine(State(Named(a[1]))); break;
                case "show":
                    foreach (Text text in Object.FindObjectsOfType<Text>())
                        Console.WriteLine(Path(text.transform) + ": " + text.text);
                    break;
                case "prefs": Console.WriteLine(PlayerPrefs.Describe()); break;
                // Returning here skips the frame step below, so an unknown command advances no
                // time.
                default: Console.WriteLine("Unknown command: " + a[0]); return;
            }
            // A command that acts lasts a frame, as a tap does.
            if (a[0] is "click" or "press" or "slide" or "move" or "look" or "send")
                Engine.Frame();
        }
        catch (Exception e)
        {
            // Method.Invoke in Click wraps a script's own exception in TargetInvocationException;
            // unwrapping logs the exception the script threw rather than the wrapper.
            Engine.LogException(e is TargetInvocationException t ? t.InnerException : e);
        }
    }

    /// <summary>Calls a public method on the first active component of the type, as a scene button does.</summary>
    static void Click(string target, string[] args)
    {
        // Splitting at the last dot lets a namespaced name work:
        // "FPSWeapons.GameController.MissionFailed" gives type "FPSWeapons.GameController" and
        // method "MissionFailed"; a target with no dot gives -1 and Substring throws.
        int dot = target.LastIndexOf('.');
        string typeName = target.Substring(0, dot), methodName = target.Substring(dot + 1);
        // A type matches by short name or full name; when several components share it, the first
        // one returned wins.
        MonoBehaviour component = Object.FindObjectsOfType<MonoBehaviour>().FirstOrDefault(m => m.GetType().Name == typeName || m.GetType().FullName == typeName)
            ?? throw new ArgumentException("No active " + typeName);
        // Overloads are told apart only by parameter count; the first public method with that name
        // and count is used, and none at all makes First throw.
        MethodInfo method = component.GetType().GetMethods().First(m => m.Name == methodName && m.GetParameters().Length == args.Length);
        // Each remaining word is converted by Value to the type of the parameter in the same
        // position.
        method.Invoke(component, method.GetParameters().Select((p, i) => Value(args[i], p.ParameterType)).ToArray());
    }

    /// <summary>
    /// Enums parse by member name, bool accepts true or false in any letter case, int and float
    /// parse in invariant culture, and every other parameter type receives the word unchanged.
    /// </summary>
    static object Value(string text, Type type) =>
        type.IsEnum ? Enum.Parse(type, text)
        : type == typeof(bool) ? bool.Parse(text)
        : type == typeof(int) ? int.Parse(text, CultureInfo.InvariantCulture)
        : type == typeof(float) ? Number(text)
        : (object)text;

    /// <summary>
    /// Invariant culture makes "0.5" parse the same whatever the machine's locale.
    /// </summary>
    static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);
    static Vector3 Point(string[] a, int from) => new Vector3(Number(a[from]), Number(a[from + 1]), Number(a[from + 2]));
    static GameObject Named(string name) => Engine.Find(name) ?? throw new ArgumentException("No object named " + name);
    /// <summary>
    /// Walks up through the parents to the root, so a label prints as e.g.
    /// Canvas/FPSHUD/KillCount/KillCountText.
    /// </summary>
    static string Path(Transform t) => t.parent ? Path(t.parent) + "/" + t.name : t.name;

    /// <summary>
    /// Builds one line: name, active flag, world position and local scale, then one clause for each
    /// of Text, Image, Slider, Camera and AudioSource the object carries, in that order.
    /// </summary>
    public static string State(GameObject g)
    {
        string state = g.name + ": active " + g.activeSelf + ", position " + g.transform.position + ", scale " + g.transform.localScale;
        if (g.GetComponent<Text>() is Text text)
            state += ", text \"" + text.text + "\"";
        if (g.GetComponent<Image>() is Image image)
        {
            // overrideSprite is preferred over sprite; with neither, the clause prints "none" and
            // skips the size.
            Sprite sprite = image.overrideSprite ?? image.sprite;
            state += ", sprite " + (sprite ? sprite.name + " " + sprite.rect.width + "x" + sprite.rect.height : "none")
                + ", fill " + image.fillAmount.ToString("0.00", CultureInfo.InvariantCulture) + ", alpha " + image.color.a.ToString("0.00", CultureInfo.InvariantCulture);
        }
        if (g.GetComponent<Slider>() is Slider slider)
            state += ", value " + slider.value.ToString(CultureInfo.InvariantCulture);
        if (g.GetComponent<Camera>() is Camera camera)
            state += ", field of view " + camera.fieldOfView.ToString(CultureInfo.InvariantCulture);
        // Every AudioSource adds its own clause; the last clip is the final entry of played, or
        // "none" when nothing has been played.
        foreach (AudioSource source in g.GetComponents<AudioSource>())
            state += ", audio volume " + source.volume.ToString(CultureInfo.InvariantCulture) + ", last clip " + (source.played.LastOrDefault()?.name ?? "none");
        return state;
    }
}
