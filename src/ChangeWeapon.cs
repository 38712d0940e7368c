/*
 * Tab toggles a weapon wheel. Opening it shows the wheel root, unlocks and shows the cursor and
 * sets the player's look sensitivity to 0; closing reverses all three. While it is open, the mouse
 * angle around the wheel centre picks one of four 90-degree sectors, rotates the selector, shows
 * only the matching weapon and switches the ComboManger config.
 */
using System.Collections.Generic;
using UnityEngine;
//武器转盘转换脚本，主要起转换武器的，这个武器转盘背景是一张图片
//通过计算转盘和鼠标的位置执行武器的转换，原理是激活选中的武器并隐藏其他武器
public class ChangeWeapon : MonoBehaviour
{
    //转盘中心
    public Transform center;
    //选择转盘
    public Transform selectObject;
    //转盘图像的挂载物体
    public GameObject changeRoot;
    //是否激活状态
    private bool isActive;
    //玩家物体
    private GameObject player;
    //武器数组
    public List<GameObject> weapons;
    private void Start()
    {
        isActive = false;
        //获取玩家物体
        player = GameObject.FindGameObjectWithTag("Player");
    }

    // Update is called once per frame
    void Update()
    {
        //按下Tab
        if(Input.GetKeyDown(KeyCode.Tab))
        {
            isActive=!isActive;
            if(isActive)
            {
                //转盘激活，解锁鼠标并显示，使用鼠标
                changeRoot.SetActive(true);
                Cursor.lockState= CursorLockMode.None;
                Cursor.visible = true;
                //视角灵敏度设置为0此时视角将不会变化
                player.GetComponent<StarterAssets.ThirdPersonController>().SetSensitivity(0);
            }
            else
            {
                //恢复视角敏感度
                changeRoot.SetActive(false);
                Cursor.lockState = CursorLockMode.Locked;
                Cursor.visible = false;
                player.GetComponent<StarterAssets.ThirdPersonController>().SetSensitivity(1);
            }
        }
        if(isActive)
        {
            //对转盘向量进行计算，转盘中心减鼠标位置
            Vector2 direction = center.position - Input.mousePosition;
            //已知向量求角度
            float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
            //angle控制转盘转动，因为原本是从水平轴正方向为基准正转
            angle += 180;
            //切换武器
            for (int i = 0; i < 360; i += 90)
            {
                //转盘共360度，每转到一个武器切换一次
                if (angle >= i && angle < i + 90)
                {
                    // The selector turns to i-90 degrees. Sector i/90 picks the weapon, and i/90%2
                    // gives config 0 for sectors 0 and 2 and config 1 for sectors 1 and 3, so
                    // weaponConfigs needs at least two entries.
                    selectObject.eulerAngles = new Vector3(0, 0, i - 90);
                    //转换武器
                    ChangeWeapons(i/90);
                    //修改角色combo配置，因为剑和枪不同
                    player.GetComponent<ComboManger>().ChangeConfig(i/90%2);
                    Debug.Log(i);
                }
        
            }
        }
    }
    //转换武器方法
    public void ChangeWeapons(int count)
    {
        //遍历武器
        for (int i = 0; i < weapons.Count; i++)
        {
            // A count outside the list leaves every weapon hidden.
            if(i==count)
            {
                weapons[i].SetActive(true);
            }
            else
            {
                weapons[i].SetActive(false);
            }
        }
    }
}
