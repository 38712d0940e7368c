/*
 * Renders the objects on shadowLayer from a hidden camera that copies this Projector's settings
 * into a RenderTexture. The projector's material reads that texture as _ShadowTex and the camera's
 * view-projection matrix as ShadowMatrix. OnEnable and OnPreRender both run OnRenderObject. On
 * first use it creates the texture, links the projector and builds the camera. Each run then
 * places this object around a point ahead of the main camera, oriented from lightObj when it is
 * set, and renders once with the replacement shader.
 */
using UnityEngine;
[RequireComponent(typeof(Projector))]
public class ProjectorCtrl : MonoBehaviour
{
    public LayerMask shadowLayer;
    public float shadowSize = 1;

    /// <summary>
    /// 需要替换的shader [请选择替换文件]
    /// </summary>
    public string ReplaceShaderName = "Unlit/ReplaceShadowRender";
    //渲染相机
    private Camera renderCam;
    public float distance = 10;
    //用于渲染阴影的投影机
    private Projector projector;
    private RenderTexture shadowTexture;
    private bool isRendering = false;
    private Shader replaceShader;
    private Matrix4x4 camProjectionMatrix;
    private Matrix4x4 matVP;
    //投影机摄像机的夹角，
    public float angleX = 0;
    public float angleY = 0;
    private float px, py, pz;
    //平行光旋转角度对应移动匹配
    public Transform lightObj;
    private void Start()
    {

    }


    private void OnEnable()
    {
        OnRenderObject();
    }
    private void OnDestroy()
    {
        if (renderCam != null)
        {
            // The camera is unassigned before the texture is destroyed, so it is not left
            // targeting a destroyed texture.
            renderCam.targetTexture = null;
        }
        if (shadowTexture != null)
        {
            Destroy(shadowTexture);
            shadowTexture = null;
        }
    }

    private void CheckAllObj()
    {
        // Order matters: the texture must exist before the projector material and the camera
        // receive it, and the projector must be fetched before CreateSelfCam copies its clip
        // planes, field of view, size and aspect.
        CheckRt();
        CheckProjector();
        CheckCam();
    }

    /// <summary>
    /// 创建shadowTexture
    /// </summary>
    private void CheckRt()
    {
        if (shadowTexture == null)
        {
            // Sized once from the screen, e.g. 1920x1080 at shadowSize 0.5 gives 960x540; later
            // screen or shadowSize changes do not resize it.
            shadowTexture = new RenderTexture((int)(Screen.width * shadowSize), (int)(Screen.height * shadowSize), 0);
            shadowTexture.hideFlags = HideFlags.DontSave;
        }
    }

    /// <summary>
    /// 检查投影机
    /// </summary>
    private void CheckProjector() {
        if (projector == null) {
            projector = gameObject.GetComponent<Projector>();
            projector.ignoreLayers = shadowLayer;
            if (projector.material != null)
            {
                if (projector.material.HasProperty("_ShadowTex"))
                {//向投射机shader 传入Rt
                    projector.material.SetTexture("_ShadowTex", shadowTexture);
                }
            }
            projector.enabled = true;
        }
    }

    /// <summary>
    /// 检查投影相机
    /// </summary>
    private void CheckCam()
    {
        if (renderCam == null)
        {
            CreateSelfCam();
        }
    }

    /// <summary>
    /// 进行投影相机
    /// </summary>
    private void CreateSelfCam()
    {
        // Reuses a Camera already on this object. It is disabled below, so Unity does not render
        // it each frame and it draws only through RenderWithShader.
        renderCam = gameObject.GetComponent<Camera>();
        if (renderCam == null)
            renderCam = gameObject.AddComponent<Camera>();
        //模拟投影机相机
        renderCam.nearClipPlane = projector.nearClipPlane;
        renderCam.farClipPlane = projector.farClipPlane;
        renderCam.fieldOfView = projector.fieldOfView;
        renderCam.clearFlags = CameraClearFlags.Color;
        renderCam.backgroundColor = new Color(0, 0, 0, 1);
        renderCam.orthographic = projector.orthographic;
        renderCam.orthographicSize = projector.orthographicSize;
        renderCam.aspect = projector.aspectRatio;
        renderCam.depthTextureMode = DepthTextureMode.None;
        renderCam.renderingPath = RenderingPath.Forward;
        renderCam.cullingMask = shadowLayer;//渲染层
        renderCam.enabled = false; //不想渲染系统中多打开一个相机，所以直接使用组件形式
        renderCam.targetTexture = shadowTexture;
    }

    private void OnPreRender()
    {
        OnRenderObject();
    }

    /// <summary>
    /// 开始投影准备
    /// </summary>
    private void OnRenderObject()
    {
        // RenderWithShader renders the camera on this same object, which can raise OnPreRender or
        // OnRenderObject again; the flag makes those nested calls return at once.
        if (isRendering) return;
        isRendering = true;
        CheckAllObj();
        CheckCamPos();
        CreateCameraProjecterMatrix();
        //同步MVP view center
        projector.material.SetMatrix("ShadowMatrix", matVP);
        renderCam.RenderWithShader(GetReplaceShader(), "");
        isRendering = false;
    }

    /// <summary>
    /// 获取替换shader
    /// </summary>
    /// <returns></returns>
    private Shader GetReplaceShader()
    {
        if (string.IsNullOrEmpty(ReplaceShaderName))
        {
            return null;
        }
        // Cached after the first successful lookup, so later changes to ReplaceShaderName have no
        // effect; a failed lookup stays null and is retried on the next call.
        if (replaceShader == null)
        {
            replaceShader = Shader.Find(ReplaceShaderName);
        }
        return replaceShader;
    }

    /// <summary>
    /// 创建相机投影相机矩阵
    /// </summary>
    private void CreateCameraProjecterMatrix()
    {
        // Passing true adjusts the projection for rendering into a texture on the current graphics
        // API, matching how shadowTexture was written; matVP then maps world space to this
        // camera's clip space.
        camProjectionMatrix = GL.GetGPUProjectionMatrix(renderCam.projectionMatrix, true);
        matVP = camProjectionMatrix * renderCam.worldToCameraMatrix;
    }

    //投影机位置
    private void CheckCamPos()
    {
        if(lightObj != null)
        {
            // A light pitched down 50 degrees gives angleY 40, the angle from vertical, and its
            // yaw is negated into angleX.
            Vector3 angleLight = lightObj.rotation.eulerAngles;
            angleX = angleLight.y * -1;
            angleY = 90 - angleLight.x;
        }

        //主相机位置
        if (Camera.main == null) return;
        GameObject mainCarmera = Camera.main.gameObject;

        Vector3 o = mainCarmera.transform.forward * distance + mainCarmera.transform.position;
        renderCam.orthographicSize = projector.orthographicSize = distance;
        //中心点
        float ox = o.x;
        float oy = o.y;
        float oz = o.z;

        // Offset of length distance: with distance 10 and angleY 0 it is (0,10,0), straight above
        // o and looking down via Euler(90,0,0); angleY 90 with angleX 0 gives (0,0,-10), looking
        // along +z at o; angleX swings the horizontal part around y.
        pz = distance * Mathf.Sin(angleY * Mathf.PI / 180);
        py = distance * Mathf.Cos(angleY * Mathf.PI / 180);
        px = pz * Mathf.Sin(angleX * Mathf.PI / 180);
        pz *= Mathf.Cos(angleX * Mathf.PI / 180);

        transform.position = new Vector3(ox + px, oy + py, oz - pz);
        transform.rotation = Quaternion.Euler(new Vector3(90 - angleY, -angleX, 0));

    }
}
