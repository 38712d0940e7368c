/*
 * Drives the boss-fight scene through input actions, key presses, frames of 0.1 seconds and direct
 * controller calls. The tests check animator states, health, camera shake, time scale, shader
 * floats and spawned objects. Instantiated copies keep their prefab's tag, so Count and
 * FindGameObjectWithTag find spawned effects by the name given to Prefab.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The player and the boss fight.</summary>
public class PlayerTests : PlayerScene
{
    static int Count(string tag) => GameObject.FindGameObjectsWithTag(tag).Length;

    [Fact]
    public void Exploration_ShakesTheFollowCameraAndTheShakeFades()
    {
        // The shake must read 8 after 0.1 s, 4 after 0.3 s and 0 after 0.5 s.
        Add<Exploration>();
        Run(1);
        Assert.Equal(8, follow.m_AmplitudeGain, 3);
        Run(2);
        Assert.Equal(4, follow.m_AmplitudeGain, 2);
        Run(2);
        Assert.Equal(0, follow.m_AmplitudeGain, 3);
    }

    [Fact]
    public void Dingshen_FreezesTheBossOnceWhenReady()
    {
        var bossAnimator = boss.GetComponent<Animator>();
        // The boss animator must reach speed 0 within 0.2 s and gain a ghost child, then return to
        // 1 by 2.3 s. A second press must not freeze it again, though input.ding stays set.
        Act(player, "Ding", true);
        Run(2);
        Assert.Equal(0, bossAnimator.speed);
        Run(5);
        Assert.Equal(1, boss.transform.childCount);
        Assert.NotNull(boss.GetComponentInChildren<GhostItem>());
        Run(16);
        Assert.Equal(1, bossAnimator.speed);
        Act(player, "Ding", true);
        Run(2);
        Assert.Equal(1, bossAnimator.speed);
        Assert.True(input.ding);
    }

    [Fact]
    public void Moves_RollDodgeTransformAndDrink()
    {
        Act(player, "Roll", true);
        Run(1);
        Assert.Equal("翻滚", animator.state);
        Assert.Equal(0.5f, health.wuDiTime, 3);
        // Setting shiPoTime to 0.3 makes the next roll the perfect dodge, which parents the dash
        // effect to the player and spawns a ghost.
        player.GetComponent<ComboInput>().shiPoTime = 0.3f;
        Act(player, "Roll", true);
        Run(1);
        Assert.Equal("完美闪避", animator.state);
        Assert.Equal(player.transform, GameObject.FindGameObjectWithTag("dash").transform.parent);
        Assert.NotNull(Object.FindObjectOfType<GhostItem>());
        // Four LoseEnergy calls must leave 20 of the 100 maximum. The following roll leaves
        // input.roll set after one frame and cleared six frames later.
        for (int i = 0; i < 4; i++) control.LoseEnergy();
        Assert.Equal(20, control.energyBar.currentHealth, 3);
        Act(player, "Roll", true);
        Run(1);
        Assert.True(input.roll);
        Run(6);
        Assert.False(input.roll);

        // Transforming switches the UI, weapon, combo config and animator layer 1 and spawns one
        // effect. After 151 frames (15.1 s) everything is back, and an immediate second press is
        // refused.
        Act(player, "Bian", true);
        Run(1);
        Assert.False(control.GunShiUI.activeSelf);
        Assert.True(control.anotherGunShiUI.activeSelf && control.weapons[1].activeSelf && !control.weapons[0].activeSelf);
        Assert.Equal(configs[1], player.GetComponent<ComboManger>().currentConfig);
        Assert.Equal(1, animator.GetLayerWeight(1));
        Assert.Equal(1, Count("bianShenPar"));
        Run(151);
        Assert.True(control.GunShiUI.activeSelf && control.weapons[0].activeSelf);
        Assert.Equal(configs[0], player.GetComponent<ComboManger>().currentConfig);
        Assert.Equal(0, animator.GetLayerWeight(1));
        Act(player, "Bian", true);
        Run(1);
        Assert.False(control.anotherGunShiUI.activeSelf);

        Act(player, "H1", true);
        Run(1);
        Assert.Equal(1, animator.GetLayerWeight(2));
        Assert.True(animator.GetBool("HeYao"));
    }

    [Fact]
    public void Stance_ChargesWhileAimingAndAttacksHitTheBoss()
    {
        // Eight aim frames give one stance charge, two charge bursts, a staff gradient of 1/3 and
        // the charge particles.
        Act(player, "Aim", true);
        Run(8);
        Assert.Equal(1, control.currentGunShiCount);
        Assert.Equal(2, Count("bao"));
        Assert.Equal(1 / 3f, control.GunZi.GetComponent<MeshRenderer>().material.GetFloat("_GradientIndex"), 3);
        Assert.True(control.GunZiPartical[0].activeSelf && control.XuliPartical.activeSelf);
        Act(player, "Aim", false);
        Run(1);
        var bossAnimator = boss.GetComponent<Animator>();
        // Effect 0 takes the boss from 100 to 97, shakes the follow camera to 10 and pushes the
        // boss along +z. Effect 4 deals 15 more, down to 82, and leaves 3 charges. Two missiles
        // then cost one charge, leaving 2.
        control.AttackEffect(0);
        Assert.Equal(97, bossHealth.currentHealth);
        Assert.Equal("僵尸-被打", bossAnimator.state);
        Assert.Equal(10, follow.m_AmplitudeGain);
        Assert.True(boss.GetComponent<Rigidbody>().velocity.z > 0);
        control.AttackEffect(4);
        Assert.Equal(3, gunshi.GunShiCount);
        Assert.Equal(82, bossHealth.currentHealth);
        Assert.Equal("僵尸-被打2", bossAnimator.state);
        control.DaoDanShoot(2);
        Assert.Equal(2, Count("daodan"));
        Assert.Equal(2, gunshi.GunShiCount);
        control.Shoot();
        var shot = GameObject.FindGameObjectWithTag("bullet");
        Assert.True(shot.GetComponent<bullet>().isFire);
        Assert.True(shot.transform.forward == new Vector3(0, 2, 3).normalized);
        // Z places ciYuanZhan at (0, 1, 0) and plays the director once. CiYuan deals exactly 100,
        // so 103 drops to 3.
        Host.KeyDown(KeyCode.Z);
        Run(1);
        Assert.True(ciYuanZhan.activeSelf && ciYuanZhan.transform.position == new Vector3(0, 1, 0));
        Assert.Equal(1, director.playCount);
        Assert.Equal("拔刀", animator.state);
        bossHealth.currentHealth = 103;
        control.CiYuan();
        Assert.Equal(3, bossHealth.currentHealth);
        // The hits pushed the boss, so it is moved back before effect 1 deals the killing blow,
        // which must show both end screens.
        boss.transform.position = new Vector3(0, 0, 3);
        control.AttackEffect(1);
        Assert.True(bossHealth.isDead && bossHealth.enderUI.activeSelf && control.enderUI.activeSelf);
    }

    [Fact]
    public void CameraAndTime_ShakeSlowPauseFishEyeAndDeath()
    {
        // BigShack(0.3) sets the noise camera to 2, and it is back to 0 within 0.4 s. Mouse3 slows
        // time to 0.2, and Pause sets 0.5 until three frames later.
        control.BigShack(0.3f);
        Assert.Equal(2, noise.m_AmplitudeGain);
        Run(4);
        Assert.Equal(0, noise.m_AmplitudeGain);
        Host.KeyDown(KeyCode.Mouse3);
        Run(1);
        Assert.Equal(0.2f, Time.timeScale);
        Host.KeyUp(KeyCode.Mouse3);
        Run(1);
        control.Pause(0);
        Assert.Equal(0.5f, Time.timeScale);
        Run(3);
        Assert.Equal(1, Time.timeScale);
        // fishEye is a private field, so it is read by reflection to check the shader floats.
        var fishEye = (Material)typeof(WELVAVEL_TPSControler).GetField("fishEye", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(control);
        Host.Set(control, "fishEyeChangeSpeed", 0.003f);
        control.AddFishEye();
        Run(1);
        Assert.Equal(-5, fishEye.GetFloat("_FishEyeScale"));
        Assert.Equal(-0.003f, fishEye.GetFloat("_SplitScale"), 5);
        Run(2);
        Assert.Equal(0.004f, fishEye.GetFloat("_SplitScale"), 5);
        control.SubFishEye();
        Run(1);
        Assert.Equal(0, fishEye.GetFloat("_FishEyeScale"));

        // Damage of 200 exceeds the 100 maximum. After death, move input must no longer move the
        // player and the cursor is confined but visible.
        health.LoseHealth(200, null);
        Act(player, "Move", new Vector2(0, 1));
        Run(1);
        Assert.True(control.LoseUI.activeSelf && Cursor.visible && Cursor.lockState == CursorLockMode.Confined);
        Assert.False(player.GetComponent<ComboInput>().enabled);
        Vector3 at = player.transform.position;
        Run(1);
        Assert.True(at == player.transform.position);
        control.LoadScence(0);
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        control.LoadScence(3);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void Healing_SpendsAPotionAndHeals()
    {
        // From 50 health one potion restores to 100 and the bar shows 2 of 3 left. The second
        // potion restores only to 80, and with no potions left nothing changes.
        health.LoseHealth(50, null);
        control.healing.UseHealing();
        Assert.Equal(2, control.healing.currentHealingCount);
        Assert.Equal(2 / 3f, control.healing.GetComponent<HealthBat>().health.fillAmount, 3);
        Assert.Equal(100, health.currentHealth, 3);
        health.LoseHealth(50, null);
        control.healing.UseHealing();
        Assert.Equal(80, health.currentHealth, 3);
        control.healing.currentHealingCount = 0;
        control.healing.UseHealing();
        Assert.Equal(80, health.currentHealth, 3);
    }

    [Fact]
    public void Zombie_WalksToThePlayerUntilDead()
    {
        // At speed 1 the boss starts 5 away at (3, 0, 4) and is 4.5 away after 0.5 s, facing the
        // player. At speed 100 it stops exactly on the origin without turning, and once dead it
        // does not move.
        boss.GetComponent<Zombie>().speed = 1;
        boss.transform.position = new Vector3(3, 0, 4);
        Run(5);
        Assert.Equal(4.5f, boss.transform.position.magnitude, 3);
        Vector3 facing = boss.transform.forward;
        Assert.True(Vector3.Angle(facing, -boss.transform.position) < 1);
        boss.GetComponent<Zombie>().speed = 100;
        Run(2);
        Assert.True(boss.transform.position == Vector3.zero && boss.transform.forward == facing);
        boss.transform.position = new Vector3(3, 0, 4);
        bossHealth.LoseHealth(100, null);
        Vector3 at = boss.transform.position;
        Run(3);
        Assert.True(at == boss.transform.position);
    }
}
