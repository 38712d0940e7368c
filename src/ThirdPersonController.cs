/*
 * Each frame, turns the camera target by the look input, then moves the CharacterController along
 * the move input rotated to the target's yaw, so forward is wherever the camera faces. When the
 * rotated input is zero, the frame ends before the body turns or moves. CinemachineCameraTarget
 * must be set before the first Update. The setters change look sensitivity, turning to face the
 * motion, and a speed multiplier.
 */
using UnityEngine;

namespace StarterAssets
{
    /// <summary>
    /// Moves the character by the move input relative to the camera's heading, and turns the camera
    /// target by the look input.
    /// </summary>
    [RequireComponent(typeof(CharacterController))]
    public class ThirdPersonController : MonoBehaviour
    {
        public float moveSpeed = 2f;
        //相机跟随目标
        public GameObject CinemachineCameraTarget;

        private float sensitivity = 1f;
        private bool rotateOnMove = true;
        private float moveSpeedPower = 1f;
        private float cinemachineTargetYaw;
        private float cinemachineTargetPitch;
        private CharacterController controller;
        private StarterAssetsInputs input;

        void Start()
        {
            controller = GetComponent<CharacterController>();
            input = GetComponent<StarterAssetsInputs>();
        }

        void Update()
        {
            // 视角：look乘灵敏度
            cinemachineTargetYaw += input.look.x * sensitivity;
            cinemachineTargetPitch += input.look.y * sensitivity;
            CinemachineCameraTarget.transform.rotation = Quaternion.Euler(cinemachineTargetPitch, cinemachineTargetYaw, 0);

            // 移动：方向相对相机朝向
            Vector3 direction = Quaternion.Euler(0, cinemachineTargetYaw, 0) * new Vector3(input.move.x, 0, input.move.y);
            if (direction == Vector3.zero)
            {
                return;
            }
            if (rotateOnMove)
            {
                transform.rotation = Quaternion.LookRotation(direction);
            }
            // With move (0, 1), yaw 0, moveSpeed 8, power 1 and a 0.02 s frame, this is a step of
            // 0.16 along +z, or 8 units a second; a diagonal (1, 1) moves √2 times as far.
            controller.Move(direction * moveSpeed * moveSpeedPower * Time.deltaTime);
        }

        public void SetSensitivity(float newSensitivity)
        {
            sensitivity = newSensitivity;
        }

        public void SetRotateOnMove(bool newRotateOnMove)
        {
            rotateOnMove = newRotateOnMove;
        }

        public void SetMoveSpeedPower(float power)
        {
            moveSpeedPower = power;
        }
    }
}
