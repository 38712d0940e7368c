using System;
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

    protected static T Add<T>(string name = "go") where T : Component => Make(name).AddComponent<T>();

    protected static void Run(int frames, float dt = 0.1f)
    {
        for (int i = 0; i < frames; i++) Host.Tick(dt);
    }

    protected static UnityEngine.UI.Image Image() => Add<UnityEngine.UI.Image>("image");
}
