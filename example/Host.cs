/*
 * Drives the game from text commands. Start resets the engine, registers scene 0 (menu) and scene
 * 2 (battle) and the prefabs, loads scene 0 and runs one frame. Execute splits a line on spaces
 * and dispatches it: click, type and key each act and then advance one frame, so their effect
 * shows in the next show; wait runs the engine for a span of seconds. Find and Screen both read
 * Engine.SceneObjects, but Find matches active objects by name while Screen walks down from the
 * roots.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The engine's part of the game: it registers the scenes and prefabs, loads the menu, and passes
/// on the clicks, typing and keys of the commands.
/// </summary>
public static class Host
{
    public static void Start()
    {
        Engine.Reset();
        Engine.RegisterScene(0, MenuScene.Build);
        Engine.RegisterScene(2, BattleScene.Build);
        // Prefabs are registered before any scene loads, because BattleScene.Build reads
        // Prefabs.scoreRow and Prefabs.killIcon.
        Prefabs.Register();
        Engine.LoadScene(0);
        Engine.Frame();
    }

    public static GameObject Find(string name)
    {
        // With duplicate names, the first active match in SceneObjects order wins; objects under
        // an inactive parent are never found.
        return Engine.SceneObjects.FirstOrDefault(go => go.activeInHierarchy && go.name == name);
    }

    /// <summary>Runs one command line and returns what it prints.</summary>
    public static string Execute(string line)
    {
        // Empty entries are dropped, so repeated spaces between words do no harm; a blank line
        // returns an empty string.
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return "";
        }
        switch (words[0])
        {
            case "click":
                if (words.Length < 3) return "usage: click OBJECT METHOD [ARG]";
                // Everything after the method name becomes one argument, rejoined with single
                // spaces.
                string result = Click(words[1], words[2], words.Length > 3 ? string.Join(" ", words.Skip(3)) : null);
                Engine.Frame();
                return result;
            case "type":
                if (words.Length < 2) return "usage: type OBJECT TEXT";
                InputField field = Find(words[1]) != null ? Find(words[1]).GetComponent<InputField>() : null;
                if (field == null) return "no active input field " + words[1];
                // With no words after the object name the field is set to an empty string.
                field.text = string.Join(" ", words.Skip(2));
                Engine.Frame();
                return "";
            case "key":
                KeyCode key;
                // An unknown or missing key name answers with the full list of KeyCode names.
                if (words.Length < 2 || !Enum.TryParse(words[1], out key)) return "keys: " + string.Join(", ", Enum.GetNames(typeof(KeyCode)));
                Engine.PressKey(key);
                Engine.Frame();
                return "";
            case "wait":
                float seconds;
                // The invariant culture makes "0.5" parse the same under any system locale.
                if (words.Length < 2 || !float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds)) return "usage: wait SECONDS";
                Engine.Run(seconds);
                return "";
            case "show":
                return Screen();
            default:
                return "commands: click OBJECT METHOD [ARG], type OBJECT TEXT, key KEYCODE, wait SECONDS, show, quit";
        }
    }

    static string Click(string objectName, string methodName, string arg)
    {
        GameObject go = Find(objectName);
        if (go == null) return "no active object " + objectName;
        foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
        {
            // The first MonoBehaviour, in component order, that has a public method with this name
            // and 0 or 1 parameters (1 when an argument was given) is used.
            MethodInfo m = mb.GetType().GetMethods().FirstOrDefault(x => x.Name == methodName && x.GetParameters().Length == (arg == null ? 0 : 1));
            if (m == null) continue;
            object[] args = null;
            if (arg != null)
            {
                Type t = m.GetParameters()[0].ParameterType;
                // Strings pass unchanged; other types go through Convert.ChangeType, so "3"
                // becomes 3 for an int parameter.
                try { args = new[] { t == typeof(string) ? arg : Convert.ChangeType(arg, t, CultureInfo.InvariantCulture) }; }
                catch (FormatException) { return methodName + " takes " + t.Name; }
            }
            // The error count is noted before the call, so only errors logged during this call
            // count; an exception thrown inside the method is logged here as its inner type and
            // message.
            int errors = Engine.errors.Count;
            try { m.Invoke(mb, args); }
            catch (TargetInvocationException e) { Debug.LogError(e.InnerException.GetType().Name + ": " + e.InnerException.Message); }
            return Engine.errors.Count > errors ? "error: " + Engine.errors.Last().Split('\n')[0] : "";
        }
        // Reached when no component has a matching method.
        return "no method " + methodName + (arg == null ? "" : "(" + arg + ")") + " on " + objectName;
    }

    /// <summary>Each active object's path, with its text where it has one; cameras with their position.</summary>
    public static string Screen()
    {
        StringBuilder sb = new StringBuilder();
        // Starts at the root objects only; Print walks the children.
        foreach (GameObject go in Engine.SceneObjects.Where(o => o.transform.parent == null)) Print(go.transform, "", sb);
        return sb.ToString();
    }

    static void Print(Transform t, string path, StringBuilder sb)
    {
        // An inactive object hides its whole subtree from the output.
        if (!t.gameObject.activeSelf) return;
        path += t.name;
        Text text = t.GetComponent<Text>();
        InputField input = t.GetComponent<InputField>();
        sb.Append(path);
        // Lines read as slash-separated paths, for example World/topBar/txt_Timer followed by its
        // text; input fields show their text in brackets, and names ending in Camera or Cam show
        // their world position.
        if (text != null) sb.Append(": " + text.text);
        else if (input != null) sb.Append(": [" + input.text + "]");
        else if (t.name.EndsWith("Camera") || t.name.EndsWith("Cam")) sb.Append(" at " + t.position);
        sb.AppendLine();
        for (int i = 0; i < t.childCount; i++) Print(t.GetChild(i), path + "/", sb);
    }
}
