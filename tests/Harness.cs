// Test helper: boots the game as the host does, each time in a fresh engine, with fresh game
// singletons and a data folder of its own; collects the exceptions the game logs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.StandIn;

public static class Harness
{
    public static readonly List<string> Exceptions = new List<string>();

    static Harness()
    {
        Application.logMessageReceived += (condition, stackTrace, type) =>
        {
            if (type == LogType.Exception || type == LogType.Error)
            {
                Exceptions.Add(condition + "\n" + stackTrace);
            }
        };
    }

    public static string NewDataDir() => Directory.CreateTempSubdirectory("game-test-").FullName;

    /// <summary>Boots the "Index" scene as the host does and runs it until the start has gone through.</summary>
    public static string Boot(string dataDir = null)
    {
        dataDir ??= NewDataDir();
        Fresh(dataDir);
        Program.LoadIndexScene();
        Engine.Run(Program.FramesPerLine);
        return dataDir;
    }

    /// <summary>Runs the start with these lines as its standard input, in the data folder; returns what it prints.</summary>
    public static string Host(string dataDir, params string[] lines)
    {
        Fresh(dataDir);
        TextReader input = Console.In;
        TextWriter output = Console.Out;
        StringWriter screen = new StringWriter();
        Console.SetIn(new StringReader(string.Join("\n", lines) + "\n"));
        Console.SetOut(screen);
        try
        {
            Program.Main();
        }
        finally
        {
            Console.SetIn(input);
            Console.SetOut(output);
        }
        return screen.ToString();
    }

    private static void Fresh(string dataDir)
    {
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir);
        ResetGameStatics();
        Exceptions.Clear();
    }

    /// <summary>Taps the keys as the host does for one line of input.</summary>
    public static void Keys(params KeyCode[] keys) => Program.Press(string.Join(" ", keys));

    /// <summary>Quits as the host does at the end of input, letting the background save finish.</summary>
    public static void Quit()
    {
        Application.Quit();
        Engine.Context.WaitIdle(TimeSpan.FromSeconds(30));
    }

    /// <summary>Hands the game's pool a built effect prefab (effects are level content, not written), as the level holds it.</summary>
    public static T PoolEffect<T>(string path) where T : EffectController
    {
        GameObject effect = new GameObject(path.Split('/').Last());
        effect.SetActive(false);
        effect.AddComponent<Rigidbody>();
        effect.AddComponent<BoxCollider>();
        T controller = effect.AddComponent<T>();
        BaseSingleManage<PoolManage>.Instance.Push(path, effect);
        return controller;
    }

    /// <summary>Boots, then New Game from the index panel (the 确认 key); the intro runs until the arrival
    /// effect's frame event gives the player input back.</summary>
    public static PlayerController NewGame()
    {
        Boot();
        Keys(KeyCode.Return);
        PlayerController player = BaseSingleManage<PlayerManage>.Instance.PlayerControl;
        Xunit.Assert.True(Engine.RunUntil(() => player.AllowInputEvent, 3000));
        return player;
    }

    /// <summary>The enemy prefab: its controller, rigidbody, collider and animator, and the child points it looks up.</summary>
    public static T BuildEnemy<T>(string name) where T : EnemyController
    {
        GameObject go = new GameObject(name) { tag = "Enemy" };
        go.SetActive(false);
        go.AddComponent<Rigidbody>();
        go.AddComponent<BoxCollider>();
        go.AddComponent<Animator>();
        foreach (string point in new[] { "BodyDirection", "TopPosition", "DizzyEffectPoint" })
        {
            new GameObject(point).transform.SetParent(go.transform, false);
        }
        return go.AddComponent<T>();
    }

    /// <summary>Builds the item as its prefab holds it, lets the player touch it and presses the interact key (R).</summary>
    public static T PickUp<T>(PlayerController player, string itemPath) where T : Component
    {
        GameObject item = new GameObject(itemPath.Substring(itemPath.LastIndexOf('/') + 1)) { tag = "InteractiveItem" };
        item.AddComponent<Rigidbody>();
        BoxCollider collider = item.AddComponent<BoxCollider>();
        ItemController itemController = item.AddComponent<ItemController>();
        T wear = new GameObject(typeof(T).Name).AddComponent<T>();
        wear.transform.SetParent(item.transform, false);
        itemController.InitialItem(BaseSingleManage<GameManage>.Instance.TotalItemData.Find(d => d.ItemSceneIconResourcePath == itemPath));
        Engine.Invoke(player, "OnTriggerEnter", collider);
        Keys(KeyCode.R);
        return wear;
    }

    public static T Shown<T>() where T : Component => Engine.Roots().SelectMany(g => g.GetComponentsInChildren<T>()).FirstOrDefault();

    public static T Find<T>(string name = null) where T : Component =>
        Engine.Roots().SelectMany(g => g.GetComponentsInChildren<T>(true)).FirstOrDefault(c => name == null || c.name == name);

    /// <summary>The game keeps its managers in static singletons and timers in static tables; a new boot starts them afresh.</summary>
    private static void ResetGameStatics()
    {
        Assembly game = typeof(GameController).Assembly;
        foreach (Type type in game.GetTypes().Where(t => !t.IsAbstract && !t.IsGenericTypeDefinition))
        {
            for (Type b = type.BaseType; b != null; b = b.BaseType)
            {
                if (b.IsGenericType && b.GetGenericTypeDefinition() == typeof(BaseSingleManage<>))
                {
                    b.GetField("instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
                }
            }
        }
        foreach (FieldInfo field in typeof(ToolExpand.TimeExpand).GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
        {
            (field.GetValue(null) as IDictionary)?.Clear();
        }
    }
}
