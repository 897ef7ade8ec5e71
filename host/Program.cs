// The start: does the engine's part and no more. It builds what the "Index" scene holds (and the
// camera and event system of each scene loaded later), runs the frame loop, taps the keys named and
// clicks the objects named on each line of standard input, prints the screen after each line, and
// when the game quits or input ends, quits the application and lets its background save finish.
using System;
using System.Linq;
using System.Text;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;

public static class Program
{
    /// <summary>Frames the game runs after each line of input.</summary>
    public const int FramesPerLine = 100;

    /// <summary>Frames a key is held for a tap (0.1 s of game time).</summary>
    public const int TapFrames = 5;

    public static void Main()
    {
        Console.OutputEncoding = Encoding.UTF8;
        LoadIndexScene();
        Engine.Run(FramesPerLine);
        Console.Write(Screen());
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            Press(line);
            Console.WriteLine("> " + line);
            Console.Write(Screen());
        }
        if (!Engine.QuitRequested)
        {
            Application.Quit();
        }
        Engine.Context.WaitIdle(TimeSpan.FromSeconds(30));
    }

    /// <summary>Starts the engine in the "Index" scene and builds what it holds; each scene loaded later gets its objects too.</summary>
    public static void LoadIndexScene()
    {
        Engine.Reset("Index");
        UnityEngine.SceneManagement.SceneManager.sceneLoaded += (scene, mode) => BuildScene(scene.name);
        BuildScene("Index");
    }

    /// <summary>Builds the objects that a scene holds (Unity would load them with the scene): in every scene the
    /// camera and the event system, in "Index" also the GameController (a second one destroys itself).</summary>
    public static void BuildScene(string sceneName)
    {
        GameObject camera = new GameObject("Main Camera") { tag = "MainCamera" };
        camera.SetActive(false);
        camera.AddComponent<Camera>();
        camera.AddComponent<AudioSource>();
        GameObject uiCamera = new GameObject("UICamera");
        uiCamera.AddComponent<Camera>();
        uiCamera.transform.SetParent(camera.transform, false);
        camera.AddComponent<CameraController>();
        GameObject eventSystem = new GameObject("EventSystem");
        eventSystem.SetActive(false);
        eventSystem.AddComponent<EventSystem>();
        camera.SetActive(true);
        eventSystem.SetActive(true);
        if (sceneName == "Index")
        {
            GameObject gameController = new GameObject("GameController");
            gameController.SetActive(false);
            gameController.AddComponent<GameController>();
            gameController.SetActive(true);
        }
    }

    /// <summary>Clicks the objects named on the line (<c>click:NAME</c> or <c>click:NAME#N</c>), holds the keys named
    /// for a tap and releases them, runs the game on, and lets its background work (a save) finish.</summary>
    public static void Press(string line)
    {
        string[] tokens = line.Split(new[] { ' ', '\t', ',' }, StringSplitOptions.RemoveEmptyEntries);
        foreach (string token in tokens.Where(t => t.StartsWith("click:")))
        {
            string[] name = token.Substring("click:".Length).Split('#');
            Transform target = Listed().Where(t => t.name == name[0]).Skip(name.Length > 1 ? int.Parse(name[1]) - 1 : 0).FirstOrDefault();
            if (target != null)
            {
                Pointer.Click(target.gameObject);
            }
        }
        KeyCode[] keys = tokens
            .Select(name => Enum.TryParse(name, true, out KeyCode key) ? key : KeyCode.None)
            .Where(key => key != KeyCode.None)
            .ToArray();
        Devices.Press(keys);
        Run(TapFrames);
        Devices.Release(keys);
        Run(FramesPerLine);
        Engine.Context.WaitIdle(TimeSpan.FromSeconds(30));
    }

    /// <summary>Runs frames until the game quits, as Unity stops at the end of the frame that quits.</summary>
    private static void Run(int frames)
    {
        for (int i = 0; i < frames && !Engine.QuitRequested; i++)
        {
            Engine.Frame();
        }
    }

    /// <summary>The screen: each active panel under the canvas, its active children and the values of its Texts and Sliders.</summary>
    public static string Screen()
    {
        StringBuilder screen = new StringBuilder();
        screen.AppendLine($"== scene {UnityEngine.SceneManagement.SceneManager.GetActiveScene().name}");
        foreach ((Transform item, int depth) in Listed(Panels(), 0))
        {
            Text text = item.GetComponent<Text>();
            Slider slider = item.GetComponent<Slider>();
            string value = text != null ? $" \"{text.text?.Replace("\n", "\\n")}\"" : slider != null ? FormattableString.Invariant($" {slider.value:0.##}") : "";
            screen.AppendLine(depth == 0 ? $"[{item.name}]{value}" : new string(' ', depth * 2) + item.name + value);
        }
        return screen.ToString();
    }

    /// <summary>The active objects on the screen, in the order it lists them.</summary>
    private static IEnumerable<Transform> Listed() => Listed(Panels(), 0).Select(entry => entry.item);

    /// <summary>The active panels under the canvas: its children, and the children of its UI layers.</summary>
    private static IEnumerable<Transform> Panels()
    {
        GameObject canvas = Engine.Roots().FirstOrDefault(g => g.GetComponent<Canvas>() != null);
        if (canvas == null)
        {
            yield break;
        }
        foreach (Transform child in canvas.transform)
        {
            if (!child.gameObject.activeSelf)
            {
                continue;
            }
            if (!child.name.EndsWith("UILayer"))
            {
                yield return child;
                continue;
            }
            foreach (Transform panel in child)
            {
                if (panel.gameObject.activeSelf)
                {
                    yield return panel;
                }
            }
        }
    }

    private static IEnumerable<(Transform item, int depth)> Listed(IEnumerable<Transform> items, int depth)
    {
        foreach (Transform item in items.Where(t => t.gameObject.activeSelf).ToArray())
        {
            yield return (item, depth);
            foreach ((Transform, int) child in Listed(item.Cast<Transform>(), depth + 1))
            {
                yield return child;
            }
        }
    }
}
