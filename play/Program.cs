// The start: does the part of Unity's player. It builds the scene named by the first argument
// (default Menu), then reads one command a line from standard input and runs frames for it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering.Universal;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Runs the game without a window: it registers the scene builders, loads the scene named by the
/// first argument or Menu, and runs one frame so the new scripts get Start before any command. It
/// then reads standard input one line at a time, skipping blank lines and stopping on "quit" or end
/// of input. Each command is echoed after "&gt; " and passed to Command, whose text is printed.
/// FormatException, IndexOutOfRangeException and ArgumentException are printed as an "error:" line
/// and reading goes on. Any other exception leaves Main.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        Scenes.Register();
        Host.LoadScene(args.Length > 0 ? args[0] : Core.Constants.Menu);
        Host.RunFrame();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                continue;
            }

            // The echo rejoins the split words, so runs of spaces show as one space.
            Console.WriteLine("> " + string.Join(' ', words));
            if (words[0] == "quit")
            {
                return;
            }

            // A missing argument also lands here: "wait" alone throws IndexOutOfRangeException on
            // words[1] and prints an error line.
            try
            {
                Console.Write(Command(words));
            }
            catch (Exception e) when (e is FormatException or IndexOutOfRangeException or ArgumentException)
            {
                Console.WriteLine("error: " + e.Message);
            }
        }
    }

    /// <summary>
    /// Runs one command; returns what it shows on the screen.
    /// </summary>
    public static string Command(params string[] words)
    {
        switch (words[0])
        {
            case "wait":
                // Host.Run rounds seconds / Host.Step to a frame count: "wait 1" runs 50 frames of
                // 0.02 s, and "wait 0.005" runs none.
                Host.Run(Number(words[1]));
                break;
            case "press":
                Host.Press(Key(words[1]));
                break;
            case "down":
                Host.Hold(Key(words[1]));
                break;
            case "up":
                Host.Release(Key(words[1]));
                break;
            case "mouse":
                // Only the pointer position is stored here; no frame runs, so OnMouseOver and
                // OnMouseExit follow on the next frame that runs.
                Host.Pointer = new Vector2(Number(words[1]), Number(words[2]));
                break;
            case "click":
                // The button's listeners are called directly, without the pointer, and then one
                // frame runs so that destroys and scene loads they ask for take effect.
                Active<Button>(words[1]).onClick.Invoke();
                Host.RunFrame();
                break;
            case "select":
                // The value is set without running a frame.
                Active<TMP_Dropdown>(words[1]).value = int.Parse(words[2], CultureInfo.InvariantCulture);
                break;
            case "validate":
                return Validate(words[1], words.Length > 2 ? words[2] : "");
            case "show":
                return Show();
            case "inspect":
                return Inspect(words[1], words.Length > 2 ? int.Parse(words[2], CultureInfo.InvariantCulture) : 3);
            default:
                return "unknown command; the commands are in README.md\n";
        }

        // Commands that only change state print nothing.
        return "";
    }

    private static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

    /// <summary>
    /// Key names ignore case, so "space" gives KeyCode.Space; an unknown name throws
    /// ArgumentException, which Main prints as an error.
    /// </summary>
    private static KeyCode Key(string word) => Enum.Parse<KeyCode>(word, true);

    /// <summary>
    /// Searches active objects with exactly this name in creation order and takes the first whose
    /// component exists and is enabled; the Unity bool test on c skips objects without one. With
    /// two active "Restart" buttons, the one created first is clicked.
    /// </summary>
    private static T Active<T>(string name) where T : Behaviour =>
        Host.Objects.Where(go => go.name == name).Select(go => go.GetComponent<T>()).FirstOrDefault(c => c && c.enabled) ??
        throw new ArgumentException($"no active {typeof(T).Name} on an object named {name}");

    /// <summary>
    /// Types the characters one by one through the validator, from empty text, as an input field does.
    /// </summary>
    private static string Validate(string kind, string chars)
    {
        TMP_InputValidator validator = kind switch
        {
            "digit" => new TMP_DigitValidator(),
            "phone" => new TMP_PhoneNumberValidator(),
            _ => throw new ArgumentException("validate takes digit or phone")
        };
        // Each character is fed with the text and caret left by the ones before, so the validator
        // may change either of them or reject the character.
        string text = "";
        int caret = 0;
        foreach (char ch in chars)
        {
            validator.Validate(ref text, ref caret, ch);
        }

        return $"text: {text}\ncaret: {caret}\n";
    }

    private static string Show()
    {
        // Only the five listed component kinds print a line; all others add an empty string.
        // Newlines in text are written as \n so each entry stays on one line.
        StringBuilder screen = new StringBuilder($"time scale: {Format(Time.timeScale)}\n");
        foreach (GameObject go in Host.Objects)
        {
            foreach (Component component in Host.Components(go))
            {
                screen.Append(component switch
                {
                    Button => $"button {go.name}\n",
                    TextMeshProUGUI text => $"text {go.name}: {text.text.Replace("\n", "\\n")}\n",
                    Image image => $"image {go.name}: sprite {Format(image.sprite)}, fill {Format(image.fillAmount)}\n",
                    TMP_Dropdown dropdown => $"dropdown {go.name}: {dropdown.value}\n",
                    Light2D light => $"light {go.name}: colour {light.color}, radius {Format(light.pointLightOuterRadius)}\n",
                    _ => ""
                });
            }
        }

        return screen.ToString();
    }

    /// <summary>
    /// The active objects whose name holds the text, nearest to the camera first, with the fields
    /// of each component.
    /// </summary>
    private static string Inspect(string name, int count)
    {
        // The first enabled camera on an active object sets the eye; without one the eye is the
        // origin. The cast to Vector2 drops z from the distance.
        Camera camera = Host.Objects.Select(go => go.GetComponent<Camera>()).FirstOrDefault(c => c && c.enabled);
        Vector2 eye = camera ? camera.transform.position : new Vector3();
        StringBuilder found = new StringBuilder();
        // The name match is a substring test. OrderBy is stable, so objects at equal distance keep
        // creation order, and Take limits the list; with the default count of 3, only the three
        // nearest are shown.
        foreach (GameObject go in Host.Objects.Where(g => g.name.Contains(name))
                     .OrderBy(g => ((Vector2)g.transform.position - eye).sqrMagnitude).Take(count))
        {
            found.Append($"{go.name} tag {go.tag} at {go.transform.position} scale {go.transform.localScale}\n");
            // Transform is left out because its position and scale are already on the header line.
            foreach (Component component in Host.Components(go).Where(c => c is not Transform))
            {
                string disabled = component is Behaviour { enabled: false } ? " (disabled)" : "";
                found.Append($"  {component.GetType().Name}{disabled}: {string.Join(", ", Fields(component))}\n");
            }
        }

        return found.Length > 0 ? found.ToString() : $"nothing active is named {name}\n";
    }

    private static IEnumerable<string> Fields(Component component)
    {
        // Walks from the concrete type up through its bases and stops at the engine classes, so
        // their own fields are never listed; DeclaredOnly keeps each field from appearing once per
        // level.
        for (Type t = component.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
        {
            foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                // A field backing an auto-property has its property name between angle brackets,
                // so "<Hp>k__BackingField" is shown as "Hp".
                string fieldName = field.Name.StartsWith('<') ? field.Name[1..field.Name.IndexOf('>')] : field.Name;
                yield return fieldName + " = " + Format(field.GetValue(component));
            }
        }
    }

    /// <summary>
    /// The order of the cases matters. A destroyed Unity object compares equal to null and prints
    /// "null" before its name would be read. GameObject comes before Object, and string and
    /// IDictionary come before IEnumerable, which they also are. A float such as 0.333 prints
    /// "0.33". A list shows at most eight items, with "..." for a ninth, so a 20-item list prints 8
    /// items and "...".
    /// </summary>
    private static string Format(object value) => value switch
    {
        null => "null",
        Object obj when !obj => "null",
        GameObject go => go.name + (go.activeSelf ? "" : " (inactive)"),
        Object obj => obj.name,
        string text => $"\"{text}\"",
        float number => number.ToString("0.##", CultureInfo.InvariantCulture),
        IDictionary dictionary => "{" + string.Join(", ", dictionary.Keys.Cast<object>().Select(k => $"{k}: {Format(dictionary[k])}")) + "}",
        IEnumerable items => "[" + string.Join(", ", items.Cast<object>().Take(9).Select((item, i) => i < 8 ? Format(item) : "...")) + "]",
        _ => Convert.ToString(value, CultureInfo.InvariantCulture)
    };
}
