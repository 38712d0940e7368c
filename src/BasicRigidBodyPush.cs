using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.UI;

public class BasicRigidBodyPush : MonoBehaviour 
{


    /*
    This script pushes all rigidbodies that the character touches.
    Apply this script to the player.
    */


    public LayerMask pushLayers;
    public bool canPush;
    /// <summary>
    /// Impulse scales the horizontal part of moveDirection. For example, (0.6, -0.2, 0.8) pushes
    /// with (0.6, 0, 0.8) × strength.
    /// </summary>
    [Range(0.5f, 5f)] public float strength = 1.1f;


    void OnControllerColliderHit(ControllerColliderHit hit)
    {
        // This callback fires on collisions during CharacterController movement, so pushes happen
        // only while the character moves.
        if (canPush) PushRigidBodies(hit);
    }

    private void PushRigidBodies(ControllerColliderHit hit)
    {
        // https://docs.unity3d.com/ScriptReference/CharacterController.OnControllerColliderHit.html

        // make sure we hit a non kinematic rigidbody
        Rigidbody body = hit.collider.attachedRigidbody;
        if (body == null || body.isKinematic) { return; }

        // make sure we only push desired layer(s)
        var bodyLayerMask = 1 << body.gameObject.layer;
        // The layer index is shifted into a one-bit mask, e.g. layer 8 becomes 256, and ANDed with
        // pushLayers to test membership.
        if ((bodyLayerMask & pushLayers.value) == 0) { return; }

        // We dont want to push objects below us
        if (hit.moveDirection.y < -0.3f) { return; }

        // Calculate push direction from move direction, we only push objects to the sides
        // never up and down
        Vector3 pushDir = new Vector3(hit.moveDirection.x, 0, hit.moveDirection.z);

        // If you know how fast your character is trying to move,
        // then you can also multiply the push velocity by that.

        // Apply the push
        body.AddForce(pushDir * strength, ForceMode.Impulse);
    }
}
