using UnityEngine;

public class Spawner : MonoBehaviour
{
    public GameObject spawnGameObject;
    // Start is called before the first frame update
    void Start()
    {
     
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
