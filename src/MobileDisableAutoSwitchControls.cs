using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.UI;

public class MobileDisableAutoSwitchControls : MonoBehaviour
{
#if UNITY_IOS || UNITY_ANDROID
    void Awake()
    {
        GetComponent<PlayerInput>().neverAutoSwitchControlSchemes = true;
    }
#endif
}
