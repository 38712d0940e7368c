/*
 * Places a foot procedurally: it stays planted in world space while the body moves, and steps to a
 * new ground point once it falls too far behind, taking turns with its partner foot.
 */
using UnityEngine;

public class IKFootSolver : MonoBehaviour
{
    public Transform body;
    public float footSpacing;
    public float stepDistace;
    public float stepHeight;
    public float speed;
    public float lerp = 1;
    Vector3 currentPos;
    Vector3 newPos;
    Vector3 oldPos;
    public IKFootSolver anither;//左右脚射线的判定可能会出问题，使程序一次就判定了两次运行结果，因此使用这个标量来确定是否为左脚并且右脚运动等等
    // Start is called before the first frame update
    void Start()
    {
        currentPos = transform.position;
        newPos = currentPos;
        oldPos = currentPos;
    }

    // Update is called once per frame
    void Update()
    {
        // Rewriting the position every frame keeps the foot fixed even when its parent moves.
        transform.position = currentPos;

        RaycastHit info;
        // The ray starts footSpacing to the body's side and half a step ahead, and looks up to 10
        // units downward.
        if (Physics.Raycast(new Ray(body.position + body.right * footSpacing + body.forward * stepDistace * 0.5f, Vector3.down), out info, 10))//不是本物体向结算射线
        {
            // Checking anither.lerp >= 1 means a step starts only while the other foot is planted,
            // so the feet alternate.
            if (Vector3.Distance(newPos, info.point) > stepDistace && anither.lerp >= 1)//如果移动距离大于步长长度并且右脚静态，就可以更新脚的位置
            {
                lerp = 0;
                newPos = info.point + Vector3.up * 0.3f;

            }

        }
        if (lerp < 1)//插值移动
        {
            Vector3 pos = Vector3.Lerp(oldPos, newPos, lerp);
            // sin(lerp * π) is 0 at both ends and 1 at lerp 0.5, so the foot is raised by
            // stepHeight at mid-step.
            pos.y += Mathf.Sin(lerp * Mathf.PI) * stepHeight;//步长更迭，使得走路不会滑步
            currentPos = pos;
            // A step takes about 1/speed seconds.
            lerp += Time.deltaTime * speed;
        }
        else
        {
            oldPos = newPos;
            currentPos = newPos;
        }
    }

}
