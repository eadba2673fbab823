// The engine's part: typed lines become frames, input, contacts and UI calls, as the engine and
// its physics would send them; `look` prints what the game computed.
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Commands
{
    /// <summary>
    /// DeclaredOnly limits every lookup to members declared on the exact type asked, so Send sees
    /// only a component's own class, while Look climbs the base types itself.
    /// </summary>
    const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

    /// <summary>Runs one typed line; unknown commands and names are reported and skipped.</summary>
    public static void Execute(string line)
    {
        // Runs of spaces give no empty words; a blank line yields no words and returns before
        // anything runs.
        var w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0) return;
        // F and O run only when a case calls them, inside the try: a missing word throws
        // IndexOutOfRangeException, a bad number FormatException and an unknown name
        // ArgumentException. Invariant culture reads "0.5" as a half on any machine.
        float F(int i) => float.Parse(w[i], CultureInfo.InvariantCulture);
        GameObject O(int i) => Engine.Find(w[i]) ?? throw new ArgumentException($"no object named {w[i]}");
        try
        {
            switch (w[0])
            {
                case "wait": Engine.Run(F(1)); break;
                case "axis": Input.SetAxis(w[1], F(2)); break;
                case "press": Input.Press(w[1]); break;
                case "mouse": Input.mousePosition = new Vector3(F(1), F(2), 0); break;
                // Engine.Trigger and Engine.Collide report whether contact was made; Contact
                // prints only when it was not.
                case "enter": Contact(Engine.Trigger(O(1), O(2), "OnTriggerEnter"), w); break;
                case "stay": Contact(Engine.Trigger(O(1), O(2), "OnTriggerStay"), w); break;
                case "hit": Contact(Engine.Collide(O(1), O(2)), w); break;
                case "move": O(1).transform.position = new Vector3(F(2), F(3), F(4)); break;
                // The number is optional: "send Menu Play" looks for a method with no parameters,
                // "send Menu Volume 0.5" for a one-parameter method or a field.
                case "send": Send(O(1), w[2], w.Length > 3 ? F(3) : (float?)null); break;
                case "look": Console.WriteLine(Look(O(1))); break;
                case "prefs": foreach (var p in PlayerPrefs.All) Console.WriteLine($"{p.Key} = {p.Value}"); break;
                default: Console.WriteLine($"unknown command: {w[0]}"); break;
            }
        }
        catch (Exception e) when (e is ArgumentException or FormatException or IndexOutOfRangeException)
        {
            // Exceptions of other types, such as a NullReferenceException from game code, are not
            // caught and leave Execute.
            Console.WriteLine($"skipped '{line}': {e.Message}");
        }
    }

    static void Contact(bool made, string[] w)
    {
        if (!made) Console.WriteLine($"no contact: {w[1]} and {w[2]} need to be active with an enabled collider");
    }

    /// <summary>A UI button, slider or animation event calls a script's method; an animation can also set a script's field.</summary>
    static void Send(GameObject g, string member, float? number)
    {
        // Components are tried in order; the first with a matching method, or else a settable
        // field, takes the value and the rest are not tried.
        foreach (var c in g.Components.OfType<MonoBehaviour>())
        {
            // Methods match by name and parameter count only; among overloads with that count the
            // first returned wins.
            var m = c.GetType().GetMethods(Fields).FirstOrDefault(x => x.Name == member && x.GetParameters().Length == (number.HasValue ? 1 : 0));
            if (m != null)
            {
                // Convert.ChangeType turns the float into the parameter's type, so 2.6 becomes 3
                // for an int parameter.
                m.Invoke(c, number.HasValue ? new object[] { Convert.ChangeType(number.Value, m.GetParameters()[0].ParameterType) } : null);
                return;
            }
            var f = c.GetType().GetField(member, Fields);
            if (f != null && number.HasValue)
            {
                // A bool field takes any nonzero number as true, so 1 sets it and 0 clears it. A
                // field name sent without a number is not set.
                f.SetValue(c, f.FieldType == typeof(bool) ? number != 0 : Convert.ChangeType(number.Value, f.FieldType));
                return;
            }
        }
        Console.WriteLine($"{g.name} has no {member} to send to");
    }

    public static string Look(GameObject g)
    {
        var text = $"{g.name} ({(g.activeInHierarchy ? "active" : "inactive")}) at {g.transform.position}, rotation {g.transform.eulerAngles}, scale {g.transform.localScale}";
        foreach (var c in g.Components.Where(c => c is not Transform))
        {
            text += $"\n  {c.GetType().Name}:";
            // Each class from the component's own up to, but not including, Component adds its
            // fields; auto-property backing fields such as <speed>k__BackingField print as speed.
            for (var t = c.GetType(); t != typeof(Component) && t != typeof(UnityEngine.Object); t = t.BaseType)
                foreach (var f in t.GetFields(Fields))
                    text += $" {f.Name.Replace("<", "").Replace(">k__BackingField", "")}={Show(f.GetValue(c))}";
        }
        // Only direct children are listed, each with its own active flag, not whether it is active
        // in the hierarchy.
        foreach (Transform child in g.transform)
            text += $"\n  child {child.name} ({(child.gameObject.activeSelf ? "active" : "inactive")})";
        return text;
    }

    /// <summary>
    /// Case order matters: strings come before IEnumerable so they are not split into chars. Floats
    /// show up to three decimals, 1.23456 as 1.235; a Unity object that tests false prints
    /// destroyed; other classes list public fields recursively; structs such as Vector3 use
    /// ToString.
    /// </summary>
    static string Show(object v) => v switch
    {
        null => "null",
        string s => s,
        float f => f.ToString("0.###", CultureInfo.InvariantCulture),
        UnityEngine.Object o => o ? o.name : "destroyed",
        IEnumerable e => Items(e.Cast<object>().ToList()),
        _ when v.GetType().IsClass => "{" + string.Join(" ", v.GetType().GetFields().Select(f => $"{f.Name}={Show(f.GetValue(v))}")) + "}",
        _ => v.ToString(),
    };

    // Long lists, such as the sounds a source has played, show their last items.
    static string Items(System.Collections.Generic.List<object> items) =>
        (items.Count > 6 ? $"{items.Count} in all, last: " : "") + "[" + string.Join(", ", items.TakeLast(6).Select(Show)) + "]";
}
