/*
 * Holds one public serialized radius, defaulting to 1.0.
 */
using UnityEngine;

public class ShaderInteractor : MonoBehaviour
{
    [SerializeField] public float radius = 1.0f;
}
