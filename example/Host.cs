/*
 * Runs typed commands against the engine: a line splits on spaces, and its first word chooses one
 * of four actions. These are loading a scene and running one frame, running frames for a number of
 * seconds, invoking a method on a named object's behaviours, or printing the screen. Any exception
 * a command throws comes back as an "error:" line, so one bad line never ends the reading loop.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>The host's part of Unity: typed commands open scenes, run frames, click buttons and print the screen.</summary>
public static class Host
{
    /// <summary>
    /// Matches an exact name over the loaded scene only, so prefabs taken out by MakePrefab are not
    /// found; a missing name throws.
    /// </summary>
    public static GameObject Find(string name) =>
        Engine.objects.FirstOrDefault(o => o.name == name) ?? throw new ArgumentException("no object named " + name);

    /// <summary>Runs one command line and returns what it prints.</summary>
    public static string Command(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        try
        {
            switch (words.FirstOrDefault())
            {
                case null:
                    return "";
                case "scene":
                    SceneManager.LoadScene(words[1]);
                    // LoadScene only queues the scene; this frame builds it, so the next command
                    // already sees its objects.
                    Engine.Frame();
                    return "";
                case "wait":
                    // Seconds are rounded to 0.02 s frames, so "wait 1.5" runs 75 frames.
                    Engine.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                    return "";
                case "click":
                    Click(Find(words[1]), words[2], words.Length > 3 ? words[3] : null);
                    return "";
                case "show":
                    return Engine.Show();
                default:
                    return "error: unknown command " + words[0] + "\n";
            }
        }
        catch (Exception e)
        {
            // Reflection wraps a clicked method's own exception, and its inner message is the one
            // worth showing.
            return "error: " + (e is TargetInvocationException ? e.InnerException : e).Message + "\n";
        }
    }

    /// <summary>A button's click: the public method of a behaviour on the object, with the argument in the parameter's type.</summary>
    static void Click(GameObject target, string method, string argument)
    {
        // Behaviours are tried in component order, then methods with that name and the right
        // parameter count; the first whose parameter accepts the argument runs, and no other.
        foreach (MonoBehaviour behaviour in target.GetComponents<MonoBehaviour>())
            foreach (MethodInfo m in behaviour.GetType().GetMethods().Where(m => m.Name == method && m.GetParameters().Length == (argument == null ? 0 : 1)))
            {
                object value = argument == null ? null : Convert(argument, m.GetParameters()[0].ParameterType);
                if (argument == null || value != null)
                {
                    m.Invoke(behaviour, argument == null ? null : new[] { value });
                    return;
                }
            }
        throw new ArgumentException("no method " + method + (argument == null ? "()" : "(" + argument + ")") + " on " + target.name);
    }

    /// <summary>
    /// GameObject and Transform parameters take an object's name, AudioClip makes a clip of that
    /// name, and the rest go through ChangeType, as "3" to 3 for int. A bad format or an unknown
    /// name gives null, which Click treats as no match.
    /// </summary>
    static object Convert(string argument, Type type)
    {
        if (type == typeof(GameObject) || type == typeof(Transform))
        {
            GameObject found = Engine.objects.FirstOrDefault(o => o.name == argument);
            return type == typeof(Transform) ? found?.transform : found;
        }
        if (type == typeof(AudioClip)) return new AudioClip(argument);
        try
        {
            return System.Convert.ChangeType(argument, type, CultureInfo.InvariantCulture);
        }
        catch (FormatException)
        {
            return null;
        }
    }
}
