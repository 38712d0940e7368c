using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from an empty scene and builds the objects its job needs, as a scene holds them.
/// </summary>
public abstract class Scene
{
    protected Scene()
    {
        Host.Clear();
    }

    /// <summary>A new object with the given components, in order.</summary>
    protected static GameObject Make(string name, params Type[] components)
    {
        GameObject go = new GameObject(name);
        foreach (Type t in components) go.AddComponent(t);
        return go;
    }

    /// <summary>An asset tagged with its name, for Instantiate to copy.</summary>
    protected static GameObject Prefab(string tag, params System.Type[] components)
    {
        var go = Make(tag, components);
        go.tag = tag;
        return Host.Prefab(go);
    }
    protected static T Add<T>(string name = "go") where T : Component => Make(name).AddComponent<T>();

    /// <summary>Sends an action to the object's PlayerInput, as the device does.</summary>
    protected static void Act(GameObject player, string action, object value) =>
        Host.Action(player.GetComponent<UnityEngine.InputSystem.PlayerInput>(), action, value);

    protected static void Run(int frames, float dt = 0.1f)
    {
        for (int i = 0; i < frames; i++) Host.Tick(dt);
    }

    protected static List<GameObject> Objects(int n)
    {
        var list = new List<GameObject>();
        for (int i = 0; i < n; i++) list.Add(new GameObject("o" + i));
        return list;
    }

    protected static UnityEngine.UI.Image Image() => Add<UnityEngine.UI.Image>("image");

    /// <summary>A weapon config with two light steps, one heavy and one shiPo step.</summary>
    protected static WeaponConfig Config(string name)
    {
        var config = ScriptableObject.CreateInstance<WeaponConfig>();
        foreach (var list in new[] { config.m_lightComboConfigs, config.m_lightComboConfigs, config.m_heavyComboConfigs, config.m_shiPoConfigs })
        {
            var step = ScriptableObject.CreateInstance<ComboConfig>();
            step.m_animatorStateName = name + list.Count;
            step.m_animatorTime = 0.5f;
            list.Add(step);
        }
        return config;
    }
}
