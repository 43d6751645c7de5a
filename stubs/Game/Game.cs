// Stand-in for the game: its arm classes, and a start that loads the plug-in and runs four frames.
using System;
using ArmPositionClassic;
using PluginConfig.API;
using UnityEngine;

/// <summary>
/// Empty here, unlike the game's own fist class, which carries the arm's behaviour; this stub gives
/// the harness only a named object and transform.
/// </summary>
public class FistControl : MonoBehaviour
{
}

public class HookArm : MonoBehaviour
{
}

public static class Game
{
    public static Transform Arm<T>(Transform parent, Vector3 position) where T : MonoBehaviour, new()
    {
        Transform arm = new GameObject(typeof(T).Name).AddComponent<T>().transform;
        arm.parent = parent;
        arm.localPosition = position;
        return arm;
    }

    public static void Load() => new GameObject("BepInEx_Manager").AddComponent<Plugin>();

    public static void Edit(string edit)
    {
        string[] parts = edit.Split('=');
        PluginConfigurator.Menu[parts[0]](parts[1]);
    }

    public static void Main(string[] args)
    {
        Transform camera = new GameObject("Camera").transform;
        Transform arm = Arm<FistControl>(camera, new Vector3(0.5f, -0.5f, 1f));
        Transform whiplash = Arm<HookArm>(camera, new Vector3(-0.5f, -0.5f, 1f));
        Load();
        for (int frame = 1; frame <= 4; frame++)
        {
            if (frame == 3)
            {
                Array.ForEach(args, Edit);
            }
            Action<string> print = when => Console.WriteLine(
                $"frame {frame} {when}: {arm.localPosition} {arm.localRotation} {whiplash.localPosition} {whiplash.localRotation}");
            Engine.Update(1f / 60);
            print("drawn");
            Engine.EndOfFrame();
            print("after");
        }
    }
}
