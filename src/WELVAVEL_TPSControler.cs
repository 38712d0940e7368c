/*
 * Handles the player's per-frame combat, camera and time effects, and exposes methods that other
 * components call. Update regenerates energy, fades a timed camera shake and applies held-button
 * slow motion. While the animator's dead flag is false it also runs the fish-eye shader, a
 * screen-centre raycast that sets the aim point, charge transfer while aiming, aimed turning,
 * rolling, the timed transformation and the potion input. Once dead, it only locks movement and
 * shows the lose screen. Charge is shared between the GunShi component's GunShiCount and
 * currentGunShiCount, which XuLi turns into staff visuals.
 */
using Cinemachine;
using StarterAssets;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;


public class WELVAVEL_TPSControler : MonoBehaviour
{
    [SerializeField]
    private Volume nighyVolume;
    [SerializeField]
    private Volume dayVolume;
    [SerializeField]
    private Light sunLight;
    [SerializeField]
    private float nighySpeed;
    [SerializeField]
    private bool isNight;
    /// <summary>
    /// Set by each roll and read later by Pause to choose the perfect-dodge hitstop.
    /// </summary>
    private bool isPerfectDash;
    /// <summary>
    /// Set by AddFishEye and cleared by SubFishEye. Update uses it to choose how to drive the
    /// fish-eye material.
    /// </summary>
    bool isAdd;
    [SerializeField]
    private CinemachineVirtualCamera aimCam;
    [SerializeField]
    private CinemachineVirtualCamera followCam;
    [SerializeField]
    private CinemachineFreeLook deadCam;
    [SerializeField]
    private float normalSensitivity;
    [SerializeField]
    private float aimSensitivity;
    [SerializeField]
    private List<Transform> attackEffectPostions;
    [SerializeField]
    private List<GameObject> attackEffects;
    [SerializeField]
    private Transform shootPos;
    [SerializeField]
    private LayerMask shootLayer;
    [SerializeField]
    private Material fishEye;
    [SerializeField]
    private float fishEyeChangeSpeed;
    [SerializeField]
    private GameObject ciYuanZhan;
    [SerializeField]
    private UnityEngine.Playables.PlayableDirector director;
    private float FishEyeScale, SplitScale;
    private Animator animator;
    private float aimRigWeight;
    private StarterAssetsInputs StarterAssetsInputs;
    private ThirdPersonController thirdPersonController;
    [SerializeField]
    private CinemachineVirtualCamera virtualCamera;
    private CinemachineBasicMultiChannelPerlin noiseProfile; //相机抖动用

    [Header("棍势")]
    public GameObject GunZi;
    public List<GameObject> GunZiPartical;
    public Transform XuLiPos1;
    public Transform XuLiPos2;
    public GameObject XuliPartical;
    public GameObject XuLiBaoPartical;
    /// <summary>
    /// A copy of gunshi.GunShiCount taken on every frame without aim. While aiming, it is paid out
    /// one charge at a time into currentGunShiCount.
    /// </summary>
    int XuLiGunShiCount;
    /// <summary>
    /// Timer that spaces those charge transfers 0.2 s apart.
    /// </summary>
    float xT;
    [Header("变身相关")]
    public List<GameObject> weapons;
    public GameObject anotherGunShiUI, GunShiUI;
    public GameObject bianShenUI, bianShenPar;
    /// <summary>
    /// Seconds of transformation left. Any value above 0 keeps the transformed loadout and the fast
    /// aim turning.
    /// </summary>
    public float bianShenTime;
    float bianShenHealth;
    public HealthBat energyBar;
    public int maxEnergy;



    public GameObject bullet,daodan,shootPartical;
    public List<Transform> gunShootPos;


    [Header("游戏结束UI")]
    public GameObject enderUI,LoseUI;

    public Healing healing;

    public GameObject perfactDashPar;

    private void Start()
    {
        // The base physics step is cached so SlowMothion and Pause can scale it from the original
        // value instead of compounding earlier changes.
        fixedTime = Time.fixedDeltaTime;
        noiseProfile = virtualCamera.GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>(); 
        Screen.SetResolution(1920, 1080, true);
        animator = gameObject.GetComponent<Animator>();
        thirdPersonController = GetComponent<ThirdPersonController>();
        StarterAssetsInputs = GetComponent<StarterAssetsInputs>();
        Cursor.visible = false;
        // energyBar is used as an energy meter capped at maxEnergy.
        energyBar.Init(maxEnergy);
    }

    void SlowMothion()
    {
        if (Input.GetMouseButton(3))
        {
            // Holding mouse button 3 sets the game to one fifth speed, and releasing it sets
            // normal speed again.
            Time.timeScale = 0.2f;
        }
        if (Input.GetMouseButtonUp(3))
        {
            Time.timeScale = 1f;
        }
        // The fixed step is rescaled every frame; for example, a base of 0.02 becomes 0.004 at
        // scale 0.2. Because this runs every frame, it also realigns the fixed step after ReStart,
        // which only resets timeScale.
        Time.fixedDeltaTime = fixedTime * Time.timeScale;
    }
    
    public void SetDashAnimation(int x)
    {
        animator.SetInteger("dash", x);
    }

    float shackTimeTotal;
    float startIntensity;
    /// <summary>
    /// Sets the follow camera's noise amplitude and starts a countdown that Update uses to fade it
    /// to 0. For example, intensity 10 over 0.5 s gives amplitude 5 after 0.25 s.
    /// </summary>
    public void ShakeCamera(float intensity, float time)
    {
        var noise = followCam.GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>();
        noise.m_AmplitudeGain = intensity;
        shackTime = time;
        shackTimeTotal = time;
        startIntensity = intensity;
    }
    private void Update()
    {
        // Regeneration is 0.1 per frame, so it depends on frame rate. It pauses while the meter's
        // duringTime is above 0.
        if(energyBar.currentHealth<maxEnergy && energyBar.duringTime <= 0)
        {
            energyBar.AddHealth(0.1f);
        }

        if(shackTime > 0)
        {
            shackTime -= Time.deltaTime;
            var noise = followCam.GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>();
            // On the last frame shackTime can drop below 0, which pushes t past 1. Lerp clamps t,
            // so the amplitude ends at exactly 0.
            noise.m_AmplitudeGain = Mathf.Lerp(startIntensity, 0, 1 - (shackTime / shackTimeTotal));
        }

        SlowMothion();
        if (!animator.GetBool("dead"))
        {
            if (Input.GetKeyDown(KeyCode.Z))
            {
                ciYuanZhan.SetActive(true);
                // The effect is placed under the player at a fixed height of 1.
                ciYuanZhan.transform.position = new Vector3(transform.position.x, 1, transform.position.z);
                director.Play();
                animator.CrossFade("拔刀", 0);
            }

            if (isAdd)
            {
                // While active, FishEyeScale is held at -5. SplitScale falls until it passes
                // -0.004, then jumps to 0.004 and falls again, which makes a repeating sawtooth.
                FishEyeScale = -5f;
                if (SplitScale >= -0.004)
                {
                    SplitScale -= Time.deltaTime * fishEyeChangeSpeed * 10;
                }
                else
                {
                    SplitScale = 0.004f;
                }
                
                FishEyeScale = Mathf.Clamp(FishEyeScale, -5, 0);
                SplitScale = Mathf.Clamp(SplitScale, -0.04f, 0.004f);
            }
            else
            {
                // When inactive, both shader values end up at 0 every frame.
                FishEyeScale += Time.deltaTime * fishEyeChangeSpeed * 10;
                SplitScale += Time.deltaTime * fishEyeChangeSpeed * 10;
                FishEyeScale = 0;
                SplitScale = 0;
            }
            fishEye.SetFloat("_FishEyeScale", FishEyeScale);
            fishEye.SetFloat("_SplitScale", SplitScale);
            //鼠标对准位置
            Vector3 mouseWorldPosition = Vector3.zero;
            Vector2 screenCenterPoint = new Vector2(Screen.width / 2f, Screen.height / 2f);
            Ray ray = Camera.main.ScreenPointToRay(screenCenterPoint);
            // Casts from the centre of the screen up to 999 units on shootLayer. With no hit, the
            // aim point stays at the world origin, and the aimed turning below then faces that
            // point.
            if (Physics.Raycast(ray, out RaycastHit raycastHit, 999f, shootLayer))
            {
                // Empty PlantGround tiles under the crosshair are told to change colour.
                if (raycastHit.collider.gameObject.GetComponent<PlantGround>() && !raycastHit.collider.gameObject.GetComponent<PlantGround>().hasPlant)
                    raycastHit.collider.gameObject.transform.GetComponent<PlantGround>().ChangeColor();
                mouseWorldPosition = raycastHit.point;
                shootPos.position = mouseWorldPosition;
            }
            XuLi(currentGunShiCount);

            if (StarterAssetsInputs.aim)
            {
                useGunShi = true;
                aimRigWeight = 1f;
          
                // If charge was stored before aiming and the player is not transformed, one charge
                // moves into currentGunShiCount every 0.2 s, with a burst effect at both XuLi
                // positions. For example, a stored 3 is fully paid out after 0.6 s of aiming.
                if (XuLiGunShiCount > 0 && bianShenTime <= 0)
                {
                    XuliPartical.SetActive(true);
                    if(xT < 0.2f)
                    {
                        xT += Time.deltaTime;
                    }
                    else
                    {
                        xT = 0;
                        XuLiGunShiCount--;
                        currentGunShiCount++;
                        Instantiate(XuLiBaoPartical, XuLiPos1.position, XuLiPos1.rotation);
                        Instantiate(XuLiBaoPartical, XuLiPos2.position, XuLiPos2.rotation);
                    }
                }
                else
                {
                    // Otherwise, while below three charges with the normal UI showing, the
                    // displayed count follows gunshi.GunShiCount and GunShi is fed 1 per frame.
                    // The bursts play only when the display has to rise.
                    if (currentGunShiCount < 3 && GunShiUI.activeSelf)
                    {
                        XuliPartical.SetActive(true);
                        if (currentGunShiCount < gunshi.GunShiCount)
                        {
                            Instantiate(XuLiBaoPartical, XuLiPos1.position, XuLiPos1.rotation);
                            Instantiate(XuLiBaoPartical, XuLiPos2.position, XuLiPos2.rotation);
                        }
                        currentGunShiCount = gunshi.GunShiCount;
                        gunshi.AddGunShi(1);
                    }
                    else
                    {
                        XuliPartical.SetActive(false);
                    }
                }


            }
            else
            {
                // Re-copied on every frame without aim, so a later aim starts from the current
                // GunShi value.
                XuLiGunShiCount=gunshi.GunShiCount;
                XuliPartical.SetActive(false);
                aimRigWeight = 0f;
                thirdPersonController.SetRotateOnMove(true);
            }
            //按下左键朝对准方向
            if (StarterAssetsInputs.shoot)
            {
                Vector3 worldAimTarget = mouseWorldPosition;
                worldAimTarget.y = transform.position.y;
                Vector3 aimDirection = (worldAimTarget - transform.position).normalized;
                // Flattens the target to the player's height so the turn stays horizontal. A
                // factor of 20 × deltaTime makes the turn gradual.
                transform.forward = Vector3.Lerp(transform.forward, aimDirection, Time.deltaTime * 20f);
            }

            //翻滚
            if (StarterAssetsInputs.roll && energyBar.currentHealth>20)
            {
                isPerfectDash = false;
                gameObject.GetComponent<Health>().wuDiTime = 0.5f;
                gameObject.GetComponent<CharacterController>().Move(StarterAssetsInputs.move * 0.1f);

                // A roll made while ComboInput.shiPoTime is above 0 becomes a perfect dodge. This
                // sets isPerfectDash for Pause, plays a different animation, spawns a ghost and
                // attaches a particle to the player.
                if(gameObject.GetComponent<ComboInput>().shiPoTime > 0)
                {
                    animator.CrossFade("完美闪避",0.1f);
                    isPerfectDash = true;
                    var parCloak = Instantiate(perfactDashPar, transform.position + Vector3.up * 3, transform.rotation);
                    gameObject.GetComponent<GhostShadow>().MeshSpawnShanBi();
                    parCloak.transform.SetParent(gameObject.transform);
                }
                else
                {
                    animator.CrossFade("翻滚", 0.2f);
                }

                StarterAssetsInputs.roll = false;
            }

            //开关枪势
            if (StarterAssetsInputs.bian)
            {
                // The input is consumed even when the cooldown is not ready, so a press made
                // during cooldown is dropped.
                StarterAssetsInputs.bian = false;
                if (bianShenUI.GetComponent<BianShenUI>().coldDown)
                {
                    GunShiUI.SetActive(false);
                    anotherGunShiUI.SetActive(true);
                    bianShenUI.GetComponent<BianShenUI>().ResetTime();
                    animator.SetLayerWeight(1, 1);
                    gameObject.GetComponent<ComboManger>().ChangeConfig(1);
                    // Starts a 15 s transformation. It switches the UI, enables animator layer 1,
                    // selects combo config 1, swaps from weapons[0] to weapons[1] and attaches an
                    // effect one unit above the player.
                    bianShenTime = 15f;
                    bianShenHealth = 200;
                    weapons[0].SetActive(false);
                    weapons[1].SetActive(true);
                    var touch = Instantiate(bianShenPar, transform.position + new Vector3(0,1,0), transform.rotation);
                    touch.transform.parent = transform;
                    touch.transform.localPosition = new Vector3(0, 1, 0);
                }
            }

            //设置UI
            if (bianShenTime > 0f)
            {
                bianShenTime -= Time.deltaTime;
                Vector3 worldAimTarget = mouseWorldPosition;
                worldAimTarget.y = transform.position.y;
                Vector3 aimDirection = (worldAimTarget - transform.position).normalized;
                // A factor of 100 × deltaTime is already above 1 at 60 fps (about 1.67), and Lerp
                // clamps it, so the player snaps to face the aim point.
                transform.forward = Vector3.Lerp(transform.forward, aimDirection, Time.deltaTime * 100f);
            }
            else
            {
                // The normal loadout is reapplied on every frame while not transformed.
                GunShiUI.SetActive(true);
                anotherGunShiUI.SetActive(false);
                weapons[0].SetActive(true);
                weapons[1].SetActive(false);
                animator.SetLayerWeight(1, 0);
                gameObject.GetComponent<ComboManger>().ChangeConfig(0);
            }


            //喝药
            if (StarterAssetsInputs.h1)
            {
                // Animator layer 2 is enabled for the potion animation. SetHeYaoLayer turns it off
                // again, and HealingSelf applies the healing.
                animator.SetLayerWeight(2,1);
                animator.SetTrigger("HeYao");
                StarterAssetsInputs.h1 = false;
            }

           
        }
        else
        {
            // Runs on every frame while dead: movement is zeroed, the cursor is freed and
            // confined, the lose UI is shown and combo input is disabled.
            thirdPersonController.SetMoveSpeedPower(0);
            Cursor.visible = true;
            LoseUI.SetActive(true);
            Cursor.lockState = CursorLockMode.Confined;
            gameObject.GetComponent<ComboInput>().enabled = false;
        }
    }

    public void LoadScence(int n)
    {
        if(n == 0)
        {
            // Only 0 loads scene 0; any other value loads scene 1.
            UnityEngine.SceneManagement.SceneManager.LoadScene(0);
        }
        else
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene(1);
        }
    }

    public void SetHeYaoLayer()
    {
        animator.SetLayerWeight(2, 0);
    }

    public void HealingSelf()
    {
        healing.UseHealing();
    }


    public void SetDeadCam()
    {
        deadCam.gameObject.SetActive(true);
    }

    public void ResetSpeedPower()
    {
        thirdPersonController.SetMoveSpeedPower(1);
    }

    public void Shoot()
    {
        var h = Instantiate(bullet, gunShootPos[0].position, gunShootPos[0].rotation);
        // The bullet's direction is measured from the player's position, not the muzzle, toward a
        // point two units above the first object tagged Zombie. Such an object must exist.
        h.transform.forward = (GameObject.FindGameObjectWithTag("Zombie").transform.position + Vector3.up *2 - transform.position).normalized;
        Instantiate(shootPartical, gunShootPos[0].position, gunShootPos[0].rotation);
        h.gameObject.GetComponent<bullet>().isFire = true;       
    }
    /// <summary>
    /// Only fires when GunShi holds at least one charge. It launches one missile from each of the
    /// first n gunShootPos entries, so n must not exceed that list, and always spends exactly one
    /// charge whatever n is.
    /// </summary>
    public void DaoDanShoot(int n)
    {

        if (gunshi.GunShiCount > 0)
        {
            Instantiate(XuLiBaoPartical, XuLiPos1.position, XuLiPos1.rotation);
            for (int i = 0; i < n; i++)
            {
                var h = Instantiate(daodan, gunShootPos[i].position, gunShootPos[i].rotation);
                h.transform.forward = (GameObject.FindGameObjectWithTag("Zombie").transform.position + Vector3.up - gunShootPos[i].position).normalized;
                Instantiate(shootPartical, gunShootPos[i].position, gunShootPos[i].rotation);
                h.gameObject.GetComponent<bullet>().isFire = true;
            }
            LoseGunShi();
        }

        
    }

    public void LoseEnergy()
    {        
        energyBar.LoseHealth(20);
    }


    /// <summary>
    /// Maps n onto the staff material's _GradientIndex as n/3; for example, 2 gives about 0.667.
    /// Only GunZiPartical[n-1] is turned on, so an n of 0 or beyond the list count turns every
    /// particle off.
    /// </summary>
    public void XuLi(int n)
    {
        if (n == 0)
        {
            GunZi.GetComponent<MeshRenderer>().material.SetFloat("_GradientIndex", 0);
        }
        else
        {
            GunZi.GetComponent<MeshRenderer>().material.SetFloat("_GradientIndex", n / 3f);
        }

        for (int i = 1; i < GunZiPartical.Count +1; i++)
        {
            if (i == n)
            {
                GunZiPartical[i-1].SetActive(true);
            }
            else
            {
                GunZiPartical[i-1].SetActive(false);
            }
        }
    }

    /// <summary>
    /// ReSetGunShi and LoseGunShi change both counters together so the displayed charge and GunShi
    /// stay in step.
    /// </summary>
    public void ReSetGunShi()
    {
        currentGunShiCount = 0;
        gunshi.GunShiCount = 0;
    }
    

    public void LoseGunShi()
    {
        currentGunShiCount-=1;
        gunshi.GunShiCount -= 1;   
    }

    public void CiYuan()
    {
        // The box has half extents of 100, so it covers a 200-unit cube centred on the player.
        // Every collider tagged Zombie that has a Health takes 100 damage and a push along the
        // player's forward, so it also needs an Animator and a Rigidbody.
        var cols =Physics.OverlapBox(transform.position, Vector3.one * 100);
        foreach (var item in cols)
        {
            Health health;
            if (item.TryGetComponent<Health>(out health) && item.gameObject.tag == "Zombie")
            {
                if (health.currentHealth > 0)
                {
                    item.GetComponent<Animator>().CrossFade("僵尸死亡2", 0);
                    item.GetComponent<Animator>().CrossFade("僵尸-被打2", 0);
                }
                health.LoseHealth(100,transform);
                item.GetComponent<Rigidbody>().AddForce(transform.forward * 1000);
            }
        }
    }
    public void AttackEffect(int n)
    {
        // The effect and its hit box share index n. The box has half extents of 2, so it is a
        // 4-unit cube.
        Instantiate(attackEffects[n], attackEffectPostions[n].position, attackEffectPostions[n].rotation);
        var cols = Physics.OverlapBox(attackEffectPostions[n].position, Vector3.one * 2);
        foreach (var item in cols)
        {
            Health health;
            if (item.TryGetComponent<Health>(out health) && item.gameObject.tag == "Zombie")
            {
                // Adds 70 charge for every hit collider before any damage is worked out, so the
                // heavy hit below uses the count that already includes this gain.
                gunshi.AddGunShi(70);
                if (item.GetComponent<HXF>().isStone)
                {
                    item.GetComponent<Animator>().SetBool("BeAttack", true);
                }
                // Index 4 is the heavy hit: a shake of 55 and 5 damage per charge, for example 15
                // at three charges. It uses a different hit reaction at exactly three charges. Any
                // other index does 3 damage, with the effect position passed as the source.
                if (n == 4)
                {
                    ShakeCamera(55, 0.5f);
                    if (gunshi.GunShiCount == 3)
                    {
                        item.GetComponent<Animator>().CrossFade("僵尸-被打2", 0);
                    }
                    else
                    {
                        item.GetComponent<Animator>().CrossFade("僵尸-被打", 0);
                    }                   
                    health.LoseHealth(5 * gunshi.GunShiCount, transform);
                }
                else
                {
                    ShakeCamera(10, 0.5f);
                    item.GetComponent<Animator>().CrossFade("僵尸-被打", 0);
                    health.LoseHealth(3, attackEffectPostions[n]);
                }
                item.GetComponent<Rigidbody>().AddForce(transform.forward * 8000);
                // Any Zombie that is brought to 0 health or below by this hit shows enderUI.
                if(health.currentHealth <= 0)
                {
                    enderUI.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Shack and BigShack use the noise on virtualCamera, not the follow camera that ShakeCamera
    /// fades. Each sets a fixed amplitude and frequency and then schedules StopShack, which zeros
    /// both.
    /// </summary>
    public void Shack(float duration)
    { 
        if (noiseProfile != null)
        {
            noiseProfile.m_AmplitudeGain = 0.5f;
            noiseProfile.m_FrequencyGain = 1f;
            Invoke("StopShack", duration); // 停止抖动
        }
    }
    public void BigShack(float duration)
    {
        if (noiseProfile != null)
        {
            noiseProfile.m_AmplitudeGain = 2f;
            noiseProfile.m_FrequencyGain = 1f;
            Invoke("StopShack", duration); // 停止抖动
        }
    }
    private void StopShack()
    {
        if (noiseProfile != null)
        {
            noiseProfile.m_AmplitudeGain = 0f;
            noiseProfile.m_FrequencyGain = 0f;
        }
    }

    public void AddFishEye(){
        isAdd = true;
    }
    public void SubFishEye()
    {
        isAdd = false;
    }


    float fixedTime;
    /// <summary>
    /// Seconds of follow-camera shake left. ShakeCamera sets it and Update counts it down.
    /// </summary>
    public float shackTime;

    /// <summary>
    /// isD 0 gives a 0.5 time scale for 0.1 s of Invoke time, with a burst effect. Otherwise a
    /// perfect dodge gives 0.2 for 0.1 s. In any other case timeScale is set to 0 and ReStart is
    /// scheduled with no delay.
    /// </summary>
    public void Pause(int isD)
    {
        var time = 0f;
        var startTime = 0f;
        if (isD == 0)
        {
            Instantiate(XuLiBaoPartical, XuLiPos1.position, XuLiPos1.rotation);
            startTime = 0.5f;
            time = 0.1f;
        }
        else if (isPerfectDash)
        {
            startTime = 0.2f;
            time = 0.1f;
        }


        Time.timeScale = startTime;
        Time.fixedDeltaTime = fixedTime * Time.timeScale;

        Invoke("ReStart", time);
    }

    /// <summary>
    /// Only timeScale is reset here; SlowMothion brings fixedDeltaTime back on the next frame.
    /// </summary>
    private void ReStart()
    {
        Time.timeScale = 1;
    }

    public void ChangeNight()
    {
        isNight = !isNight; 
    }

    /// <summary>
    /// Shared charge store. Its GunShiCount is the true count, while currentGunShiCount is the
    /// level the staff shows.
    /// </summary>
    public GunShi gunshi;
    bool useGunShi;
    public int currentGunShiCount;
    float gunshiTime;
}
