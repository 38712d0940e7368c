/*
 * Each instance is one segment of a linked chain, where LastGamobject is the segment it follows
 * and NextGamobject the one following it. Start picks a head, body or tail model from which links
 * exist. Update makes each segment trail the one ahead and fades its hit flash. A bullet hit
 * subtracts its damage from the segment's Health1 and from the shared Health on the object tagged
 * "Boss". When a segment dies, its neighbors are rebuilt as the new tail and head, and a neighbor
 * that was already an end is destroyed too.
 */
using UnityEngine;

public class worm : MonoBehaviour
{
    public GameObject Head;
    public GameObject Budy;
    public GameObject Tail;
    private GameObject Head1;
    private GameObject Budy1;
    private GameObject Tail1;
    public GameObject LastGamobject;
    public GameObject NextGamobject;
    private float dis;
    public float minDistance;
    public int Health1;
    private Health AllHeath;
    
    public MeshRenderer meshRender;
    /// <summary>
    /// Emission level written to the material every frame; a hit sets it to 1.
    /// </summary>
    private float slefEmission;
    // Start is called before the first frame update
    void Start()
    {
        AllHeath = GameObject.FindGameObjectWithTag("Boss").GetComponent<Health>();
        // A segment with neither link gets both head and tail, and meshRender ends on the tail;
        // the head's renderer is on child 0 of its model, the body's and tail's on the model
        // itself.
        if (LastGamobject == null)
        {
            Head1 = Instantiate(Head,transform.position, transform.rotation);
            Head1.transform.SetParent(transform);
            Head1.transform.localPosition = new Vector3(0, 0.3f, 0);
            meshRender = Head1.transform.GetChild(0).GetComponent<MeshRenderer>();
           
        }
        if (LastGamobject != null && NextGamobject != null)
        {
            Budy1 = Instantiate(Budy, transform.position, transform.rotation);
            Budy1.transform.SetParent(transform);
             meshRender = Budy1.transform.GetComponent<MeshRenderer>();
       

        }
        if (NextGamobject == null)
        {
            Tail1 = Instantiate(Tail, transform.position, transform.rotation);
            Tail1.transform.SetParent(transform);
             meshRender = Tail1.transform.GetComponent<MeshRenderer>();
            
        }
        slefEmission = meshRender.material.GetFloat("_emission");
        
        
    }

    // Update is called once per frame
    void Update()
    {
        // Decays at 3 per second while the material value is above zero, so a flash of 1 fades in
        // about a third of a second.
        meshRender.material.SetFloat("_emission", slefEmission);
        if(meshRender.material.GetFloat("_emission") > 0)
        {

            slefEmission -= Time.deltaTime * 3;
        }
        if (LastGamobject != null)
        {
            
            dis = Vector3.Distance(LastGamobject.transform.position, transform.position);
            Vector3 targetPosition = LastGamobject.transform.position;
            // The step grows with the gap: dt 0.02, gap 2 and minDistance 1 give 0.04 of the way
            // per frame, capped at half.
            float moveStep = (Time.deltaTime*dis)/minDistance;// 比较参数
            if (moveStep > 0.5){moveStep = 0.5f;}
            Vector3 aimDir1 = (LastGamobject.transform.position - transform.position).normalized;// 转向参数
            // Larger angles give longer turn times: 50 degrees gives 0.5, a blend of dt/0.5 per
            // frame; at 0 degrees the division gives infinity, which Slerp clamps to 1.
            float turnTime = Vector3.Angle(transform.forward,aimDir1)/100;
            transform.position = Vector3.Slerp(transform.position, targetPosition, moveStep);
            transform.forward = Vector3.Slerp(transform.forward, aimDir1, Time.deltaTime / turnTime).normalized;
            
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        if(collision.gameObject.tag == "bullet")
        {
            Debug.Log("1");
            slefEmission = 1;
            // The bullet is disabled rather than destroyed here, so it stops colliding and
            // showing.
            collision.gameObject.GetComponent<Collider>().enabled = false;
            collision.gameObject.GetComponent<MeshRenderer>().enabled = false;
            Health1 -= collision.gameObject.GetComponent<bullet>().danmage;
            AllHeath.LoseHealth(collision.gameObject.GetComponent<bullet>().danmage, transform);
            // In a chain A-B-C with B dying, A is rebuilt as a tail and, having no segment ahead,
            // is destroyed with its remaining Health1 charged to the boss; C likewise becomes a
            // head and is destroyed if nothing follows it.
            if (Health1 <= 0)
            {
                gameObject.GetComponent<Collider>().enabled = false;
                if (LastGamobject != null)
                {
                    LastGamobject.GetComponent<worm>().ChangeTail();
                    if(LastGamobject.GetComponent<worm>().LastGamobject == null)
                    {
                        AllHeath.LoseHealth(LastGamobject.GetComponent<worm>().Health1, transform);
                        Destroy(LastGamobject);
                    }
                }
                if (NextGamobject != null)
                {
                    NextGamobject.GetComponent<worm>().ChangeHead();
                    if (NextGamobject.GetComponent<worm>().NextGamobject == null)
                    {
                        AllHeath.LoseHealth(NextGamobject.GetComponent<worm>().Health1, transform);
                        Destroy(NextGamobject);
                    }
                }
                Destroy(gameObject);
            }
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        // Same handling as OnCollisionEnter, for bullets that arrive through trigger colliders.
        if (other.gameObject.tag == "bullet")
        {
            Debug.Log("1");
            slefEmission = 1;
            other.gameObject.GetComponent<Collider>().enabled = false;
            other.gameObject.GetComponent<MeshRenderer>().enabled = false;
            Health1 -= other.gameObject.GetComponent<bullet>().danmage;
            AllHeath.LoseHealth(other.gameObject.GetComponent<bullet>().danmage, transform);
            if (Health1 <= 0)
            {
                gameObject.GetComponent<Collider>().enabled = false;
                if (LastGamobject != null)
                {
                    LastGamobject.GetComponent<worm>().ChangeTail();
                    if (LastGamobject.GetComponent<worm>().LastGamobject == null)
                    {
                        AllHeath.LoseHealth(LastGamobject.GetComponent<worm>().Health1, transform);
                        Destroy(LastGamobject);
                    }
                }
                if (NextGamobject != null)
                {
                    NextGamobject.GetComponent<worm>().ChangeHead();
                    if (NextGamobject.GetComponent<worm>().NextGamobject == null)
                    {
                        AllHeath.LoseHealth(NextGamobject.GetComponent<worm>().Health1, transform);
                        Destroy(NextGamobject);
                    }
                }
                Destroy(gameObject);
            }
        }
    }
    public void ChangeHead()
    {
        // Child 0 is the current model; the new one is added after it, so the old one is the one
        // removed. The wormHead component must already be on this object, and the negative z scale
        // mirrors the model along its local z.
        Destroy(transform.GetChild(0).gameObject);
        Head1 = Instantiate(Head, transform.position, transform.rotation);
       meshRender = Head1.transform.GetChild(0).GetComponent<MeshRenderer>();
        Head1.transform.SetParent(transform);
        Head1.transform.localScale = new Vector3(0.8f, 0.8f, -0.8f);
        gameObject.GetComponent<wormHead>().enabled = true;
    }
    public void ChangeTail()
    {
        Destroy(transform.GetChild(0).gameObject);
        Tail1 = Instantiate(Tail, transform.position, transform.rotation);
        meshRender = Tail1.transform.GetComponent<MeshRenderer>();
        Tail1.transform.SetParent(transform);
        Tail1.transform.localScale = new Vector3(0.8f, 0.8f, -0.8f);
    }
    public void ChangeBudy()
    {
        Destroy(transform.GetChild(0).gameObject);
        Budy1 = Instantiate(Budy, transform.position, transform.rotation);
       meshRender = Budy1.transform.GetComponent<MeshRenderer>();

        Budy1.transform.SetParent(transform);
        // Unlike the head and tail, the rebuilt body is scaled to 100 on every axis.
        Budy1.transform.localScale = new Vector3(100, 100, 100);
    }
}
