using UnityEngine;

public class Exploration : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        GameObject.FindGameObjectWithTag("Player").GetComponent<WELVAVEL_TPSControler>().ShakeCamera(10,0.5f);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
