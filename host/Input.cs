using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The player's touches as typed lines, each standing for a tap on a button that the scene would wire:
/// "Type.Method [argument]" calls that public method on the live component, as the button's listener
/// would ("Type#N.Method" for the Nth of several live ones); "key NAME" holds a key down for one
/// frame; "wait SECONDS" runs the frame loop that long; "click NAME" taps the live object of that
/// name, as Unity's event system does ("NAME#N" for the Nth); "show Type" prints the texts that the live
/// component shows; "touch X Y" puts the finger down at that world point, "drag X Y" moves it there
/// while held, "release" lifts it (each one frame).
/// </summary>
public static class TypedInput
{
    public static void Run(string line)
    {
        try
        {
            Dispatch(line);
        }
        catch (Exception e) when (e is FormatException || e is ArgumentException || e is OverflowException || e is InvalidCastException)
        {
            // An argument that can't be read: the line is refused and the run goes on.
            Console.WriteLine("? " + line);
        }
    }

    static void Dispatch(string line)
    {
        string[] words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#"))
        {
            return;
        }
        string argument = words.Length > 1 ? words[1].Trim() : null;
        if (argument == null && (words[0] == "show" || words[0] == "click"))
        {
            Console.WriteLine("? " + line);
            return;
        }
        switch (words[0])
        {
            case "wait":
                Engine.RunFor(float.Parse(argument, CultureInfo.InvariantCulture));
                return;
            case "key":
                Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), argument, true));
                Engine.Frame();
                return;
            case "show":
                Show(argument);
                return;
            case "click":
                Click(argument);
                Engine.Frame();
                return;
            case "touch":
            case "drag":
                Finger(words[0], argument);
                Engine.Frame();
                return;
            case "release":
                Input.FingerUp();
                Engine.Frame();
                return;
        }
        int dot = words[0].LastIndexOf('.');
        if (dot < 0)
        {
            Console.WriteLine("? " + line);
            return;
        }
        Tap(words[0].Substring(0, dot), words[0].Substring(dot + 1), argument);
        Engine.Frame();
    }

    /// <summary>Puts the finger down at, or drags it to, the world point "X Y": the screen point that the main camera maps back to it.</summary>
    static void Finger(string verb, string argument)
    {
        string[] xy = (argument ?? "").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (xy.Length != 2 || Camera.main == null)
        {
            Console.WriteLine("? " + verb + " " + argument + (Camera.main == null ? " (no main camera)" : ""));
            return;
        }
        Vector3 world = new Vector3(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture));
        Vector2 screen = Camera.main.WorldToScreenPoint(world);
        if (verb == "touch")
        {
            Input.FingerDown(screen);
        }
        else
        {
            Input.FingerMove(screen);
        }
    }

    /// <summary>The live component of that type; "Type#N" takes the Nth (from 0, in creation order).</summary>
    static Component Live(string typeName)
    {
        int index = -1;
        int hash = typeName.IndexOf('#');
        if (hash > 0)
        {
            index = int.Parse(typeName.Substring(hash + 1));
            typeName = typeName.Substring(0, hash);
        }
        Type type = Engine.FindType(typeName);
        Component[] live = type == null ? new Component[0] : UnityEngine.Object.FindObjectsOfType(type).OfType<Component>().ToArray();
        Component found = index < 0 ? live.LastOrDefault() : index < live.Length ? live[index] : null;
        if (found == null)
        {
            Console.WriteLine("? no live " + typeName);
        }
        return found;
    }

    static void Tap(string typeName, string methodName, string argument)
    {
        Component target = Live(typeName);
        if (target == null)
        {
            return;
        }
        MethodInfo method = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
            .Where(m => m.Name == methodName && m.GetParameters().Length == (argument == null ? 0 : 1))
            .FirstOrDefault();
        if (method == null)
        {
            Console.WriteLine("? " + typeName + " has no public " + methodName);
            return;
        }
        object[] args = argument == null ? new object[0] : new[] { Convert(argument, method.GetParameters()[0].ParameterType) };
        try
        {
            method.Invoke(target, args);
        }
        catch (TargetInvocationException e)
        {
            Engine.LogException(e.InnerException ?? e);
        }
    }

    static object Convert(string argument, Type type)
    {
        if (type.IsEnum)
        {
            return Enum.Parse(type, argument, true);
        }
        if (type == typeof(string))
        {
            return argument;
        }
        if (typeof(Component).IsAssignableFrom(type))
        {
            GameObject named = Engine.FindType(argument) == null ? GameObject.Find(argument) : null;
            return named != null ? named.GetComponent(type) : Live(argument);
        }
        if (type == typeof(GameObject))
        {
            return GameObject.Find(argument);
        }
        return System.Convert.ChangeType(argument, type, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// A tap on the live object of that name ("NAME#N" for the Nth of those that take taps), as Unity's
    /// event system gives it: pointer down, pointer up, then click, each to every active and enabled
    /// component of the object that handles it (a button that is disabled or not interactable ignores it).
    /// </summary>
    static void Click(string name)
    {
        int index = 0;
        int hash = name.LastIndexOf('#');
        if (hash > 0)
        {
            index = int.Parse(name.Substring(hash + 1));
            name = name.Substring(0, hash);
        }
        GameObject target = UnityEngine.Object.FindObjectsOfType<Component>()
            .Where(c => c.name == name && c is UnityEngine.EventSystems.IEventSystemHandler)
            .Select(c => c.gameObject).Distinct().Skip(index).FirstOrDefault();
        if (target == null)
        {
            Console.WriteLine("? nothing to tap named " + name);
            return;
        }
        UnityEngine.EventSystems.PointerEventData data = new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current);
        Send<UnityEngine.EventSystems.IPointerDownHandler>(target, h => h.OnPointerDown(data));
        Send<UnityEngine.EventSystems.IPointerUpHandler>(target, h => h.OnPointerUp(data));
        Send<UnityEngine.EventSystems.IPointerClickHandler>(target, h => h.OnPointerClick(data));
    }

    /// <summary>One pointer event to each handler on the object that is active and enabled then; an exception in one is logged.</summary>
    static void Send<T>(GameObject target, Action<T> handle)
    {
        foreach (T handler in target.GetComponents<T>().Where(h => !(h is Behaviour b) || b.isActiveAndEnabled).ToArray())
        {
            try
            {
                handle(handler);
            }
            catch (Exception e)
            {
                Engine.LogException(e);
            }
        }
    }

    static void Show(string typeName)
    {
        Component target = Live(typeName);
        if (target == null)
        {
            return;
        }
        for (Type t = target.GetType(); t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
        {
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (f.GetValue(target) is UnityEngine.UI.Text text && text)
                {
                    Console.WriteLine(typeName + "." + f.Name + " = " + text.text);
                }
            }
        }
    }
}
