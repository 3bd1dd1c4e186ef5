/*
 * Runs the game from typed commands. The constructor resets the engine and hooks up the scene
 * builder and the quit event. Boot loads scene 0 at once, queues scene 1 as an async load and runs
 * frames until the menu has started. Run reads lines, drops # comments and hands each line to
 * Execute, which dispatches on its first word. Call and Set find their target with Find, the first
 * component of the named type on an active object, and turn text arguments into values with Parse.
 * A failing command prints its error and the run goes on.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Plays Unity's part: loads the scenes, runs frames of 1/30 s and turns typed commands into
/// clicks, keys and touches.
/// </summary>
public class Host
{
    const float FrameTime = 1f / 30f;

    /// <summary>
    /// Set once the game calls Application.Quit.
    /// </summary>
    public bool Quit { get; private set; }

    public Host()
    {
        // Makes float.Parse and printed numbers use '.' whatever the machine's locale is.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Engine.Reset();
        Engine.SceneBuilder = Scenes.Build;
        // Wait and Run both stop once this handler has set Quit.
        Application.quitting += () => Quit = true;
    }

    /// <summary>
    /// Loads the boot scene, then the menu, as the game's start would.
    /// </summary>
    public void Boot()
    {
        Engine.LoadScene(0);
        SceneManager.LoadSceneAsync(1);
        // Two frames are needed. In the first, the queued load advances and builds the menu, which
        // wakes its scripts. In the second, those scripts get Start and their first Update.
        Wait(2 * FrameTime);
    }

    public void Wait(float seconds)
    {
        // Seconds are rounded to whole 1/30 s frames, with at least one frame: 0.5 gives 15
        // frames, and 0.01 rounds to 0 and still runs 1.
        for (int i = Math.Max(1, (int)Math.Round(seconds / FrameTime)); i > 0 && !Quit; i--)
        {
            Engine.Frame(FrameTime);
        }
    }

    /// <summary>
    /// Runs each line until the input ends or the game quits.
    /// </summary>
    public void Run(TextReader input, bool echo)
    {
        string line;
        while (!Quit && (line = input.ReadLine()) != null)
        {
            // Everything after the first '#' is dropped, so a typed value can't contain '#'.
            line = line.Split('#')[0].Trim();
            if (line.Length == 0)
            {
                continue;
            }
            if (echo)
            {
                Console.WriteLine("> " + line);
            }
            try
            {
                Execute(line);
            }
            catch (Exception e)
            {
                // Reflection wraps an exception thrown inside an invoked game method, so the inner
                // message is the script's own.
                Console.WriteLine("error: " + (e.InnerException ?? e).Message);
            }
        }
        if (Quit)
        {
            Console.WriteLine("[Application] quit");
        }
    }

    public void Execute(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // A missing word makes words[i] throw, and Run prints that as the command's error.
        float Number(int i) => float.Parse(words[i], CultureInfo.InvariantCulture);
        switch (words[0])
        {
            case "call":
                Call(words[1], words[2], words.Skip(3).ToArray());
                break;
            case "set":
                // The rest of the line becomes one value, so a string may contain spaces, though
                // runs of spaces collapse to one.
                Set(words[1], words[2], string.Join(" ", words.Skip(3)));
                break;
            case "key":
                // The key, touch and mouse commands only set input. Scripts read it in the next
                // frame's Update, and the end of that frame clears it, so a wait has to follow.
                Input.PressKey(Enum.Parse<KeyCode>(words[1]));
                break;
            case "touch":
                Input.Drag(Number(1));
                break;
            case "mouse":
                // The arguments are button, x, y and the "Mouse Y" axis delta.
                Input.HoldMouse((int)Number(1), new Vector3(Number(2), Number(3), 0f), Number(4));
                break;
            case "wait":
                Wait(Number(1));
                break;
            case "show":
                Show();
                break;
            case "prefs":
                foreach (var pref in PlayerPrefs.All)
                {
                    Console.WriteLine(pref.Key + " = " + Convert.ToString(pref.Value, CultureInfo.InvariantCulture));
                }
                break;
            default:
                throw new ArgumentException("unknown command " + words[0]);
        }
    }

    /// <summary>
    /// A button's click: the public method of the first active object of that type.
    /// </summary>
    void Call(string typeName, string methodName, string[] args)
    {
        Component target = Find(typeName);
        // Picks the first public method with this name and argument count. Overloads with equal
        // counts can't be told apart.
        MethodInfo method = target.GetType().GetMethods().FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == args.Length)
            ?? throw new ArgumentException("no method " + methodName + " with " + args.Length + " arguments");
        method.Invoke(target, method.GetParameters().Select((p, i) => Parse(p.ParameterType, args[i])).ToArray());
    }

    /// <summary>
    /// What another script would set: a public field of the first active object of that type.
    /// </summary>
    void Set(string typeName, string fieldName, string value)
    {
        Component target = Find(typeName);
        FieldInfo field = target.GetType().GetField(fieldName) ?? throw new ArgumentException("no field " + fieldName);
        field.SetValue(target, Parse(field.FieldType, value));
    }

    static Component Find(string typeName)
    {
        // Types are matched by simple name across the game and engine assemblies, and the type
        // must derive from Component.
        Type type = new[] { typeof(MainMenu).Assembly, typeof(Engine).Assembly }.SelectMany(a => a.GetTypes())
            .FirstOrDefault(t => t.Name == typeName && typeof(Component).IsAssignableFrom(t)) ?? throw new ArgumentException("no type " + typeName);
        // FindObjectOfType skips inactive objects, so a script on a hidden panel can't be
        // targeted.
        return (Component)UnityEngine.Object.FindObjectOfType(type) ?? throw new ArgumentException("no active " + typeName);
    }

    /// <summary>
    /// A component argument names a scene object, active or not.
    /// </summary>
    static object Parse(Type type, string text)
    {
        if (typeof(Component).IsAssignableFrom(type))
        {
            // Unlike Find, this searches every object, inactive ones included, by GameObject name
            // and takes the first that has the component.
            return Engine.Objects.Where(o => o.name == text).Select(o => o.GetComponent(type)).FirstOrDefault(c => c != null)
                ?? throw new ArgumentException("no " + type.Name + " named " + text);
        }
        // Enums are parsed by member name. Anything else goes through Convert.ChangeType, so "1.5"
        // becomes a float and "true" a bool.
        return type.IsEnum ? Enum.Parse(type, text) : Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// The scene index, then each active object by path with what its UI holds.
    /// </summary>
    void Show()
    {
        Console.WriteLine("scene " + SceneManager.GetActiveScene().buildIndex);
        // Objects are listed in creation order, so each parent prints before the children built
        // under it.
        foreach (GameObject go in Engine.Objects.Where(o => o.activeInHierarchy))
        {
            string details = string.Join(" ", go.GetComponents<Component>().Select(Describe).Where(d => d != null));
            // TrimEnd drops the trailing space when no component has anything to describe.
            Console.WriteLine((Path(go.transform) + " " + details).TrimEnd());
        }
    }

    static string Path(Transform t)
    {
        return t.parent == null ? t.gameObject.name : Path(t.parent) + "/" + t.gameObject.name;
    }

    static string Describe(Component c)
    {
        switch (c)
        {
            case Text text:
                return "\"" + text.text + "\"";
            case Image image:
                // The fill is shown only when it is below 1: a fill of 0.5 prints "fill 0.50".
                return "colour " + image.color + (image.fillAmount < 1f ? " fill " + image.fillAmount.ToString("0.00") : "");
            case Button button:
                return (button.interactable ? "interactable" : "not interactable") + (button.enabled ? "" : " disabled");
            case Slider slider:
                return "value " + slider.value;
            case Camera camera:
                return "camera at " + camera.transform.position + " fov " + camera.fieldOfView.ToString("0.0");
            case Animator animator:
                return "animator " + (animator.enabled ? "on" : "off") + (animator.GetBool("FadeOut") ? " FadeOut" : "");
            case AudioSource audio:
                // A mute source always prints "muted". A silent, unmuted one returns null and is
                // left out.
                return audio.mute ? "muted" : audio.isPlaying ? "playing " + audio.clip.name : null;
            case RCC_Camera rcc:
                // The car is tested with Object's bool conversion, so a destroyed car prints
                // "none".
                return "distance " + rcc.distance + " height " + rcc.height + " following " + (rcc.playerCar ? rcc.playerCar.name : "none");
            case RCC_CarControllerV3 car:
                return (car.canControl ? "control on" : "control off") + ", engine " + (car.engineRunning ? "on" : "off");
            default:
                return null;
        }
    }
}
