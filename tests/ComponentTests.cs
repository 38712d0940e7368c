/*
 * Exercises standalone gameplay components one at a time inside the Scene harness. Each test
 * builds its objects with Make, Add, Image and Prefab, advances the scene with Run, then asserts
 * on component fields, UI fill amounts, materials, tagged spawned objects and physics state. Small
 * static helpers (Gauge, Boss) assemble a component with the references it needs. Boss also runs
 * one step before handing the component back. Timing assertions are counted in Run steps, so they
 * depend on how far each step advances the scene.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>The gauges, bars, effects and props that work on their own.</summary>
public class ComponentTests : Scene
{
    /// <summary>
    /// Builds a GunShi with a bar image, three charge markers and the given maximum; three markers
    /// match the three-charge cap checked below.
    /// </summary>
    static GunShi Gauge(float max)
    {
        var gunShi = Add<GunShi>();
        gunShi.GunShiBar = Image();
        gunShi.GunShiDou = Objects(3);
        gunShi.maxGunshi = max;
        return gunShi;
    }

    [Fact]
    public void GunShi_OverflowTurnsIntoChargeAndGaugeDrains()
    {
        var gunShi = Gauge(100);
        // With a maximum of 100, adding 150 then 50 is expected to leave exactly one charge (first
        // marker on, second off) and a half-full bar after one step.
        gunShi.AddGunShi(150);
        gunShi.AddGunShi(50);
        Run(1);
        Assert.Equal(1, gunShi.GunShiCount);
        Assert.True(gunShi.GunShiDou[0].activeSelf);
        Assert.False(gunShi.GunShiDou[1].activeSelf);
        Assert.Equal(0.5f, gunShi.GunShiBar.fillAmount, 3);
        // Over 34 further steps the bar drains from 0.5 to 0.49, so the gauge leaks slowly rather
        // than holding its value.
        Run(34);
        Assert.Equal(0.49f, gunShi.GunShiBar.fillAmount, 3);
    }

    [Fact]
    public void GunShi_StopsAtThreeCharges()
    {
        var gunShi = Gauge(10);
        // Five additions of 11 against a maximum of 10 each overflow, but the count stops at
        // three, the third marker shows and the bar stays full.
        for (int i = 0; i < 5; i++) gunShi.AddGunShi(11);
        Run(1);
        Assert.Equal(3, gunShi.GunShiCount);
        Assert.True(gunShi.GunShiDou[2].activeSelf);
        Assert.Equal(1f, gunShi.GunShiBar.fillAmount);
    }

    /// <summary>
    /// Builds a boss with Animator, collider, Zombie, Health and DropItem, a hidden ender UI, a
    /// hurt prefab and a HealthBat whose two images start full; a Player-tagged object is also
    /// placed in the scene.
    /// </summary>
    static Health Boss(out HealthBat bar)
    {
        var player = new GameObject("player") { tag = "Player" };
        var boss = Make("boss", typeof(Animator), typeof(BoxCollider), typeof(Zombie), typeof(Health), typeof(DropItem));
        boss.tag = "Zombie";
        var health = boss.GetComponent<Health>();
        health.maxHealth = 10;
        health.enderUI = new GameObject("ender");
        health.enderUI.SetActive(false);
        health.hurtPartical = Prefab("hurt");
        boss.GetComponent<DropItem>().dropItem = Prefab("drop");
        bar = Add<HealthBat>("bar");
        bar.health = Image();
        bar.healthEffect = Image();
        health.healthBar = bar;
        Run(1);
        return health;
    }

    [Fact]
    public void Health_LosesWithBarTrailingBarWaitsAndDrainsHealEndsOnTheNewValue()
    {
        var health = Boss(out HealthBat bar);
        // Losing 4 of 10 moves the main bar to 0.6 at once, while the trailing effect bar stays at
        // 1 for a step, is partway down after six more and settles on 0.6 after ten more.
        health.LoseHealth(4, health.transform);
        Assert.Equal(6, health.currentHealth);
        Assert.Equal(0.6f, bar.health.fillAmount, 3);
        Run(1);
        Assert.Equal(1f, bar.healthEffect.fillAmount);
        Run(6);
        Assert.InRange(bar.healthEffect.fillAmount, 0.75f, 0.95f);
        Run(10);
        Assert.Equal(0.6f, bar.healthEffect.fillAmount, 3);
        // AddHealth takes a fraction of maxHealth: 0.3 × 10 = 3, so 6 becomes 9; this time the
        // effect bar jumps to 0.9 and the main bar climbs to meet it over the next steps.
        health.AddHealth(0.3f);
        Assert.Equal(9, health.currentHealth, 3);
        Assert.Equal(0.9f, bar.healthEffect.fillAmount, 3);
        Run(1);
        Assert.InRange(bar.health.fillAmount, 0.61f, 0.89f);
        Run(5);
        Assert.Equal(0.9f, bar.health.fillAmount, 3);
        Assert.Equal(0.9f, bar.healthEffect.fillAmount, 3);
        // 0.5 × 10 = 5 would make 14, but health is clamped at the maximum of 10; only the earlier
        // hit, not the heals, spawned a hurt particle.
        health.AddHealth(0.5f);
        Assert.Equal(10, health.currentHealth);
        Assert.Single(GameObject.FindGameObjectsWithTag("hurt"));
    }

    [Fact]
    public void Health_IgnoresHitsWhileInvulnerable()
    {
        var health = Boss(out HealthBat bar);
        // Set after the setup step, the 0.5 invulnerability window makes the first hit change
        // nothing; after six more steps the same hit lands and 10 becomes 6.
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
        // A 12-point hit on 10 health kills: both death flags are set, collider and Zombie
        // disabled, ender UI shown, and one drop and one hurt particle spawned.
        health.LoseHealth(12, health.transform);
        var animator = health.GetComponent<Animator>();
        Assert.True(health.isDead);
        Assert.True(animator.GetBool("dead") && animator.GetBool("deadd"));
        Assert.False(health.GetComponent<BoxCollider>().enabled);
        Assert.False(health.GetComponent<Zombie>().enabled);
        Assert.True(health.enderUI.activeSelf);
        Assert.Single(GameObject.FindGameObjectsWithTag("drop"));
        Assert.Single(GameObject.FindGameObjectsWithTag("hurt"));
        // A second lethal hit on the dead boss must not spawn another drop.
        health.LoseHealth(12, health.transform);
        Assert.Single(GameObject.FindGameObjectsWithTag("drop"));
        // The body outlives 49 steps and is destroyed within two more.
        Run(49);
        Assert.True(health != null);
        Run(2);
        Assert.True(health == null);
    }

    [Fact]
    public void BianShenUI_RefillsOnlyOutsideTransformation()
    {
        // The controller is disabled and the test steers BianShenUI only through its bianShenTime
        // field.
        var player = Make("player", typeof(WELVAVEL_TPSControler));
        player.tag = "Player";
        var control = player.GetComponent<WELVAVEL_TPSControler>();
        control.enabled = false;
        var ui = Add<BianShenUI>();
        ui.coldTime = 1;
        ui.fill = Image();
        ui.coldDown = true;
        Run(1);
        Assert.Equal(1f, ui.fill.fillAmount);
        // ResetTime empties the fill; while bianShenTime is 5 the fill stays at 0 and coldDown is
        // cleared.
        ui.ResetTime();
        control.bianShenTime = 5;
        Run(3);
        Assert.Equal(0f, ui.fill.fillAmount);
        Assert.False(ui.coldDown);
        // With the transformation over, five steps refill half of the cold time of 1, and after
        // seven more coldDown is set again.
        control.bianShenTime = 0;
        Run(5);
        Assert.Equal(0.5f, ui.fill.fillAmount, 3);
        Run(7);
        Assert.True(ui.coldDown);
    }

    [Fact]
    public void GhostShadow_LeavesTimedAfterimagesAndSwapsMaterials()
    {
        // HXF sits on the same object because MeshSpawn and ReStone toggle its isStone flag.
        var boss = Make("boss", typeof(Animator), typeof(HXF), typeof(GhostShadow));
        var ghost = boss.GetComponent<GhostShadow>();
        var skin = Add<SkinnedMeshRenderer>("skin");
        // A three-vertex mesh lets the test confirm the afterimage is baked from this skin.
        skin.sharedMesh = new Mesh { vertices = new Vector3[3] };
        Material own = new Material(Shader.Find("own")), clear = new Material(Shader.Find("clear"));
        ghost.meshRender = new[] { skin };
        ghost.materials = new[] { own };
        ghost.touming = clear;
        ghost.TailMaterial = new Material(Shader.Find("tail"));
        ghost.duration = 3;
        Run(1);
        // MeshSpawn marks the boss as stone and spawns a GhostItem drawn with TailMaterial,
        // carrying a baked copy of the skin mesh.
        ghost.MeshSpawn();
        Assert.True(boss.GetComponent<HXF>().isStone);
        var item = Object.FindObjectOfType<GhostItem>();
        Assert.Equal(ghost.TailMaterial, item.meshRenderer.sharedMaterial);
        var baked = item.GetComponent<MeshFilter>().mesh;
        Assert.Equal(3, baked.vertices.Length);
        // With duration 3, the afterimage survives 29 steps, then it and its baked mesh are both
        // destroyed within two more.
        Run(29);
        Assert.True(item != null);
        Run(2);
        Assert.True(item == null && baked == null);
        // The MeshSpawnDingshen afterimage is parented to the boss and is gone after 12 steps.
        ghost.MeshSpawnDingshen();
        item = Object.FindObjectOfType<GhostItem>();
        Assert.Equal(boss.transform, item.transform.parent);
        Run(12);
        Assert.True(item == null);
        ghost.ReStone();
        Assert.False(boss.GetComponent<HXF>().isStone);
        // ChangeT puts the touming material on the skin and ChangeR puts back its entry from
        // materials.
        ghost.ChangeT();
        Assert.Equal(clear, skin.sharedMaterial);
        ghost.ChangeR();
        Assert.Equal(own, skin.sharedMaterial);
    }

    [Fact]
    public void Disapper_FadesOutAndBackRestoringMaterials()
    {
        var d = Add<Disapper>();
        d.skin = Add<SkinnedMeshRenderer>("skin");
        d.skin.sharedMaterial = new Material(Shader.Find("skin"));
        d.mesh = Add<MeshRenderer>("mesh");
        // Three distinct materials let the test prove each mesh slot is restored; meshMaterial
        // holds one entry per slot.
        var own = new[] { new Material(Shader.Find("a")), new Material(Shader.Find("b")), new Material(Shader.Find("c")) };
        d.mesh.sharedMaterials = own;
        d.meshMaterial = new List<Material> { null, null, null };
        d.skinDisapper = new Material(Shader.Find("sd"));
        d.meshDisapper = new Material(Shader.Find("md"));
        d.boon = new GameObject("boon").transform;
        d.par = new List<GameObject> { Prefab("par") };
        Run(1);
        // After Dis and one step the skin and all three mesh slots use the disappear materials,
        // alpha has fallen to 0.7 and boon has moved to z 1.5; three more steps take alpha to zero
        // or below.
        d.Dis();
        Run(1);
        Assert.Equal(d.skinDisapper, d.skin.sharedMaterial);
        Assert.All(d.mesh.sharedMaterials, m => Assert.Equal(d.meshDisapper, m));
        Assert.Equal(0.7f, d.meshDisapper.GetFloat("_Alpha"), 3);
        Assert.Equal(1.5f, d.boon.localPosition.z, 3);
        Run(3);
        Assert.True(d.skinDisapper.GetFloat("_Alpha") <= 0);
        // Three steps after Apper the original mesh materials and the skin shader are back.
        d.Apper();
        Run(3);
        Assert.Equal(own, d.mesh.sharedMaterials);
        Assert.Equal("skin", d.skin.sharedMaterial.shader.name);
        // PlayPar(0) spawns one instance of par[0].
        d.PlayPar(0);
        Assert.Single(GameObject.FindGameObjectsWithTag("par"));
    }

    [Fact]
    public void Car_DrivesToItsSpotHurtsAndFalls()
    {
        // Nine CarPos markers, all at x 10; the next test shows eight are not enough for the car
        // to move.
        for (int i = 0; i < 9; i++) new GameObject("pos") { tag = "CarPos" }.transform.position = new Vector3(10, 0, 0);
        // Two BoxColliders: the first, which GetComponent returns, becomes a trigger while the
        // second stays solid.
        var car = Make("car", typeof(Rigidbody), typeof(BoxCollider), typeof(BoxCollider), typeof(Animator), typeof(Car));
        car.GetComponent<Car>().IsCar = true;
        car.GetComponent<BoxCollider>().isTrigger = true;
        car.GetComponent<Rigidbody>().useGravity = false;
        // The victim overlaps the car at the origin; one step kills it despite 100 health and sets
        // the car's Des flag.
        var victim = Make("victim", typeof(BoxCollider), typeof(Animator), typeof(Health));
        victim.GetComponent<Health>().maxHealth = 100;
        Run(1);
        Assert.True(victim.GetComponent<Health>().isDead);
        Assert.True(car.GetComponent<Animator>().GetBool("Des"));
        // The car then heads toward the markers along +x; after 60 more steps gravity is on and it
        // is falling.
        Run(1);
        Assert.True(car.transform.position.x > 1);
        Run(60);
        Assert.True(car.GetComponent<Rigidbody>().useGravity);
        Assert.True(car.GetComponent<Rigidbody>().velocity.y < 0);
        // DesCar destroys the car within a step.
        car.GetComponent<Car>().DesCar();
        Run(1);
        Assert.True(car == null);
    }

    [Fact]
    public void Car_WaitsForNineSpots()
    {
        for (int i = 0; i < 8; i++) new GameObject("pos") { tag = "CarPos" }.transform.position = new Vector3(10, 0, 0);
        var car = Make("car", typeof(Rigidbody), typeof(Car));
        car.GetComponent<Car>().IsCar = true;
        car.GetComponent<Rigidbody>().useGravity = false;
        // With only eight markers the car stays at the origin through five steps.
        Run(5);
        Assert.True(car.transform.position == Vector3.zero);
    }

    [Fact]
    public void BasicRigidBodyPush_PushesSidewaysOnlyBodiesOnItsLayers()
    {
        var push = Make("player", typeof(CharacterController), typeof(BasicRigidBodyPush)).GetComponent<BasicRigidBodyPush>();
        push.canPush = true;
        // Only layer 8 is pushable, with strength 2.
        push.pushLayers = 1 << 8;
        push.strength = 2;
        Rigidbody Body(float x, int layer)
        {
            var body = Make("body", typeof(BoxCollider), typeof(Rigidbody));
            body.layer = layer;
            body.transform.position = new Vector3(x, 0, 0);
            body.GetComponent<Rigidbody>().useGravity = false;
            return body.GetComponent<Rigidbody>();
        }
        // One body on layer 8 to the right and one on layer 0 to the left, each 1.2 from the
        // player.
        Rigidbody onLayer = Body(1.2f, 8), offLayer = Body(-1.2f, 0);
        Run(1);
        var controller = push.GetComponent<CharacterController>();
        // Moving 0.5 right hits the layer-8 body and gives it velocity (2, 0, 0), a unit direction
        // times strength.
        controller.Move(new Vector3(0.5f, 0, 0));
        Assert.True(new Vector3(2, 0, 0) == onLayer.velocity);
        // Moving left into the layer-0 body leaves it still.
        controller.Move(new Vector3(-1f, 0, 0));
        Assert.True(Vector3.zero == offLayer.velocity);
        // A right-and-down move still yields (2, 0, 0): the downward part adds nothing to the
        // push.
        controller.Move(new Vector3(0.8f, -1f, 0));
        Assert.True(new Vector3(2, 0, 0) == onLayer.velocity);
    }

    [Fact]
    public void HorseHand_PlaysWhileNotSprinting()
    {
        var player = Make("player", typeof(UnityEngine.InputSystem.PlayerInput), typeof(StarterAssets.StarterAssetsInputs));
        player.tag = "Player";
        var audio = Make("horse", typeof(AudioSource), typeof(HorseHand)).GetComponent<AudioSource>();
        // A 25-sample clip at 100 Hz lasts 0.25 s.
        audio.clip = AudioClip.Create("hoof", 25, 1, 100, false);
        Run(4);
        // Sprint is pressed halfway through; across the eight steps the clip is expected to have
        // played exactly twice.
        Act(player, "Sprint", true);
        Run(4);
        Assert.Equal(2, audio.playCount);
    }

    [Fact]
    public void IKFootSolver_StepsAlongAnArcFeetInTurn()
    {
        // A wide flat collider for the feet to land on.
        Make("ground", typeof(BoxCollider)).transform.localScale = new Vector3(100, 1, 100);
        var body = new GameObject("body").transform;
        body.position = new Vector3(0, 2, 0);
        IKFootSolver Foot(float side)
        {
            var foot = Add<IKFootSolver>("foot");
            foot.transform.position = new Vector3(side, 0.8f, 0.5f);
            foot.body = body;
            foot.footSpacing = side;
            foot.stepDistace = 1;
            foot.stepHeight = 1;
            foot.speed = 2;
            return foot;
        }
        // Each foot names the other as anither so the two step in turn.
        IKFootSolver left = Foot(-0.2f), right = Foot(0.2f);
        left.anither = right;
        right.anither = left;
        Run(2);
        Assert.Equal(1, left.lerp);
        // Moving the body 2 forward, more than stepDistace 1, starts a step on the left foot only;
        // the right holds lerp 1 while the left is mid-step.
        body.position += new Vector3(0, 0, 2);
        Run(1);
        Assert.True(left.lerp < 1);
        Assert.Equal(1, right.lerp);
        // Mid-step the left foot rises above 1, later lands past z 1.5, and only then does the
        // right foot begin.
        Run(2);
        Assert.True(left.transform.position.y > 1);
        Run(4);
        Assert.True(left.transform.position.z > 1.5f);
        Assert.True(right.lerp < 1);
    }

    [Fact]
    public void GooglyEye_DriftsWithCappedAccelerationAndIsPulledBack()
    {
        var head = new GameObject("head").transform;
        var eye = Add<GooglyEye>("eye");
        eye.transform.SetParent(head);
        eye.centerPos = head;
        eye.radius = 0.5f;
        // Each step moves the head 1 right while the eye's local x lags at 0.3 then 0.6, showing
        // its acceleration is capped.
        Run(1);
        for (int i = 0; i < 2; i++)
        {
            head.position += Vector3.right;
            Run(1);
            Assert.Equal(0.3f * (i + 1), eye.transform.localPosition.x, 3);
        }
        // Once 0.6 exceeds radius 0.5, the next move pulls the eye back to 0.3.
        head.position += Vector3.right;
        Run(1);
        Assert.Equal(0.3f, eye.transform.localPosition.x, 3);
    }

    [Fact]
    public void ProjectorCtrl_FollowsLightAndCameraAndSetsShadowMatrix()
    {
        var cam = Add<Camera>("main");
        cam.tag = "MainCamera";
        cam.transform.position = new Vector3(0, 1, 0);
        var light = new GameObject("light").transform;
        light.rotation = Quaternion.Euler(50, 30, 0);
        var ctrl = Add<ProjectorCtrl>("projector");
        var projector = ctrl.GetComponent<Projector>();
        projector.material = new Material(Shader.Find("projector"));
        // The shadow texture starts null, so the one checked below comes from the controller.
        projector.material.SetTexture("_ShadowTex", null);
        ctrl.lightObj = light;
        // With the light at Euler (50, 30, 0), one step is expected to give angleX -30 and angleY
        // 40.
        Run(1);
        Assert.Equal(-30, ctrl.angleX, 2);
        Assert.Equal(40, ctrl.angleY, 2);
        // For a main camera at (0, 1, 0) the projector sits at (-3.214, 8.66, 4.433).
        Vector3 p = ctrl.transform.position;
        Assert.Equal(-3.214f, p.x, 2);
        Assert.Equal(8.66f, p.y, 2);
        Assert.Equal(4.433f, p.z, 2);
        // A 1920-wide RenderTexture is shared by the material's _ShadowTex and the controller's
        // own Camera target.
        var shadow = (RenderTexture)projector.material.GetTexture("_ShadowTex");
        Assert.Equal(1920, shadow.width);
        Assert.Equal(shadow, ctrl.GetComponent<Camera>().targetTexture);
        // ShadowMatrix maps the point five units along the projector's forward to x and y zero,
        // the centre of the map.
        Vector3 centre = projector.material.GetMatrix("ShadowMatrix").MultiplyPoint3x4(p + ctrl.transform.forward * 5);
        Assert.Equal(0, centre.x, 3);
        Assert.Equal(0, centre.y, 3);
        // Shifting the camera 5 in x shifts the projector by the same 5.
        cam.transform.position += new Vector3(5, 0, 0);
        Run(1);
        Assert.Equal(p.x + 5, ctrl.transform.position.x, 2);
    }

    [Fact]
    public void Throw_AndWapenShoot_LaunchForwardAfterTheCooldown()
    {
        // Each ball is a Rigidbody prefab, so spawned projectiles are the Rigidbodies the test
        // looks for.
        GameObject Ball() => Host.Prefab(Make("ball", typeof(Rigidbody)));
        var hand = Add<Throw>();
        hand.ball = Ball();
        hand.throwPos = new GameObject("pos").transform;
        // Yaw 90 points throwPos along +x, so speed 5 gives velocity (5, 0, 0).
        hand.throwPos.rotation = Quaternion.Euler(0, 90, 0);
        hand.speed = 5;
        hand.ThroeBall();
        Assert.True(new Vector3(5, 0, 0) == Object.FindObjectOfType<Rigidbody>().velocity);
        // The thrown ball is removed so the gun's bullets are counted alone.
        Object.Destroy(Object.FindObjectOfType<Rigidbody>().gameObject);
        var gun = Add<wapen_shoot>();
        gun.bullet = Ball();
        gun.bulletPos = hand.throwPos;
        gun.shootRate = 0.3f;
        gun.bulletSpeed = 2;
        void Click() { Host.KeyDown(KeyCode.Mouse0); Run(1); Host.KeyUp(KeyCode.Mouse0); }
        // With shootRate 0.3 a click right after setup fires nothing; after three steps one click
        // fires and the immediate second click fires nothing, leaving one bullet.
        Click();
        Assert.True(Object.FindObjectOfType<Rigidbody>() == null);
        Run(3);
        Click();
        Click();
        Assert.Single(GameObject.FindGameObjectsWithTag("Untagged"), g => g.GetComponent<Rigidbody>() != null);
    }

    [Fact]
    public void Tree_TakesHitsFromItsLayerThenDrops()
    {
        var tree = Add<tree>("tree");
        tree.gameObject.AddComponent<BoxCollider>();
        tree.maxHealth = 6;
        // Only colliders on layer 9 hurt the tree: the axe counts, the stick on layer 0 does not.
        tree.damLayer = 1 << 9;
        tree.dropItemCount = 2;
        tree.dropItem = Prefab("log");
        var axe = Make("axe", typeof(BoxCollider), typeof(Rigidbody));
        axe.GetComponent<Rigidbody>().useGravity = false;
        axe.layer = 9;
        var stick = Make("stick", typeof(BoxCollider), typeof(Rigidbody));
        stick.GetComponent<Rigidbody>().useGravity = false;
        Run(1);
        // Turning the axe off and on makes it enter the tree again; two steps after that the tree
        // is gone and two logs were dropped.
        axe.SetActive(false);
        Run(1);
        Assert.True(tree != null);
        axe.SetActive(true);
        Run(2);
        Assert.Equal(2, GameObject.FindGameObjectsWithTag("log").Length);
        Assert.True(tree == null);
    }
}
