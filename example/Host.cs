// Host example: plays the engine's part for the scene. It runs frames of game time, turns typed
// commands into a player's input as the engine's event system sends it, and prints what the
// screen shows and what plays.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// One object on screen: its path below the scene, screen rectangle (y up), text, sprite (picture
/// name, and the slice rectangle for a slice), rotation and the material's effect amount.
/// </summary>
public sealed record Item(string Path, Rect Rect, string Text, string Sprite, float Rotation, float? Effect)
{
    public override string ToString() => string.Create(CultureInfo.InvariantCulture,
        $"{Path} [{Rect.x:0},{Rect.y:0} {Rect.width:0}x{Rect.height:0}]{(Text == null ? "" : $" \"{Text}\"")}"
        + $"{(Sprite == null ? "" : " sprite " + Sprite)}{(Rotation == 0 ? "" : $" rotation {Rotation:0}")}{(Effect is float e ? $" effect {e:0.##}" : "")}");
}

public sealed class Host : IDisposable
{
    public const float Step = 1f / 60;
    public const string Help = "Commands: press BUTTON, select DROPDOWN INDEX, toggle NAME, type TEXT, click OBJECT, hover OBJECT, drag OBJECT X Y, key space, wait SECONDS";
    private static readonly int EffectAmount = Shader.PropertyToID("_EffectAmount");
    private readonly GameScene _scene;
    private GameObject _hovered;

    public Host()
    {
        Application.quitting += OnQuitting;
        _scene = new GameScene();
        PlayerLoop.RunFrame(Step);
    }

    public bool Quit { get; private set; }

    private void OnQuitting() => Quit = true;

    public void Dispose()
    {
        Application.quitting -= OnQuitting;
        Object.Destroy(_scene.Root);
        PlayerLoop.RunFrame(0);
    }

    public void Run(TextReader input, TextWriter output)
    {
        output.WriteLine(Help);
        Print(output);
        string line;
        while (!Quit && (line = input.ReadLine()) != null)
        {
            output.WriteLine("> " + line);
            var refusal = Do(line);
            if (refusal != null)
                output.WriteLine(refusal);
            else
                Print(output);
        }
    }

    /// <summary>
    /// Carries out one command and runs one frame; a command that can't be carried out changes
    /// nothing and says why.
    /// </summary>
    public string Do(string line)
    {
        var command = line.Trim().Split(' ', 2);
        var rest = command.Length > 1 ? command[1].Trim() : "";
        var refusal = command[0] switch
        {
            "press" => Press(rest),
            "select" => Select(rest),
            "toggle" => Toggle(rest),
            "type" => Type(rest),
            "click" => Click(rest),
            "hover" => Hover(rest),
            "drag" => Drag(rest),
            "key" => rest == "space" ? Key() : "Only 'key space' is known.",
            "wait" => Wait(rest),
            _ => "Unknown command. " + Help,
        };
        if (refusal == null)
            PlayerLoop.RunFrame(Step);
        return refusal;
    }

    public void Print(TextWriter output)
    {
        foreach (var item in Screen())
            output.WriteLine(item);
        output.WriteLine(string.Create(CultureInfo.InvariantCulture, $"music: {_scene.Music.clip?.name} volume {_scene.Music.volume}"));
        foreach (var clip in _scene.Effects.oneShots)
            output.WriteLine(string.Create(CultureInfo.InvariantCulture, $"effect: {clip.name} volume {_scene.Effects.volume}"));
        _scene.Effects.oneShots.Clear();
    }

    public List<Item> Screen()
    {
        return EventSystem.Drawn().Select(drawn =>
        {
            var image = drawn.GetComponent<Image>();
            var sprite = image is { enabled: true } ? image.sprite : null;
            var full = sprite != null && sprite.rect == new Rect(0, 0, sprite.texture.width, sprite.texture.height);
            float? effect = image != null && image.material.floats.TryGetValue(EffectAmount, out var amount) ? amount : null;
            return new Item(PathOf(drawn), ((RectTransform)drawn.transform).ScreenRect, TextOf(drawn),
                sprite == null ? null : sprite.texture.name + (full ? "" : string.Create(CultureInfo.InvariantCulture, $" ({sprite.rect.x},{sprite.rect.y},{sprite.rect.width},{sprite.rect.height})")),
                drawn.transform.rotation.z, effect);
        }).ToList();
    }

    private static string TextOf(GameObject drawn)
    {
        if (drawn.TryGetComponent(out TMP_Dropdown dropdown))
            return ((e_Difficulty)dropdown.value).ToString();
        if (drawn.TryGetComponent(out Toggle toggle))
            return toggle.isOn ? "on" : "off";
        return drawn.TryGetComponent(out TMP_Text text) && text.enabled ? text.text : null;
    }

    private string PathOf(GameObject gameObject)
    {
        var path = gameObject.name;
        for (var parent = gameObject.transform.parent; parent != null && parent.gameObject != _scene.Root; parent = parent.parent)
            path = parent.gameObject.name + "/" + path;
        return path;
    }

    /// <summary>
    /// The topmost object on screen with this name or path end: drawn itself, or holding what is
    /// drawn.
    /// </summary>
    private GameObject Find(string name)
    {
        GameObject found = null;
        foreach (var drawn in EventSystem.Drawn())
        {
            for (var part = drawn.transform; part != null && part.gameObject != _scene.Root; part = part.parent)
            {
                var path = PathOf(part.gameObject);
                if (path == name || path.EndsWith("/" + name))
                    found = part.gameObject;
            }
        }
        return found;
    }

    private static string Nothing(string name) => $"Nothing on screen is named '{name}'.";

    private static Vector2 Centre(GameObject gameObject)
    {
        var rect = ((RectTransform)gameObject.transform).ScreenRect;
        return new Vector2(rect.x + rect.width / 2, rect.y + rect.height / 2);
    }

    /// <summary>
    /// Sends an event as the engine does: to the nearest object, from the target up, that handles it.
    /// </summary>
    private static GameObject Send<T>(GameObject target, Action<T> call)
    {
        for (var part = target.transform; part != null; part = part.parent)
        {
            if (part.gameObject.TryGetComponent(out T handler))
            {
                Safely(() => call(handler));
                return part.gameObject;
            }
        }
        return null;
    }

    private static void Safely(Action action)
    {
        try
        {
            action();
        }
        catch (Exception e)
        {
            Debug.Log(e);
        }
    }

    private string Press(string name)
    {
        var button = Find(name)?.GetComponent<PressButton>();
        if (button == null)
            return $"No button on screen is named '{name}'.";
        _scene.Sound.PlayEffect(_scene.Click);
        Safely(button.onClick);
        return null;
    }

    private string Select(string rest)
    {
        var split = rest.LastIndexOf(' ');
        var dropdown = split < 0 ? null : Find(rest[..split])?.GetComponent<TMP_Dropdown>();
        if (dropdown == null)
            return $"No dropdown on screen is named '{(split < 0 ? rest : rest[..split])}'.";
        if (!int.TryParse(rest[(split + 1)..], out var index) || index < 0 || index >= Enum.GetValues<e_Difficulty>().Length)
            return "The options are 0 to 3: " + string.Join(", ", Enum.GetNames<e_Difficulty>()) + ".";
        Safely(() => dropdown.value = index);
        return null;
    }

    private string Toggle(string name)
    {
        var toggle = Find(name)?.GetComponent<Toggle>();
        if (toggle == null)
            return $"No toggle on screen is named '{name}'.";
        Safely(() => toggle.isOn = !toggle.isOn);
        return null;
    }

    private string Type(string text)
    {
        if (!EventSystem.Drawn().Contains(_scene.NameField.gameObject))
            return "No name field is on screen.";
        _scene.NameField.text = text;
        return null;
    }

    private string Click(string name)
    {
        var target = Find(name);
        if (target == null)
            return Nothing(name);
        var eventData = PointTo(target);
        Send<IPointerClickHandler>(target, handler => handler.OnPointerClick(eventData));
        return null;
    }

    private string Hover(string name)
    {
        var target = Find(name);
        if (target == null)
            return Nothing(name);
        PointTo(target);
        return null;
    }

    /// <summary>
    /// Moves the pointer to the object's centre: the object left gets an exit, the new one an enter.
    /// </summary>
    private PointerEventData PointTo(GameObject target)
    {
        var eventData = new PointerEventData(EventSystem.current) { position = Centre(target) };
        if (_hovered != target)
        {
            if (_hovered != null && !_hovered.destroyed)
                Send<IPointerExitHandler>(_hovered, handler => handler.OnPointerExit(eventData));
            _hovered = target;
            Send<IPointerEnterHandler>(target, handler => handler.OnPointerEnter(eventData));
        }
        return eventData;
    }

    /// <summary>
    /// Drags from the object's centre to a screen point: begin-drag, one drag with the whole delta,
    /// and end-drag, all to the object that handles dragging.
    /// </summary>
    private string Drag(string rest)
    {
        var words = rest.Split(' ');
        if (words.Length < 3 || !float.TryParse(words[^2], NumberStyles.Float, CultureInfo.InvariantCulture, out var x)
            || !float.TryParse(words[^1], NumberStyles.Float, CultureInfo.InvariantCulture, out var y))
            return "drag OBJECT X Y";
        var name = string.Join(' ', words[..^2]);
        var target = Find(name);
        if (target == null)
            return Nothing(name);
        var eventData = PointTo(target);
        var start = eventData.position;
        var dragged = Send<IBeginDragHandler>(target, handler => handler.OnBeginDrag(eventData));
        if (dragged == null)
            return $"'{name}' can't be dragged.";
        eventData.position = new Vector2(x, y);
        eventData.delta = eventData.position - start;
        Send<IDragHandler>(dragged, handler => handler.OnDrag(eventData));
        Send<IEndDragHandler>(dragged, handler => handler.OnEndDrag(eventData));
        return null;
    }

    private static string Key()
    {
        Input.PressKey(KeyCode.Space);
        return null;
    }

    /// <summary>
    /// Runs all but the last frame of the wait; Do runs that one.
    /// </summary>
    private static string Wait(string rest)
    {
        if (!float.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds) || seconds < Step)
            return "wait SECONDS";
        for (var frame = 1; frame < Math.Round(seconds / Step); frame++)
            PlayerLoop.RunFrame(Step);
        return null;
    }
}
