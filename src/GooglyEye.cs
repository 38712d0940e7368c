/*
 * Makes an object wobble around centerPos: the acceleration of centerPos is estimated from its
 * frame-to-frame motion and added to the object's own velocity, and reaching radius points the
 * velocity back toward the centre.
 */
using UnityEngine;

public class GooglyEye : MonoBehaviour
{
    public Transform centerPos;
    public float radius;
    Vector3 prePosition;
    Vector3 preVelocity;
    public Vector3 velociy;
    public Vector3 acceleration;
    // Start is called before the first frame update
    void Start()
    {
        prePosition = centerPos.position;
    }

    // Update is called once per frame
    void Update()
    {
        if (Vector3.Distance(transform.position, centerPos.position) >= radius)
        {
            // Sets a speed of 3 straight back toward the centre; z is zeroed so the motion stays
            // in the x/y plane.
            velociy = (centerPos.position - transform.position).normalized * 3;
            velociy.z = 0;
        }
        Vector3 velocityNow = (centerPos.position - prePosition) / Time.deltaTime;
        prePosition = centerPos.position;
        acceleration = (velocityNow - preVelocity) / Time.deltaTime;
        preVelocity = velocityNow;
        if (acceleration.magnitude > 30)
        {
            // Shrinks the vector to length 30 while keeping its direction.
            acceleration = acceleration / (acceleration.magnitude / 30);
        }
        velociy = velociy + acceleration * Time.deltaTime;
        velociy.z = 0;
        transform.localPosition = transform.localPosition + velociy * Time.deltaTime;




    }
}
