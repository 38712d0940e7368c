// Stand-ins for the Unity packages the game uses: UI (Image), EventSystems, the Input System,
// the rendering Volume, Animation Rigging, Playables, SceneManagement, TextMesh Pro, Cinemachine,
// Collections and Jobs. Each holds the values the game sets and does the plain work named here.
using System;
using UnityEngine;

namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        float fill = 1;
        public Sprite sprite;
        public Color color = Color.white;
        public bool raycastTarget = true;
        /// <summary>Kept between 0 and 1, as in Unity.</summary>
        public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData { }
    public interface IBeginDragHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }
    public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IDropHandler { void OnDrop(PointerEventData eventData); }
}

namespace UnityEngine.InputSystem
{
    public class AxisControl
    {
        internal Func<float> read;
        public float ReadValue() => read();
    }
    /// <summary>A two-axis control; the host sets its value for the frame.</summary>
    public class Vector2Control
    {
        internal Vector2 value;
        public AxisControl x, y;
        public Vector2Control()
        {
            x = new AxisControl { read = () => value.x };
            y = new AxisControl { read = () => value.y };
        }
    }
    public class Mouse
    {
        public static Mouse current { get; } = new Mouse();
        public Vector2Control scroll { get; } = new Vector2Control();
    }
    /// <summary>An action's value as the device sent it: a Vector2, or a bool for a button.</summary>
    public class InputValue
    {
        internal object value;
        public T Get<T>() where T : struct => (T)value;
        public bool isPressed => value is bool pressed && pressed;
    }
    /// <summary>Hands each action that the host sends it (Host.Action) on to the scripts of its
    /// object as On&lt;Action&gt;(InputValue), as "Send Messages" does.</summary>
    public class PlayerInput : MonoBehaviour
    {
        public bool neverAutoSwitchControlSchemes;
        internal void Send(string action, object value) => World.Send(gameObject, "On" + action, new InputValue { value = value });
    }
}

namespace UnityEngine.InputSystem.UI
{
    public class InputSystemUIInputModule : MonoBehaviour { }
}

namespace UnityEngine.Rendering
{
    public class Volume : MonoBehaviour
    {
        public float weight = 1;
    }
}

namespace UnityEngine.Animations.Rigging
{
    public class Rig : MonoBehaviour
    {
        public float weight = 1;
    }
}

namespace UnityEngine.Playables
{
    public class PlayableDirector : Behaviour
    {
        public int playCount;
        public void Play() => playCount++;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
    }
    /// <summary>Keeps the index of the scene asked for; nothing is loaded.</summary>
    public static class SceneManager
    {
        internal static Scene active;
        public static Scene GetActiveScene() => active;
        public static void LoadScene(int sceneBuildIndex) => active = new Scene { buildIndex = sceneBuildIndex };
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : MonoBehaviour
    {
        public string text;
    }
}

namespace Cinemachine
{
    public class CinemachineComponentBase : MonoBehaviour { }
    public class CinemachineBasicMultiChannelPerlin : CinemachineComponentBase
    {
        public float m_AmplitudeGain, m_FrequencyGain;
    }
    /// <summary>Its pipeline stages are components on the same object, as set up in the scene.</summary>
    public class CinemachineVirtualCamera : MonoBehaviour
    {
        public T GetCinemachineComponent<T>() where T : CinemachineComponentBase => GetComponent<T>();
    }
    public class CinemachineFreeLook : MonoBehaviour { }
    public class CinemachineImpulseSource : MonoBehaviour
    {
        public int impulseCount;
        public void GenerateImpulse() => impulseCount++;
    }
}

namespace Unity.Collections
{
    public enum Allocator { Persistent }
    public enum NativeArrayOptions { UninitializedMemory }
    [AttributeUsage(AttributeTargets.Field)] public class ReadOnlyAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class WriteOnlyAttribute : Attribute { }
    /// <summary>A plain managed array behind the native array's face.</summary>
    public struct NativeArray<T> : IDisposable where T : struct
    {
        T[] items;
        public NativeArray(int length, Allocator allocator, NativeArrayOptions options) { items = new T[length]; }
        public T this[int index] { get => items[index]; set => items[index] = value; }
        public int Length => items.Length;
        public void Dispose() { }
    }
}

namespace Unity.Jobs
{
    public interface IJob { void Execute(); }
}
