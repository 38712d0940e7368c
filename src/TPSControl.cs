/*
 * Handles the player's per-frame input: it cycles the selected plant slot, fades between day and
 * night, and raycasts from the screen center to highlight and plant on free ground and to find the
 * aim target. It also toggles aiming and timed shooting. sunCount is the one currency spent on
 * plants, at each slot's price, and on bullets, at 10 each, and AddSunCount keeps the UI text in
 * step. Shooting at a "fireTrunk" or "ice" object sets isF or isI for the next bullets.
 */
using System.Collections.Generic;
using Cinemachine;
using StarterAssets;
using UnityEngine.Animations.Rigging;
using UnityEngine;

public class TPSControl : MonoBehaviour
{
    [SerializeField]
    private Rig aimRig;
    [SerializeField]
    private UnityEngine.Rendering.Volume nighyVolume;
    [SerializeField]
    private Light sunLight;
    [SerializeField]
    private float nighySpeed;
    [SerializeField]
    private bool isNight;
    private Animator animator;
    [SerializeField] 
    private CinemachineVirtualCamera aimCam;
    [SerializeField]
    private float normalSensitivity;
    [SerializeField]
    private float aimSensitivity;
    private float aimRigWeight;

    [Header("射击相关")]
    [SerializeField]
    private GameObject bullet;
    [SerializeField]
    private GameObject bulletPartical;
    [SerializeField]
    private Transform bulletPos;
    [SerializeField]
    private Transform shootPos;
    [SerializeField]
    private LayerMask shootLayer;
    [SerializeField]
    private LayerMask palntLayer;
    private StarterAssetsInputs StarterAssetsInputs;
    private ThirdPersonController thirdPersonController;
    /// <summary>
    /// Shot cooldown in seconds, reset to 0.2 after every bullet.
    /// </summary>
    private float t = 0.2f;
    [SerializeField]
    private int fireCount;

    [Header("植物种植相关")]
    [SerializeField]
    private List<plantSlot> plantSlots;
    [SerializeField]
    private int sunCount;
    [SerializeField]
    private TMPro.TextMeshProUGUI sunCountUI;
    [SerializeField]
    private int currentPlantNum;
    /// <summary>
    /// Seconds since the last slot change; slots can switch again only once this exceeds 0.2.
    /// </summary>
    private float scrollT;

    public bool isF;
    public bool isI;
    // Start is called before the first frame update
    void Start()
    {
        Screen.SetResolution(1548, 1032, true);
        sunCountUI.text = sunCount.ToString();
        ChoseCurrentPlant(currentPlantNum);
        animator = gameObject.GetComponent<Animator>();
        thirdPersonController = GetComponent<ThirdPersonController>();
        StarterAssetsInputs = GetComponent<StarterAssetsInputs>();
    }

    public void AddSunCount(int count) {
        sunCount += count;
        sunCountUI.text = sunCount.ToString();
    }
    public void ChoseCurrentPlant(int n) {
        // Only slot n is told it is chosen, so deselecting the old slot is up to the caller, and
        // an out-of-range n selects nothing.
        for (int i = 0; i < plantSlots.Count; i++) {
            if (i == n) {
                plantSlots[i].ChoseSlot();
            }
        }
        scrollT = 0;
    }
    // Update is called once per frame
    void Update()
    {
        
          if(Input.GetMouseButtonDown(3))
            isF = !isF;
          if(Input.GetMouseButtonDown(4))
            isI = !isI;
        if (scrollT > 0.2f)
        {
            if (StarterAssetsInputs.Lc)
            {
                plantSlots[currentPlantNum].NotChoseSlot();
                currentPlantNum--;
                // Wraps around, e.g. with 4 slots index 0 goes to 3, and below index 3 goes back
                // to 0.
                if (currentPlantNum < 0)
                {
                    currentPlantNum = plantSlots.Count - 1;
                }
                ChoseCurrentPlant(currentPlantNum);
            }
            if (StarterAssetsInputs.Rc)
            {
                plantSlots[currentPlantNum].NotChoseSlot();
                currentPlantNum++;
                if (currentPlantNum > plantSlots.Count - 1)
                {
                    currentPlantNum = 0;
                }
                ChoseCurrentPlant(currentPlantNum);
            }

            // Scroll up moves to the next slot and scroll down to the previous one, with the same
            // wrap as the two inputs above.
            if (UnityEngine.InputSystem.Mouse.current.scroll.y.ReadValue() > 0.2f)
            {
                plantSlots[currentPlantNum].NotChoseSlot();
                currentPlantNum++;
                if (currentPlantNum > plantSlots.Count - 1)
                {
                    currentPlantNum = 0;
                }
                ChoseCurrentPlant(currentPlantNum);
            }
            if (UnityEngine.InputSystem.Mouse.current.scroll.y.ReadValue() < -0.2f)
            {
                plantSlots[currentPlantNum].NotChoseSlot();
                currentPlantNum--;
                if (currentPlantNum < 0)
                {
                    currentPlantNum = plantSlots.Count - 1;
                }
                ChoseCurrentPlant(currentPlantNum);
            }
        }
        else
        {
            scrollT += Time.deltaTime;
        }

        if(Input.GetKeyDown(KeyCode.R))
        {
            ChangeNight();
        }

        // Volume weight and sun intensity move at nighySpeed per second in opposite directions.
        // With nighySpeed 0.5, the weight takes about 2 seconds to go from 0 to 1, and the
        // intensity stays within 0.4 to 1.5.
        if(isNight && nighyVolume.weight < 1){
            nighyVolume.weight += Time.deltaTime * nighySpeed;
            sunLight.intensity -= Time.deltaTime * nighySpeed;
            sunLight.intensity =Mathf.Clamp(sunLight.intensity,0.4f,1.5f);
        }
         if(!isNight && nighyVolume.weight > 0){
            nighyVolume.weight -= Time.deltaTime * nighySpeed;
            sunLight.intensity += Time.deltaTime * nighySpeed;
            sunLight.intensity =Mathf.Clamp(sunLight.intensity,0.4f,1.5f);
        }
        Vector3 target = Vector3.zero;
        Vector2 centerPoint = new Vector2(Screen.width / 2f, Screen.height / 2f);
        // Ray through the screen center, 999 units long; if it hits nothing on shootLayer, target
        // stays Vector3.zero.
        Ray ray = Camera.main.ScreenPointToRay(centerPoint);
        if (Physics.Raycast(ray,out RaycastHit hit, 999,shootLayer)) {
            if (hit.collider.gameObject.GetComponent<PlantGround>()&& !hit.collider.gameObject.GetComponent<PlantGround>().hasPlant) {
                Transform hitPointTf = hit.collider.gameObject.transform;
                // Highlighted on every frame the free ground is looked at.
                hitPointTf.GetComponent<PlantGround>().ChangeColor();
                // Planting needs shoot without aim, a slot whose canPlant is set, and sunCount at
                // least the price; hasPlant is then set, so this ground is not offered again.
                if (!StarterAssetsInputs.aim && StarterAssetsInputs.shoot&&plantSlots[currentPlantNum].canPlant && sunCount >= plantSlots[currentPlantNum].price)
                {
                    plantSlots[currentPlantNum].ResetColeDown();
                    AddSunCount(-plantSlots[currentPlantNum].price);
                    GameObject Newplant = Instantiate(plantSlots[currentPlantNum].currentPlant, hitPointTf.position, hitPointTf.rotation);
                    hitPointTf.GetComponent<PlantGround>().hasPlant = true;
                    hitPointTf.GetComponent<PlantGround>().currentPlant = Newplant;
                }

            }
            target = hit.point;
            shootPos.position = target;
        }
         if (Physics.Raycast(ray, out RaycastHit hit1, 999, palntLayer))
         {
               // Shooting a tagged object loads fireCount with 20, turning one flag on and
               // clearing the other.
               if(hit1.collider.gameObject.tag == "fireTrunk" &&StarterAssetsInputs.shoot)
               {

                isF =  true;
                isI =  false;
                fireCount = 20;
                
             }
               if(hit1.collider.gameObject.tag == "ice" &&StarterAssetsInputs.shoot)
               {

                isI =  true;
                isF =  false;
                fireCount = 20;
                
             }
         }
         // Lerps toward the weight set later in this frame's aim branch, so the rig follows the
         // aim state one frame late.
         aimRig.weight = Mathf.Lerp(aimRig.weight, aimRigWeight, Time.deltaTime * 20);
         //加速
        if (StarterAssetsInputs.sprint)
        {
            gameObject.GetComponent<Animator>().speed = 2;
        }
        else 
        {
            gameObject.GetComponent<Animator>().speed = 1;
        }
        //按住右键瞄准
        if (StarterAssetsInputs.aim)
        {
            aimRigWeight = 1;
            animator.SetLayerWeight(1, Mathf.Lerp(animator.GetLayerWeight(1), 1, Time.deltaTime * 10f));
            aimCam.gameObject.SetActive(true);
            thirdPersonController.SetSensitivity(aimSensitivity);
            thirdPersonController.SetRotateOnMove(false);
            Vector3 hitPoint = target;
            // The target is flattened to the character's height, so only the yaw turns toward it.
            hitPoint.y = transform.position.y;
            Vector3 aimDir = (hitPoint - transform.position).normalized;
            transform.forward = Vector3.Lerp(transform.forward, aimDir, Time.deltaTime * 20);
        }
        else 
        {
            aimRigWeight = 0;
            animator.SetLayerWeight(1, Mathf.Lerp(animator.GetLayerWeight(1), 0, Time.deltaTime * 10f));
            aimCam.gameObject.SetActive(false);
            thirdPersonController.SetSensitivity(normalSensitivity);
            thirdPersonController.SetRotateOnMove(true);
        }
        //射击
        if (StarterAssetsInputs.shoot && StarterAssetsInputs.aim)
        {
            Vector3 hitPoint = target;
            hitPoint.y = transform.position.y;
            Vector3 aimDir = (hitPoint - transform.position).normalized;
            transform.forward = Vector3.Lerp(transform.forward, aimDir, Time.deltaTime * 20);
            // The bullet direction is not flattened: it points from bulletPos straight at the hit
            // point, up or down.
            Vector3 aimDir1 = (target - bulletPos.position).normalized;
            // t counts down only while shoot and aim are held. A shot fires every 0.2 seconds and
            // only with at least 10 sun; when sun is short, t stays at or below zero, so the next
            // affordable frame fires at once.
            if (t > 0)
            {
                t -= Time.deltaTime;
            }
            else
            {
                if (sunCount >= 10)
                {
                    GameObject bul = Instantiate(this.bullet, bulletPos.position, Quaternion.LookRotation(aimDir1, Vector3.up));
                    GameObject bulParticle = Instantiate(bulletPartical, bulletPos.position, Quaternion.LookRotation(aimDir1, Vector3.up));
                    bul.GetComponent<bullet>().SetMaterial(isF,isI,false);
                    // After a reload to 20, shots count 20→19 down to 0→-1, so 21 bullets carry
                    // the flags before both are cleared.
                    fireCount--;
                    if(fireCount < 0)
                    {
                        isF = false;
                        isI = false;
                    }
                    // Parented so the muzzle effect moves with bulletPos.
                    bulParticle.transform.SetParent(bulletPos);
                    t = 0.2f;
                    AddSunCount(-10);
                }
            }
        }
    }

    /// <summary>
    /// Only flips the target state; Update performs the gradual fade.
    /// </summary>
    public void ChangeNight() {
        isNight = !isNight;  
    }
}
