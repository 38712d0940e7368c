using UnityEngine;

/// <summary>
/// Flies along its forward at speed. Hitting a Zombie-tagged object that has Health, it deals
/// danmage and is gone.
/// </summary>
public class bullet : MonoBehaviour
{
    public bool isFire;
    public bool isIce;
    public int danmage;
    public float speed;
    //普通、火、冰三种子弹材质
    public Material normal;
    public Material fire;
    public Material ice;

    /// <summary>
    /// Sets the kind and its material; with none of the three set, the bullet keeps its own.
    /// </summary>
    public void SetMaterial(bool isF, bool isI, bool isN)
    {
        isFire = isF;
        isIce = isI;
        MeshRenderer meshRenderer = GetComponent<MeshRenderer>();
        if (isF)
        {
            meshRenderer.material = fire;
        }
        else if (isI)
        {
            meshRenderer.material = ice;
        }
        else if (isN)
        {
            meshRenderer.material = normal;
        }
    }

    void Update()
    {
        transform.position += transform.forward * speed * Time.deltaTime;
    }

    private void OnTriggerEnter(Collider other)
    {
        Hit(other.gameObject);
    }

    private void OnCollisionEnter(Collision collision)
    {
        Hit(collision.gameObject);
    }

    void Hit(GameObject target)
    {
        if (target.tag == "Zombie" && target.GetComponent<Health>())
        {
            target.GetComponent<Health>().LoseHealth(danmage, transform);
            Destroy(gameObject);
        }
    }
}
