using UnityEngine;

public class Throw : MonoBehaviour
{
    public GameObject ball;
    public Transform throwPos;
    public float speed;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void ThroeBall() {

        GameObject item = Instantiate(ball, throwPos.position, throwPos.rotation);
        item.GetComponent<Rigidbody>().velocity = item.transform.forward * speed;
    }
}
