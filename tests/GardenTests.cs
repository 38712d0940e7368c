/*
 * Tests the plant-placing shooter controller, plant shooters, the fire trunk and the segmented
 * worm boss. Shared helpers build materials by shader name, trigger bullets with normal, fire and
 * ice materials, and layer-6 Health targets with 10 health. TPSControl's references are assigned
 * by name through Host.Set. The worm test spawns its segments through wormSpawner, then moves them
 * by hand so bullets and triggers land on known segments.
 */
using System.Collections.Generic;
using Cinemachine;
using StarterAssets;
using UnityEngine;
using Xunit;

/// <summary>The garden and the worm.</summary>
public class GardenTests : Scene
{
    static Material Mat(string name) => new Material(Shader.Find(name));
    static MeshRenderer Renderer(GameObject go, string material)
    {
        // Reuses an existing renderer when one is present.
        var r = go.GetComponent<MeshRenderer>() ?? go.AddComponent<MeshRenderer>();
        r.sharedMaterial = Mat(material);
        return r;
    }
    /// <summary>
    /// A trigger bullet without gravity, drawn with the own material until something swaps it for
    /// one of its three.
    /// </summary>
    static GameObject Bullet(int damage = 1)
    {
        var go = Make("bullet", typeof(Rigidbody), typeof(BoxCollider), typeof(bullet));
        go.tag = "bullet";
        go.GetComponent<Rigidbody>().useGravity = false;
        go.GetComponent<BoxCollider>().isTrigger = true;
        Renderer(go, "own");
        var b = go.GetComponent<bullet>();
        b.danmage = damage;
        (b.normal, b.fire, b.ice) = (Mat("normal"), Mat("fire"), Mat("ice"));
        return go;
    }
    /// <summary>
    /// Layer 6 matches the shoot, plant and zombie masks used below.
    /// </summary>
    static Health Target(string tag, Vector3 at)
    {
        var go = Make(tag, typeof(BoxCollider), typeof(Animator), typeof(Health));
        go.tag = tag;
        go.layer = 6;
        go.transform.position = at;
        go.GetComponent<Health>().maxHealth = 10;
        return go.GetComponent<Health>();
    }

    [Fact]
    public void TPSControl_PlantsOnHoveredGroundAimsAndShoots()
    {
        Add<Camera>("camera").tag = "MainCamera";
        var player = Make("player", typeof(Animator), typeof(UnityEngine.InputSystem.PlayerInput), typeof(StarterAssetsInputs), typeof(ThirdPersonController), typeof(TPSControl));
        player.GetComponent<ThirdPersonController>().CinemachineCameraTarget = new GameObject("target");
        var control = player.GetComponent<TPSControl>();
        var rig = Add<UnityEngine.Animations.Rigging.Rig>("rig");
        rig.weight = 0;
        var night = Add<UnityEngine.Rendering.Volume>("night");
        night.weight = 0;
        var sun = Add<Light>("sun");
        sun.intensity = 1.5f;
        // Two plant slots, each with price 50, cold time 1 and a hidden chosen marker.
        var slots = new List<plantSlot>();
        for (int i = 0; i < 2; i++)
        {
            var slot = Add<plantSlot>("slot");
            slot.currentPlant = Prefab("plant");
            slot.price = 50;
            slot.coldTime = 1;
            slot.coldImage = Image();
            slot.chosenImage = new GameObject("chosen");
            slot.chosenImage.SetActive(false);
            slots.Add(slot);
        }
        var text = Add<TMPro.TextMeshProUGUI>("sun count");
        var fields = new Dictionary<string, object>
        {
            ["aimRig"] = rig, ["nighyVolume"] = night, ["sunLight"] = sun, ["nighySpeed"] = 1f,
            ["aimCam"] = Add<CinemachineVirtualCamera>("aim"), ["bullet"] = Host.Prefab(Bullet()), ["bulletPartical"] = Host.Prefab(new GameObject("spark")),
            ["bulletPos"] = new GameObject("bulletPos").transform, ["shootPos"] = new GameObject("shootPos").transform,
            ["shootLayer"] = (LayerMask)(1 << 6), ["palntLayer"] = (LayerMask)(1 << 6), ["plantSlots"] = slots, ["sunCount"] = 100, ["sunCountUI"] = text,
        };
        // Fields are set by name, so each key must match the controller's field spelling exactly.
        foreach (var f in fields) Host.Set(control, f.Key, f.Value);
        var ground = Make("ground", typeof(BoxCollider), typeof(PlantGround));
        ground.layer = 6;
        ground.transform.position = new Vector3(0, 0, 5);
        var plot = ground.GetComponent<PlantGround>();
        plot.hoverColor = Color.red;
        Renderer(ground, "ground");
        // The layer-6 ground ahead of the camera is hovered: slot 0 is chosen and the ground
        // tinted red.
        Run(1);
        Assert.True(slots[0].chosenImage.activeSelf);
        Assert.Equal(Color.red, ground.GetComponent<MeshRenderer>().material.color);

        // A shot plants: sun goes 100 - 50 = 50, the slot starts cooling and the plant sits at the
        // ground's position; a step later the tint is white again.
        Act(player, "Shoot", true);
        Run(1);
        Act(player, "Shoot", false);
        Assert.Equal("50", text.text);
        Assert.True(plot.hasPlant && !slots[0].canPlant);
        Assert.True(plot.currentPlant.transform.position == ground.transform.position);
        Run(1);
        Assert.Equal(Color.white, ground.GetComponent<MeshRenderer>().material.color);
        // Destroying the plant frees the plot within two steps.
        Object.Destroy(plot.currentPlant);
        Run(2);
        Assert.False(plot.hasPlant);
        void Shoot() { Act(player, "Shoot", true); Run(1); Act(player, "Shoot", false); }
        // While slot 0 cools no plant is placed; nine more steps end its cold time of 1.
        Shoot();
        Assert.False(plot.hasPlant);
        Run(9);
        Assert.True(slots[0].canPlant);
        // At price 60 the 50 sun is too little, so nothing is planted.
        slots[0].price = 60;
        Shoot();
        Assert.False(plot.hasPlant);

        // Rc moves the choice to slot 1; with cold time and price both zero it plants and stays
        // ready.
        Act(player, "Rc", true);
        Run(1);
        Act(player, "Rc", false);
        Assert.True(slots[1].chosenImage.activeSelf && !slots[0].chosenImage.activeSelf);
        (slots[1].coldTime, slots[1].price) = (0, 0);
        Shoot();
        Assert.True(plot.hasPlant && slots[1].canPlant);
        Run(3);
        // Scrolling up returns the choice to slot 0.
        Host.Scroll(1);
        Run(1);
        Assert.True(slots[0].chosenImage.activeSelf);

        // Holding R for three steps at nighySpeed 1 raises the night volume to 0.3 and dims the
        // sun from 1.5 to 1.2.
        Host.KeyDown(KeyCode.R);
        Run(3);
        Assert.Equal(0.3f, night.weight, 3);
        Assert.Equal(1.2f, sun.intensity, 3);

        // Tagging the hovered ground fireTrunk and shooting while aiming for four steps raises the
        // aim rig past 0.9, gives the bullet the fire material and leaves the sun count at 40.
        ground.tag = "fireTrunk";
        Act(player, "Aim", true);
        Act(player, "Shoot", true);
        Run(4);
        Assert.True(rig.weight > 0.9f);
        var shot = GameObject.FindGameObjectWithTag("bullet");
        Assert.Equal("fire", shot.GetComponent<MeshRenderer>().sharedMaterial.shader.name);
        Assert.Equal("40", text.text);
    }

    [Fact]
    public void Shooter_FiresOnItsTimerOrAtAZombieInItsRay()
    {
        var flower = Make("flower", typeof(Animator), typeof(Shooter)).GetComponent<Shooter>();
        // The flower fires on its 0.5 interval, and isI makes its bullets ice.
        flower.isFlower = true;
        flower.shootInterval = 0.5f;
        flower.bulletSpeed = 4;
        flower.bulletPos = flower.transform;
        flower.bullet = Host.Prefab(Bullet(3));
        flower.isI = true;
        var shooter = Make("shooter", typeof(Animator), typeof(Shooter)).GetComponent<Shooter>();
        shooter.shootInterval = 0.5f;
        shooter.shootDistance = 10;
        shooter.zombieLayer = 1 << 6;
        shooter.bulletPos = shooter.transform;
        shooter.transform.position = new Vector3(5, 0, 0);
        // After six steps only the flower has fired; a zombie placed 4 ahead of the shooter,
        // within its distance of 10, makes it fire within six more.
        Run(6);
        Assert.True(flower.GetComponent<Animator>().GetBool("Shoot"));
        Assert.False(shooter.GetComponent<Animator>().GetBool("Shoot"));
        var zombie = Target("Zombie", new Vector3(5, 0, 4));
        Run(6);
        Assert.True(shooter.GetComponent<Animator>().GetBool("Shoot"));

        // Shoot spawns an ice bullet moving along +z at speed 4.
        flower.Shoot();
        var shot = GameObject.FindGameObjectWithTag("bullet");
        Assert.True(shot.GetComponent<bullet>().isIce);
        Assert.True(shot.GetComponent<Rigidbody>().velocity == new Vector3(0, 0, 4));
        // Moved into the bullet's path, the zombie takes 3: 10 becomes 7, and the bullet is
        // destroyed a step later.
        zombie.transform.position = new Vector3(0, 0, 1);
        Run(1);
        Assert.Equal(7, zombie.currentHealth);
        Run(1);
        Assert.True(shot == null);
    }

    [Fact]
    public void FireTrunk_LightsBulletsAndPutsOutIce()
    {
        var trunk = Make("trunk", typeof(BoxCollider), typeof(FireTrunk));
        trunk.GetComponent<BoxCollider>().isTrigger = true;
        var plain = Bullet().GetComponent<bullet>();
        var ice = Bullet().GetComponent<bullet>();
        // The ice bullet starts 5 above, clear of the trunk, so only the plain one is lit in the
        // first step.
        ice.transform.position = new Vector3(0, 5, 0);
        ice.SetMaterial(false, true, false);
        Run(1);
        Assert.True(plain.isFire);
        Assert.Equal(plain.fire, plain.GetComponent<MeshRenderer>().sharedMaterial);
        // Inside the trunk the ice bullet loses ice without catching fire and returns to the
        // normal material.
        ice.transform.position = Vector3.zero;
        Run(1);
        Assert.False(ice.isIce || ice.isFire);
        Assert.Equal(ice.normal, ice.GetComponent<MeshRenderer>().sharedMaterial);
    }

    [Fact]
    public void Worm_LinksFliesSplitsOnADeadSegmentAndGrows()
    {
        // The player stands at z 50; the worm path points checked below lie at that z.
        new GameObject("player") { tag = "Player" }.transform.position = new Vector3(0, 0, 50);
        // A Boss-tagged target with 100 health whose health drops when segments are hit.
        var boss = Target("Boss", new Vector3(0, -50, 0));
        boss.maxHealth = 100;
        var head = Make("head", typeof(CinemachineImpulseSource));
        Renderer(new GameObject("face"), "head").transform.SetParent(head.transform);
        var body = Host.Prefab(new GameObject("body"));
        Renderer(body, "body");
        var segment = Make("segment", typeof(worm), typeof(wormHead), typeof(Rigidbody), typeof(BoxCollider));
        segment.GetComponent<Rigidbody>().useGravity = false;
        // The template's head driver starts off and motionless; after spawning only the first copy
        // has it enabled.
        segment.GetComponent<wormHead>().enabled = false;
        segment.GetComponent<wormHead>().speed = 0;
        Host.Set(segment.GetComponent<wormHead>(), "Partical", Prefab("dirt"));
        var w = segment.GetComponent<worm>();
        (w.Head, w.Budy, w.Tail, w.Health1, w.minDistance) = (Host.Prefab(head), body, body, 3, 1);
        var spawner = Add<wormSpawner>("spawner");
        spawner.budy = Host.Prefab(segment);
        spawner.Count = 4;
        // After two steps the four segments are linked front to back, only the first drives as
        // head, and its head child has fired a camera impulse.
        Run(2);
        var s = spawner.budys.ConvertAll(b => b.GetComponent<worm>());
        Assert.True(s[0].NextGamobject == s[1].gameObject && s[2].LastGamobject == s[1].gameObject && s[3].NextGamobject == null);
        Assert.True(s[0].GetComponent<wormHead>().enabled && !s[1].GetComponent<wormHead>().enabled);
        Assert.True(s[0].transform.GetChild(0).GetComponent<CinemachineImpulseSource>().impulseCount > 0);
        // Segments line up 3 apart along -z, and a layer-3 trigger at the last one spawns one dirt
        // particle.
        for (int i = 0; i < 4; i++) s[i].transform.position = new Vector3(0, 0, -3 * i);
        var ground = Make("ground", typeof(BoxCollider));
        (ground.layer, ground.GetComponent<BoxCollider>().isTrigger, ground.transform.position) = (3, true, s[3].transform.position);
        Run(1);
        Assert.Single(GameObject.FindGameObjectsWithTag("dirt"));

        // Realigns the segments, then drops a trigger bullet of the given damage on segment k for
        // one step.
        void Hit(int k, int damage)
        {
            for (int i = 0; i < 4; i++) s[i].transform.position = new Vector3(0, 0, -3 * i);
            Bullet(damage).transform.position = s[k].transform.position;
            Run(1);
        }
        // A 1-damage hit on segment 2 sets its emission to 1 and takes the boss from 100 to 99.
        Hit(2, 1);
        Assert.Equal(1, s[2].meshRender.material.GetFloat("_emission"));
        Assert.Equal(99, boss.currentHealth);
        // After a hit on the first segment and an extra step its emission reads 0.7.
        Hit(0, 1);
        Run(1);
        Assert.Equal(0.7f, s[0].meshRender.material.GetFloat("_emission"), 3);
        // A 5-damage hit on segment 1 destroys it and the first segment, leaves the boss at 91 and
        // makes segment 2 the new leading head.
        Hit(1, 5);
        Assert.True(s[0] == null && s[1] == null);
        Assert.Equal(91, boss.currentHealth);
        var newHead = s[2].GetComponent<wormHead>();
        Assert.True(newHead.enabled);
        // At speed 30 the new head moves at exactly 30, and its path holds a point at the player's
        // z, at y 10 or -20.
        newHead.speed = 30;
        Run(2);
        Assert.Equal(30, s[2].GetComponent<Rigidbody>().velocity.magnitude, 3);
        Assert.Contains(newHead.path, p => p == new Vector3(0, 10, 50) || p == new Vector3(0, -20, 50));
        // AddBudy appends a fifth segment linked after segment 3.
        spawner.AddBudy();
        Run(1);
        Assert.Equal(s[3].gameObject, spawner.budys[4].GetComponent<worm>().LastGamobject);
        Assert.Equal(s[3].gameObject.GetComponent<worm>().NextGamobject, spawner.budys[4]);
    }
}
