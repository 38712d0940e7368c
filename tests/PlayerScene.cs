/*
 * Builds the boss-fight scene that every player test starts from: a tagged main camera, the player
 * with its input, controller, combo and health components, and the boss three units along z. It
 * also creates the cameras, effects, prefabs and UI objects the controller reads. Private
 * controller fields are filled by name through Host.Set, public ones directly. The constructor
 * ends by hiding the end, lose and ciYuanZhan objects and running one frame.
 */
using System.Collections.Generic;
using Cinemachine;
using StarterAssets;
using UnityEngine;

/// <summary>
/// The boss-fight scene: the player with all its parts and serialized fields, the boss tagged
/// Zombie in front of it, a main camera, and the UI.
/// </summary>
public abstract class PlayerScene : Scene
{
    protected GameObject player, boss;
    protected WELVAVEL_TPSControler control;
    protected StarterAssetsInputs input;
    protected Animator animator;
    protected Health health, bossHealth;
    protected GunShi gunshi;
    protected CinemachineBasicMultiChannelPerlin follow, noise;
    protected List<WeaponConfig> configs;
    protected GameObject ciYuanZhan;
    protected UnityEngine.Playables.PlayableDirector director;

    protected static HealthBat Bar()
    {
        var bar = Add<HealthBat>("bar");
        bar.health = Image();
        bar.healthEffect = Image();
        return bar;
    }
    protected static BianShenUI Cooldown()
    {
        var ui = Add<BianShenUI>("cooldown");
        ui.fill = Image();
        ui.coldTime = 5;
        ui.coldDown = true;
        return ui;
    }
    static SkinnedMeshRenderer Skin() => Add<SkinnedMeshRenderer>("skin");
    protected PlayerScene()
    {
        var cam = Add<Camera>("camera");
        cam.tag = "MainCamera";
        // Creates a virtual camera together with a Perlin noise component and hands that component
        // out. This lets tests read the shake amplitude on the follow camera (follow) and the
        // noise camera (noise).
        CinemachineVirtualCamera Vcam(out CinemachineBasicMultiChannelPerlin perlin)
        {
            var v = Make("vcam", typeof(CinemachineVirtualCamera), typeof(CinemachineBasicMultiChannelPerlin));
            perlin = v.GetComponent<CinemachineBasicMultiChannelPerlin>();
            return v.GetComponent<CinemachineVirtualCamera>();
        }
        player = Make("player", typeof(Animator), typeof(UnityEngine.InputSystem.PlayerInput), typeof(StarterAssetsInputs), typeof(ThirdPersonController), typeof(Health),
            typeof(ComboManger), typeof(ComboInput), typeof(GhostShadow), typeof(Dingshen), typeof(WELVAVEL_TPSControler));
        player.tag = "Player";
        control = player.GetComponent<WELVAVEL_TPSControler>();
        input = player.GetComponent<StarterAssetsInputs>();
        animator = player.GetComponent<Animator>();
        health = player.GetComponent<Health>();
        health.maxHealth = 100;
        player.GetComponent<ThirdPersonController>().CinemachineCameraTarget = new GameObject("target");
        // The ComboManger's own list is filled in place, with staff at index 0 and gun at index 1.
        // Transforming is expected to switch the current config to index 1 and later back to index
        // 0.
        configs = player.GetComponent<ComboManger>().weaponConfigs;
        configs.Add(Config("staff"));
        configs.Add(Config("gun"));
        player.GetComponent<GhostShadow>().meshRender = new[] { Skin() };
        player.GetComponent<GhostShadow>().duration = 10;

        boss = Make("boss", typeof(Animator), typeof(Health), typeof(HXF), typeof(GhostShadow), typeof(Zombie), typeof(DropItem), typeof(Rigidbody), typeof(BoxCollider));
        boss.tag = "Zombie";
        // The boss starts three units along z, in front of the player at the origin. Gravity is
        // off so it keeps its height without ground below it.
        boss.transform.position = new Vector3(0, 0, 3);
        boss.GetComponent<Rigidbody>().useGravity = false;
        bossHealth = boss.GetComponent<Health>();
        bossHealth.maxHealth = 100;
        bossHealth.enderUI = Objects(1)[0];
        boss.GetComponent<DropItem>().dropItem = Prefab("drop");
        boss.GetComponent<GhostShadow>().meshRender = new[] { Skin() };
        boss.GetComponent<GhostShadow>().duration = 10;
        // Dingshen acts on the boss's Animator and gets its own cooldown UI.
        var dingshen = player.GetComponent<Dingshen>();
        dingshen.ani = boss.GetComponent<Animator>();
        dingshen.ding = Cooldown();

        Host.Set(control, "followCam", Vcam(out follow));
        Host.Set(control, "virtualCamera", Vcam(out noise));
        Host.Set(control, "aimCam", Vcam(out _));
        Host.Set(control, "deadCam", Add<CinemachineFreeLook>("dead"));
        var positions = new List<Transform>();
        // Five attack-effect positions, all at (0, 1, 2), one for each of the five effect prefabs
        // set below.
        foreach (var o in Objects(5)) { o.transform.position = new Vector3(0, 1, 2); positions.Add(o.transform); }
        Host.Set(control, "attackEffectPostions", positions);
        var effects = new List<GameObject>();
        for (int i = 0; i < 5; i++) effects.Add(Prefab("effect"));
        Host.Set(control, "attackEffects", effects);
        Host.Set(control, "shootPos", new GameObject("shootPos").transform);
        Host.Set(control, "fishEye", new Material(Shader.Find("fishEye")));
        Host.Set(control, "ciYuanZhan", ciYuanZhan = Objects(1)[0]);
        Host.Set(control, "director", director = Add<UnityEngine.Playables.PlayableDirector>("director"));
        var staff = Add<MeshRenderer>("staff");
        staff.sharedMaterial = new Material(Shader.Find("staff"));
        control.GunZi = staff.gameObject;
        control.GunZiPartical = Objects(3);
        control.XuLiPos1 = control.XuLiPos2 = player.transform;
        control.XuliPartical = new GameObject("xuli");
        control.XuLiBaoPartical = Prefab("bao");
        control.weapons = Objects(2);
        control.GunShiUI = new GameObject("gunShiUI");
        control.anotherGunShiUI = new GameObject("anotherUI");
        control.bianShenUI = Cooldown().gameObject;
        control.bianShenPar = Prefab("bianShenPar");
        control.energyBar = Bar();
        control.maxEnergy = 100;
        control.bullet = Prefab("bullet", typeof(bullet));
        control.daodan = Prefab("daodan", typeof(bullet));
        control.shootPartical = Prefab("spark");
        control.gunShootPos = new List<Transform> { player.transform, player.transform };
        control.enderUI = Objects(1)[0];
        control.LoseUI = Objects(1)[0];
        control.perfactDashPar = Prefab("dash");
        // Healing is added to a health bar's object, where the Healing test reads the HealthBat
        // beside it. It starts with three of three potions.
        var healing = Bar().gameObject.AddComponent<Healing>();
        healing.maxHealingCount = healing.currentHealingCount = 3;
        control.healing = healing;
        gunshi = Add<GunShi>("gunshi");
        gunshi.GunShiBar = Image();
        gunshi.GunShiDou = Objects(3);
        gunshi.maxGunshi = 5;
        control.gunshi = gunshi;
        // These are hidden at the start so tests can tell when a win, a loss or the ciYuanZhan
        // move switches them on.
        foreach (var ui in new[] { control.enderUI, control.LoseUI, bossHealth.enderUI, ciYuanZhan }) ui.SetActive(false);
        Run(1);
    }
}
