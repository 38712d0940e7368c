/*
 * Declares a component whose Start and Update bodies are empty.
 */
using UnityEngine;
using UnityEngine.Animations.Rigging;
using Cinemachine;
public class AttackScene : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {

    }
}
