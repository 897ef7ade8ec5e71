// The start: does the engine's part and no more. It builds what the "Index" scene holds (and the
// camera and event system of each scene loaded later), runs the frame loop, presses the keys named
// on each line of standard input, prints the screen after each line, and at the end of input quits
// the application and lets its background save finish.
using System;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;

public static class Program
{
    /// <summary>Frames the game runs after each line of input.</summary>
    public const int FramesPerLine = 100;

    public static void Main()
    {
        Console.OutputEncoding = Encoding.UTF8;
        LoadIndexScene();
        Engine.Run(FramesPerLine);
        Console.Write(Screen());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Press(line);
            Console.WriteLine("> " + line);
            Console.Write(Screen());
        }
        Application.Quit();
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

    /// <summary>Presses the keys named on the line for one frame, releases them, and runs the game on.</summary>
    public static void Press(string line)
    {
        KeyCode[] keys = line.Split(new[] { ' ', '\t', ',' }, StringSplitOptions.RemoveEmptyEntries)
            .Select(name => Enum.TryParse(name, true, out KeyCode key) ? key : KeyCode.None)
            .Where(key => key != KeyCode.None)
            .ToArray();
        Devices.Press(keys);
        Engine.Frame();
        Devices.Release(keys);
        Engine.Run(FramesPerLine);
    }

    /// <summary>The screen: each active panel under the canvas, its active children and the values of its Texts.</summary>
    public static string Screen()
    {
        StringBuilder screen = new StringBuilder();
        screen.AppendLine($"== scene {UnityEngine.SceneManagement.SceneManager.GetActiveScene().name}");
        GameObject canvas = Engine.Roots().FirstOrDefault(g => g.GetComponent<Canvas>() != null);
        if (canvas == null)
        {
            return screen.ToString();
        }
        foreach (Transform child in canvas.transform)
        {
            if (!child.gameObject.activeSelf)
            {
                continue;
            }
            if (!child.name.EndsWith("UILayer"))
            {
                Write(screen, child, 0);
                continue;
            }
            foreach (Transform panel in child)
            {
                if (panel.gameObject.activeSelf)
                {
                    Write(screen, panel, 0);
                }
            }
        }
        return screen.ToString();
    }

    private static void Write(StringBuilder screen, Transform item, int depth)
    {
        Text text = item.GetComponent<Text>();
        string value = text != null ? $" \"{text.text?.Replace("\n", "\\n")}\"" : "";
        screen.AppendLine(depth == 0 ? $"[{item.name}]{value}" : new string(' ', depth * 2) + item.name + value);
        foreach (Transform child in item)
        {
            if (child.gameObject.activeSelf)
            {
                Write(screen, child, depth + 1);
            }
        }
    }
}
