using UnityEngine;

namespace StarterAssets
{
    /// <summary>
    /// The player's input for this frame, written by the input layer and read by the controllers.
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
    }
}
