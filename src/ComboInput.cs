using System.Collections.Generic;
using UnityEngine;
using StarterAssets;

/// <summary>
/// Plays the current weapon config's attack steps through the Animator. A press within a step's
/// m_animatorTime goes on to the next step of the same list, otherwise the combo starts again.
/// </summary>
public class ComboInput : MonoBehaviour
{
    //破招窗口，完美闪避时读取
    public float shiPoTime;

    private Animator animator;
    private ComboManger comboManger;
    private StarterAssetsInputs input;
    private List<ComboConfig> currentCombo;
    private int comboIndex;
    private float comboTime;
    private bool lastShoot;
    private bool lastAim;

    void Start()
    {
        animator = GetComponent<Animator>();
        comboManger = GetComponent<ComboManger>();
        input = GetComponent<StarterAssetsInputs>();
    }

    void Update()
    {
        if (shiPoTime > 0)
        {
            shiPoTime -= Time.deltaTime;
        }
        if (comboTime > 0)
        {
            comboTime -= Time.deltaTime;
        }

        WeaponConfig config = comboManger.currentConfig;
        //按下左键：按住右键时破招，否则轻击；松开右键：重击
        if (input.shoot && !lastShoot)
        {
            if (input.aim)
            {
                shiPoTime = PlayCombo(config.m_shiPoConfigs);
            }
            else
            {
                PlayCombo(config.m_lightComboConfigs);
            }
        }
        else if (!input.aim && lastAim)
        {
            PlayCombo(config.m_heavyComboConfigs);
        }
        lastShoot = input.shoot;
        lastAim = input.aim;
    }

    /// <summary>
    /// Plays the next step of the list and returns its time.
    /// </summary>
    float PlayCombo(List<ComboConfig> combo)
    {
        if (combo.Count == 0)
        {
            return 0;
        }
        if (combo != currentCombo || comboTime <= 0 || comboIndex >= combo.Count)
        {
            comboIndex = 0;
        }
        currentCombo = combo;
        ComboConfig step = combo[comboIndex];
        animator.CrossFade(step.m_animatorStateName, 0.1f);
        comboTime = step.m_animatorTime;
        comboIndex++;
        return step.m_animatorTime;
    }
}
