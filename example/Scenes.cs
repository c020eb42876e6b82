using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The host's part: builds the objects that Unity would load from a scene file, with their
/// serialized fields, and runs frames.
/// </summary>
public static class Scenes
{
    public const float FrameTime = 0.1f;

    public static void Run(float seconds)
    {
        for (int i = 0; i < Math.Round(seconds / FrameTime); i++)
        {
            EngineHost.Frame(FrameTime);
        }
    }

    public static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0)
    {
        GameObject obj = new GameObject(name);
        obj.transform.parent = parent;
        obj.transform.position = new Vector3(x, y);
        return obj;
    }

    public static void Boot()
    {
        GameObject boot = Make("Boot");
        boot.AddComponent<LevelDataManager>();
        boot.AddComponent<MuseumDataManager>();
        boot.AddComponent<SkinManager>();
    }

    static GameObject MainCamera()
    {
        GameObject camera = Make("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        return camera;
    }

    /// <summary>
    /// A level scene: camera, player, and level roots 20 units apart, each with its points, a
    /// door and a character held by two plugs; the last root also has an exit. Every plug is a
    /// hint step.
    /// </summary>
    public static GameManager BuildLevel(int rootCount = 2)
    {
        MainCamera().AddComponent<CameraController>();
        Make("Player").AddComponent<PlayerController>();
        GameManager game = Make("GameManager").AddComponent<GameManager>();
        GameObject[] roots = new GameObject[rootCount];
        List<PlugUnitBase> plugs = new List<PlugUnitBase>();
        for (int i = 0; i < rootCount; i++)
        {
            float x = 20 * i;
            Transform root = Make("LevelRoot" + i, null, x).transform;
            Make("PlayerSpawnPoint", root, x - 8);
            Make("CameraPoint", root, x, 1);
            Make("PlayerStartPoint", root, x - 4);
            Make("Door", root, x + 4).AddComponent<Animation>();
            if (i == rootCount - 1)
            {
                Make("PlayerEndPoint", root, x + 8);
            }
            RescueRole role = Make("RescueRole", root, x + 2).AddComponent<RescueRole>();
            role.m_HoldPlugs = new[] { MakePlug(root, plugs, x + 1), MakePlug(root, plugs, x + 3) };
            roots[i] = root.gameObject;
        }
        typeof(GameManager).GetField("m_LevelRoot", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(game, roots);
        game.m_PlugHintStep = plugs.ToArray();
        return game;
    }

    static PlugUnitBase MakePlug(Transform root, List<PlugUnitBase> plugs, float x)
    {
        GameObject obj = Make("Plug" + plugs.Count, root, x, 1);
        obj.tag = "Plug";
        PlugUnitBase plug = obj.AddComponent<PlugUnitBase>();
        plug.m_Index = plugs.Count + 1;
        plugs.Add(plug);
        return plug;
    }

    /// <summary>
    /// The museum scene: two camera points (x 0 and 30), five chapter roots, the interview root
    /// and three items, listed out of their Index order.
    /// </summary>
    public static MuseumSceneManager BuildMuseum()
    {
        MainCamera();
        Transform points = Make("CameraPoints").transform;
        Make("Point0", points, 0);
        Make("Point1", points, 30);
        GameObject manager = Make("MuseumSceneManager");
        manager.SetActive(false);
        MuseumSceneManager museum = manager.AddComponent<MuseumSceneManager>();
        museum.ChapterRoot = new GameObject[5];
        for (int i = 0; i < museum.ChapterRoot.Length; i++)
        {
            Transform chapter = Make("Chapter" + i, null, 15 * i).transform;
            Make("CameraPoint", chapter, 15 * i, 2);
            Make("InterviewPoint", chapter, 15 * i + 3);
            museum.ChapterRoot[i] = chapter.gameObject;
        }
        museum.InterviewRoot = Make("InterviewRoot");
        museum.InterviewRoot.SetActive(false);
        string[] keys = { "Shield", "Vase", "Crown" };
        int[] index = { 2, 0, 1 };
        int[] unlockLevel = { 4, 0, 1 };
        for (int i = 0; i < keys.Length; i++)
        {
            MuseumItemUnit unit = Make(keys[i], manager.transform).AddComponent<MuseumItemUnit>();
            unit.m_Config = new MuseumItemConfig { Key = keys[i], Index = index[i], UnlockLevel = unlockLevel[i] };
        }
        manager.SetActive(true);
        return museum;
    }
}
