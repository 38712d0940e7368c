using UnityEngine;

public class FireTrunk : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    private void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.tag == "bullet")
        {
            if (other.gameObject.GetComponent<bullet>().isIce)
            {
                other.gameObject.GetComponent<bullet>().SetMaterial(false, false, true);
            }
            else
            {
                other.gameObject.GetComponent<bullet>().SetMaterial(true, false, false);
            }
        }
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public Material normal;
    public Material fire;
}
