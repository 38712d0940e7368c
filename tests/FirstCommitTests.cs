using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>J1 to J14: jobs whose code is all in the first commit.</summary>
public class FirstCommitTests : Scene
{
    static List<GameObject> Objects(int n)
    {
        var list = new List<GameObject>();
        for (int i = 0; i < n; i++) list.Add(new GameObject("o" + i));
        return list;
    }

    [Fact]
    public void GunShi_OverflowTurnsIntoChargeAndGaugeDrains()
    {
        var gunShi = Add<GunShi>();
        gunShi.GunShiBar = Image();
        gunShi.GunShiDou = Objects(3);
        gunShi.maxGunshi = 100;
        gunShi.AddGunShi(150);
        gunShi.AddGunShi(50);
        Run(1);
        Assert.Equal(1, gunShi.GunShiCount);
        Assert.True(gunShi.GunShiDou[0].activeSelf);
        Assert.False(gunShi.GunShiDou[1].activeSelf);
        Assert.Equal(0.5f, gunShi.GunShiBar.fillAmount, 3);
        Run(34);
        Assert.Equal(0.49f, gunShi.GunShiBar.fillAmount, 3);
    }

    [Fact]
    public void GunShi_StopsAtThreeCharges()
    {
        var gunShi = Add<GunShi>();
        gunShi.GunShiBar = Image();
        gunShi.GunShiDou = Objects(3);
        gunShi.maxGunshi = 10;
        for (int i = 0; i < 5; i++) gunShi.AddGunShi(11);
        Run(1);
        Assert.Equal(3, gunShi.GunShiCount);
        Assert.True(gunShi.GunShiDou[2].activeSelf);
        Assert.Equal(1f, gunShi.GunShiBar.fillAmount);
    }

    static Health Boss(out HealthBat bar)
    {
        var player = new GameObject("player") { tag = "Player" };
        var boss = Make("boss", typeof(Animator), typeof(BoxCollider), typeof(Zombie), typeof(Health), typeof(DropItem));
        boss.tag = "Zombie";
        var health = boss.GetComponent<Health>();
        health.maxHealth = 10;
        health.enderUI = new GameObject("ender");
        health.enderUI.SetActive(false);
        health.hurtPartical = Host.Prefab(new GameObject("hurt") { tag = "hurt" });
        boss.GetComponent<DropItem>().dropItem = Host.Prefab(new GameObject("drop") { tag = "drop" });
        bar = Add<HealthBat>("bar");
        bar.health = Image();
        bar.healthEffect = Image();
        health.healthBar = bar;
        Run(1);
        return health;
    }

    [Fact]
    public void Health_LosesWithBarAndTrailingBarCatchesUp()
    {
        var health = Boss(out HealthBat bar);
        health.LoseHealth(4, health.transform);
        Assert.Equal(6, health.currentHealth);
        Assert.Equal(0.6f, bar.health.fillAmount, 3);
        Assert.Equal(1f, bar.healthEffect.fillAmount);
        Run(1);
        Assert.Equal(0.6f, bar.healthEffect.fillAmount, 3);
        health.AddHealth(0.3f);
        Assert.Equal(9, health.currentHealth, 3);
        Assert.Equal(0.9f, bar.healthEffect.fillAmount, 3);
        Run(1);
        Assert.InRange(bar.health.fillAmount, 0.61f, 0.89f);
        Run(5);
        Assert.Equal(0.9f, bar.health.fillAmount, 3);
        health.AddHealth(0.5f);
        Assert.Equal(10, health.currentHealth);
        Assert.Single(GameObject.FindGameObjectsWithTag("hurt"));
    }

    [Fact]
    public void Health_IgnoresHitsWhileInvulnerable()
    {
        var health = Boss(out HealthBat bar);
        health.wuDiTime = 0.5f;
        health.LoseHealth(4, health.transform);
        Assert.Equal(10, health.currentHealth);
        Assert.Equal(1f, bar.health.fillAmount);
        Run(6);
        health.LoseHealth(4, health.transform);
        Assert.Equal(6, health.currentHealth);
    }

    [Fact]
    public void Health_DeathDropsStopsTheZombieAndRemovesIt()
    {
        var health = Boss(out _);
        health.LoseHealth(12, health.transform);
        var animator = health.GetComponent<Animator>();
        Assert.True(health.isDead);
        Assert.True(animator.GetBool("dead") && animator.GetBool("deadd"));
        Assert.False(health.GetComponent<BoxCollider>().enabled);
        Assert.False(health.GetComponent<Zombie>().enabled);
        Assert.True(health.enderUI.activeSelf);
        Assert.Single(GameObject.FindGameObjectsWithTag("drop"));
        Assert.Single(GameObject.FindGameObjectsWithTag("hurt"));
        health.LoseHealth(12, health.transform);
        Assert.Single(GameObject.FindGameObjectsWithTag("drop"));
        Run(49);
        Assert.True(health != null);
        Run(2);
        Assert.True(health == null);
    }
}
