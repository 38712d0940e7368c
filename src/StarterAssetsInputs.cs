/*
 * Holds the player's input as plain fields, each overwritten only when PlayerInput sends the
 * message named On plus the action's name. A value lasts across frames until its next message, so
 * a single Move of (0, 1) keeps the character walking. Readers poll the fields every frame, and
 * ComboInput finds presses by comparing shoot and aim with last frame's values.
 */
using UnityEngine;
using UnityEngine.InputSystem;

namespace StarterAssets
{
    /// <summary>
    /// The player's input for this frame, set by the actions that the player's PlayerInput sends
    /// as messages, and read by the controllers.
    /// </summary>
    public class StarterAssetsInputs : MonoBehaviour
    {
        [Header("Character Input Values")]
        public Vector2 move;
        public Vector2 look;
        public bool sprint;
        public bool aim;
        public bool shoot;
        public bool roll;
        //变身
        public bool bian;
        //喝药
        public bool h1;
        //定身
        public bool ding;
        //切换植物卡片
        public bool Lc;
        public bool Rc;

        /// <summary>
        /// The vector is stored as it comes, not normalized, so its length sets
        /// ThirdPersonController's speed.
        /// </summary>
        public void OnMove(InputValue value)
        {
            move = value.Get<Vector2>();
        }

        public void OnLook(InputValue value)
        {
            look = value.Get<Vector2>();
        }

        public void OnSprint(InputValue value)
        {
            sprint = value.isPressed;
        }

        public void OnAim(InputValue value)
        {
            aim = value.isPressed;
        }

        public void OnShoot(InputValue value)
        {
            shoot = value.isPressed;
        }

        public void OnRoll(InputValue value)
        {
            roll = value.isPressed;
        }

        public void OnBian(InputValue value)
        {
            bian = value.isPressed;
        }

        public void OnH1(InputValue value)
        {
            h1 = value.isPressed;
        }

        public void OnDing(InputValue value)
        {
            ding = value.isPressed;
        }

        public void OnLc(InputValue value)
        {
            Lc = value.isPressed;
        }

        public void OnRc(InputValue value)
        {
            Rc = value.isPressed;
        }
    }
}
