/*
 * Moves an object flagged IsCar toward a randomly picked object tagged CarPos with gravity off,
 * and turns gravity back on once it is within 0.3 units. It deals 1000 damage to any Health it
 * triggers, and fires the Des animation trigger on collision when IsCar is set.
 */
using UnityEngine;
public class Car : MonoBehaviour
{
    public bool IsCar;
    public GameObject[] carPos;
    private int carPosIndex;
    private bool isT;
    // Start is called before the first frame update
    void Start()
    {
        //初始化汽车位置
        carPos =  GameObject.FindGameObjectsWithTag("CarPos");
        //随机选取车的位置
        carPosIndex = Random.Range(0, carPos.Length);
    }
    private void OnTriggerEnter(Collider other)
    {
        //碰撞到物体时对其造成伤害
        if (other.GetComponent<Health>())
        {
            other.GetComponent<Health>().LoseHealth(1000, transform);
        }
    }
    private void OnCollisionEnter(Collision collision)
    {
        if(IsCar)
        {
            //发生碰撞时触发汽车的损毁动画
            gameObject.GetComponent<Animator>().SetTrigger("Des");
        }
    }
    // Update is called once per frame
    void Update()
    {
        //根据停车的位置是否停下？
        if (!isT&&carPos.Length>=9&&IsCar&&Vector3.Distance(transform.position, carPos[carPosIndex].transform.position) > 0.3f)
        {
            // Lerp with deltaTime*2 covers a fraction of the remaining gap each frame, so the
            // approach slows near the target; at 60 fps that is about 3% per frame.
            transform.position = Vector3.Lerp(transform.position, carPos[carPosIndex].transform.position, Time.deltaTime * 2);
            gameObject.GetComponent<Rigidbody>().useGravity = false;
        }
        if(carPos.Length>0&&Vector3.Distance(transform.position, carPos[carPosIndex].transform.position) < 0.3f)
        {
            isT = true;
            gameObject.GetComponent<Rigidbody>().useGravity = true;

        }
    }
    public void DesCar()
    {
        Destroy(gameObject);
    }

}
