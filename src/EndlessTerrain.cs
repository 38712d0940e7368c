/*
 * Streams terrain around a viewer as a grid of chunks. Each frame Update converts the viewer's x/z
 * position into chunk-grid units, and once it has moved far enough UpdateVisibleChunks refreshes
 * every chunk within view distance, creating a new TerrainChunk the first time a coordinate is
 * seen. Each chunk asks the static MapGenerator for its map data, picks a level of detail by
 * distance and requests that LODMesh's mesh on demand; when the mesh arrives it calls back into
 * the chunk, which then applies it. Chunks add and remove themselves from the static
 * visibleTerrainChunk list as they show or hide, and later refreshes walk that list first.
 */
using System.Collections.Generic;
using UnityEngine;

public class EndlessTerrain : MonoBehaviour
{
    public List<GameObject> Trees; //树预制体
    public List<GameObject> Flowers; //花预制体

    const float viewweMoveThresholdForChunkUpdate = 25f;//当视角超过移动阈值时更新视角
    /// <summary>
    /// Kept squared so Update can compare against sqrMagnitude without a square root: 25 units
    /// becomes 625.
    /// </summary>
    const float sqrViewweMoveThresholdForChunkUpdate = viewweMoveThresholdForChunkUpdate * viewweMoveThresholdForChunkUpdate;

    /// <summary>
    /// Measured in the same unscaled units as the chunk bounds; the collider mesh is assigned only
    /// once the viewer is this close to a chunk's edge.
    /// </summary>
    const float collisonGenerationDistance = 15f; //进入碰撞区块距离

    //在显示碰撞区域之前的设置
    public int colliderLODIndex;
    /// <summary>
    /// Ordered from nearest to farthest: the last entry's threshold becomes maxViewDst, and a chunk
    /// uses the first entry whose threshold covers its distance. colliderLODIndex must be a valid
    /// index into this array.
    /// </summary>
    public LODInfo[] lod;


    public Transform viewer;//视角位置
    public Material mapMaterial;//材质球

    /// <summary>
    /// Static so TerrainChunk instances can read it; holds the viewer's x and z divided by
    /// uniformScale, so it is in unscaled chunk units.
    /// </summary>
    public static Vector2 viewerPostion;//储存视角位置
    private Vector2 viewerPostionOld;//储存旧的视角位置
    static MapGenerator mapGenerator;//储存地图生产类
    int chunkSize;//区块size
    int chunkVisibleInViewDst;//区块显示距离

    /// <summary>
    /// Every chunk ever created stays here, keyed by grid coordinate, so returning to an area
    /// reuses the chunk instead of building a new one.
    /// </summary>
    Dictionary<Vector2, TerrainChunk> terrainChunkDictionary = new Dictionary<Vector2, TerrainChunk>();//区块坐标对应区块

    public static float maxViewDst = 450;//地形可显示的最大距离

    public List<GameObject> currentTerrain;
    /// <summary>
    /// Shared by all chunks; UpdateTerrainChunk adds a chunk when it becomes visible and removes it
    /// when it hides.
    /// </summary>
    static List<TerrainChunk> visibleTerrainChunk = new List<TerrainChunk>();//储存单前可见区块的地图信息
    void Start()
    {
        mapGenerator = FindObjectOfType<MapGenerator>();
        maxViewDst = lod[lod.Length - 1].visibleDesThreshold;//根据LOD的数量设计出最大地形仙子的距离
        chunkSize = MapGenerator.mapChunkSize;//设置区块大小=地图大小
        // For example, a last threshold of 450 and chunkSize 241 give 450 / 241 ≈ 1.87, which
        // rounds to 2, so UpdateVisibleChunks scans a 5x5 block of coordinates.
        chunkVisibleInViewDst = Mathf.RoundToInt(maxViewDst / chunkSize);//获取要消耗视野距离的区块的数量
        // Runs once so the chunks around the starting position exist before the viewer moves.
        UpdateVisibleChunks();
    }



    void Update()
    {
        // Divided by uniformScale so it matches the unscaled chunk positions and bounds.
        viewerPostion = new Vector2(viewer.position.x, viewer.position.z) / mapGenerator.terrainData.uniformScale;//获取视角位置x，y
        // Any movement at all rechecks the colliders of visible chunks, because the collider
        // distance of 15 is much smaller than the 25-unit refresh step.
        if (viewerPostion != viewerPostionOld)
            foreach (TerrainChunk c in visibleTerrainChunk)
                c.UpdateCollisionMesh();
        // Chunk refresh is throttled: only after moving more than 25 units since the last refresh
        // is the old position replaced and the grid rescanned.
        if ((viewerPostionOld - viewerPostion).sqrMagnitude > sqrViewweMoveThresholdForChunkUpdate)
        {
            viewerPostionOld = viewerPostion;
            UpdateVisibleChunks();//当视野距离大于移动阈值时更新视角
        }


    }
    void UpdateVisibleChunks()
    {
        HashSet<Vector2> alreadyUpdateChunkCodrs = new HashSet<Vector2>();//储存已经更新的区块，防止重复更新区块
        // Walks backward because UpdateTerrainChunk may remove the chunk from visibleTerrainChunk.
        // Chunks that were visible are refreshed first so those now out of range hide, and their
        // coordinates are recorded so the grid pass below skips them.
        for (int i = visibleTerrainChunk.Count - 1; i >= 0; i--)//更新存储了但是不可见的区块
        {
            alreadyUpdateChunkCodrs.Add(visibleTerrainChunk[i].coord);
            visibleTerrainChunk[i].UpdateTerrainChunk();

        }//更新原来已经存储信息的可见区块的地图数据


        // Divides by chunkSize - 1 because neighbouring chunks share an edge row, matching
        // position = coord * (size - 1); for example, x = 500 with chunkSize 241 gives 500 / 240 ≈
        // 2.08, which rounds to 2.
        int currentChunkCoordX = Mathf.RoundToInt(viewerPostion.x / (chunkSize - 1));//获取视角对应的当前区块的坐标x
        int currentChunkCoordY = Mathf.RoundToInt(viewerPostion.y / (chunkSize - 1));//获取视角对应的当前区块的坐标y
        // Scans a square of (2 * chunkVisibleInViewDst + 1) coordinates on each side, centred on
        // the viewer's chunk; corner chunks may still lie beyond maxViewDst, which
        // UpdateTerrainChunk decides.
        for (int yOffset = -chunkVisibleInViewDst; yOffset <= chunkVisibleInViewDst; yOffset++)
            for (int xOffset = -chunkVisibleInViewDst; xOffset <= chunkVisibleInViewDst; xOffset++)
            {
                Vector2 viewedChunkCoord = new Vector2(currentChunkCoordX + xOffset, currentChunkCoordY + yOffset);//获取存在的可显示区块的坐标
                if (!alreadyUpdateChunkCodrs.Contains(viewedChunkCoord))//如果这个可以显示的区块没有被更新
                {
                    if (terrainChunkDictionary.ContainsKey(viewedChunkCoord))//如果这个可见区块被存储在图块库中,晴空原来存储的地图数据，储存视角新对应的地图数据
                    {
                        terrainChunkDictionary[viewedChunkCoord].UpdateTerrainChunk();//更新可见区块的地图数据并显示

                    }
                    else
                    {
                        // A new chunk starts hidden and shows only once its map data has arrived
                        // and UpdateTerrainChunk runs from that callback.
                        terrainChunkDictionary.Add(viewedChunkCoord, new TerrainChunk(viewedChunkCoord, chunkSize, lod, colliderLODIndex, transform, mapMaterial, Trees, Flowers));
                    }
                }

            }

    }
    /// <summary>
    /// Owns one GameObject carrying a renderer, a filter and a collider, plus one LODMesh per lod
    /// entry.
    /// </summary>
    public class TerrainChunk//地形区块类
    {
        public Vector2 coord;//储存地形区块坐标

        public GameObject meshObject;//区块显示的物体
        Vector2 position;//储存区块位置信息
        Bounds bounds;//区块包围盒

        MeshRenderer meshRendrer;//网格渲染器
        MeshFilter meshFilder;//网格
        MeshCollider meshCollider;//碰撞检测

        LODInfo[] detailLevels;//对应区块数据结构体
        LODMesh[] lodMeshes;//储存携程的数据网格，使能根据显示距离减小面数

        int colliderLODIndex;//生成区块碰撞体素引用的LOD深度

        MapDate mapDate;//储存地图数据
        bool mapDateRecived;//当地图数据被接收
        /// <summary>
        /// -1 matches no real index, so the first visible update always tries to apply a mesh.
        /// </summary>
        int previousLODIndex = -1;//记录之前的LOD深度
        /// <summary>
        /// Once true, UpdateCollisionMesh does nothing more, so the collider is set at most once
        /// per chunk.
        /// </summary>
        bool hasSetCollider;//碰撞体素是否生成

        List<GameObject> Tree;
        List<GameObject> Flower;



        public TerrainChunk(Vector2 coord, int size, LODInfo[] detailLevels, int colliderLod, Transform parent, Material material, List<GameObject> tree, List<GameObject> flower)
        {
            this.coord = coord;
            this.detailLevels = detailLevels;
            colliderLODIndex = colliderLod;

            // Neighbouring chunks overlap by one vertex row; for example, coord (2, -1) with size
            // 241 gives (480, -240).
            position = coord * (size - 1);//获取区块坐标
           
            // Built from a Vector2, so the bounds lie in the x/y plane with y holding world z;
            // viewerPostion is compared in that same plane.
            bounds = new Bounds(position, Vector3.one * size);//获取区块包围盒
            Vector3 positionV3 = new Vector3(position.x, 0, position.y);//将区块坐标传为三维数据
            meshObject = new GameObject("Terrain Chunk");//创建场景GameObject
            meshRendrer = meshObject.AddComponent<MeshRenderer>();//获取网格渲染器
            meshFilder = meshObject.AddComponent<MeshFilter>();//获取网格
            meshCollider = meshObject.AddComponent<MeshCollider>();
            meshRendrer.material = material;
            // Position and scale are both multiplied by uniformScale, so the unscaled mesh still
            // meets its neighbours after scaling.
            meshObject.transform.position = positionV3 * mapGenerator.terrainData.uniformScale;//修改区块位置信息
            meshObject.transform.parent = parent;//设置父物体
            meshObject.transform.localScale = Vector3.one * mapGenerator.terrainData.uniformScale;//修改区块比例信息
            meshObject.AddComponent<HasGrass>();
            
            meshObject.layer = 3;//设置物体对应的碰撞体层
            meshObject.tag = "Ground";//设置草皮的基础Tag
            Tree = tree;
            Flower = flower;
            // IsVisible reads activeSelf, so starting hidden makes the first in-range
            // UpdateTerrainChunk count as a change and add the chunk to the visible list.
            SetVisible(false);

            lodMeshes = new LODMesh[detailLevels.Length];
            //根据地形数据的长度创建网格
            for (int i = 0; i < detailLevels.Length; i++)
            {
                lodMeshes[i] = new LODMesh(detailLevels[i].lod);//对lodmeshes[]进行初始化
                // Each mesh arrival reruns UpdateTerrainChunk so that a mesh requested on an
                // earlier pass gets applied; the collider LOD also reruns UpdateCollisionMesh so a
                // viewer who is already close gets a collider.
                lodMeshes[i].updateCallback += UpdateTerrainChunk;//物体拥有多条线
                if (i == colliderLODIndex)
                    lodMeshes[i].updateCallback += UpdateCollisionMesh;
            }
            // The map data comes back through OnmapDateRecevied; until then UpdateTerrainChunk
            // does nothing.
            mapGenerator.RequestMapDate(position, OnmapDateRecevied);







        }

        void OnmapDateRecevied(MapDate mapDate)//地图数据被接收
        {
            this.mapDate = mapDate;
            //一定概率生成树
            for (int i = 0; i < mapDate.treePositionMap.Count; i++)//40%概率生成一棵树
            {
                // Random.value > 0.6 passes about 40% of the time, so roughly two in five listed
                // positions get a tree.
                if (Random.value > 0.6f)
                {
                    int treeType = Random.Range(0, Tree.Count);
                    // The positions are used as world coordinates; SetParent keeps the world
                    // position by default, so parenting afterwards does not move the tree.
                    GameObject treeObj = Instantiate(Tree[treeType], mapDate.treePositionMap[i], Tree[treeType].transform.rotation);
                    treeObj.transform.SetParent(meshObject.transform);
                    // The scale factor ranges from 0.5 to 1.5 times the prefab's scale.
                    treeObj.transform.localScale *= 0.5f + Random.value;
                    int rotation = Random.Range(0, 4);
                    // Turns the tree by 0, 90, 180 or 270 degrees about the vertical axis, on top
                    // of the prefab's own rotation.
                    treeObj.transform.Rotate(Vector3.up, 90 * rotation);
                }
            }
            // Flowers get the same 40% roll and quarter-turn rotation as trees, but they keep the
            // prefab's scale.
            for (int i = 0; i < mapDate.flowerPositionMap.Count; i++)//40%概率生成一朵花
            {
                if (Random.value > 0.6f)
                {
                    int flowerType = Random.Range(0, Flower.Count);
                    GameObject flower = Instantiate(Flower[flowerType], mapDate.flowerPositionMap[i], Flower[flowerType].transform.rotation);
                    flower.transform.SetParent(meshObject.transform);
                    int rotation = Random.Range(0, 4);
                    flower.transform.Rotate(Vector3.up, 90 * rotation);
                }
            }

            // Set after spawning so that the UpdateTerrainChunk call below actually runs.
            mapDateRecived = true;
            UpdateTerrainChunk();
        }
        /// <summary>
        /// Chooses visibility and LOD from the viewer's distance to the bounds; it may only request
        /// a mesh and return, relying on the LODMesh callback to call it again.
        /// </summary>
        public void UpdateTerrainChunk()
        {
            if (mapDateRecived)
            {
                // SqrDistance is zero when the viewer is inside the bounds, so the chunk under the
                // viewer gets LOD 0.
                float viewDstFromNearestEdeg = Mathf.Sqrt(bounds.SqrDistance(viewerPostion));//获取距离视角物体距离最近的点的距离
                bool wasVisible = IsVisible();
                bool visible = viewDstFromNearestEdeg <= maxViewDst;
                if (visible)//当距离小于最大视野距离时
                {
                    int lodIndex = 0;//堆订LOD，film好需要渲染到大的区块的LOD深度
                    //如果距离在区块一定范围内，扫描所有洞洞获取对应地形的LOD，如果区块包围盒内的距离大于所有的LOD，那么就默认是不可见的
                    for (int i = 0; i < detailLevels.Length - 1; i++)//按照LOD建造由低到高地形
                    {
                        if (viewDstFromNearestEdeg > detailLevels[i].visibleDesThreshold)
                        {
                            lodIndex = i + 1;
                        }
                        else
                            break;
                    }
                    // previousLODIndex changes only once a mesh is actually applied, so while a
                    // request is pending each pass comes back here and hasRequestMesh prevents a
                    // second request.
                    if (lodIndex != previousLODIndex)//lod深度不相同，也就是不该地形
                    {

                        LODMesh lodMesh = lodMeshes[lodIndex];
                        if (lodMesh.hasMesh)
                        {
                            previousLODIndex = lodIndex;
                            meshFilder.mesh = lodMesh.mesh;

                        }
                        else if (!lodMesh.hasRequestMesh)
                        {
                            lodMesh.RequestMesh(mapDate);//给mapchunk数据

                        }

                    }
                }
                // List membership changes only on a transition, so a chunk is never added twice.
                if (wasVisible != visible)
                {
                    if (visible)
                    {
                        visibleTerrainChunk.Add(this);
                    }
                    else
                    {
                        visibleTerrainChunk.Remove(this);
                    }
                    SetVisible(visible);
                }
            }
        }
        /// <summary>
        /// Works in two distance bands: within the collider LOD's threshold the mesh is requested
        /// ahead of time, and within collisonGenerationDistance it is assigned as the collider.
        /// </summary>
        public void UpdateCollisionMesh()
        {
            if (!hasSetCollider)
            {
                float sqrDstFromViewToEdge = bounds.SqrDistance(viewerPostion);//获取距离视角物体距离最近的点的距离
                // Both sides are squared distances, so no square root is needed.
                if (sqrDstFromViewToEdge < detailLevels[colliderLODIndex].sqrVisibleDstThreshold)//地形距离小于碰撞体素生成距离
                {
                    if (!lodMeshes[colliderLODIndex].hasRequestMesh)
                        lodMeshes[colliderLODIndex].RequestMesh(mapDate);
                }

                //设置碰撞体素
                if (sqrDstFromViewToEdge < collisonGenerationDistance * collisonGenerationDistance)//当情境对象与包围盒距离小于碰撞体素生成距离
                {
                    if (lodMeshes[colliderLODIndex].hasMesh)
                    {
                        // If the mesh is still pending, the method returns without setting
                        // hasSetCollider, and the mesh callback retries it later.
                        meshCollider.sharedMesh = lodMeshes[colliderLODIndex].mesh;//通过子类对象获取碰撞体素数据
                        hasSetCollider = true;
                    }
                }
            }
        }
        public void SetVisible(bool visible)
        {
            meshObject.SetActive(visible);
        }
        public bool IsVisible()
        {
            return meshObject.activeSelf;
        }

    }

    /// <summary>
    /// Holds the mesh for one LOD level and flags for whether it was requested or received;
    /// RequestMesh sets the requested flag, and OnMeshDataReceived stores the mesh and fires
    /// updateCallback.
    /// </summary>
    class LODMesh
    {//地形所有的网格数据
        public Mesh mesh;//携程的网格fittler

        public bool hasRequestMesh;//是否请求过请求生成地形
        public bool hasMesh;//设置地形网格

        int lod;//存储自己对应的lod深度
        /// <summary>
        /// TerrainChunk subscribes here, and every subscriber runs each time a mesh arrives.
        /// </summary>
        public event System.Action updateCallback;

        public LODMesh(int lod)
        {
            this.lod = lod;

        }

        void OnMeshDataReceived(MeshDate meshDate)
        {
            mesh = meshDate.CreateMesh();//通过网格地形信息MeshData的子类获取地形数据
            hasMesh = true;//地形信息已经存储
            updateCallback();

        }

        /// <summary>
        /// 发送请求获取地形数据
        /// </summary>
        public void RequestMesh(MapDate mapDate)
        {

            // The flag is set before the request so callers that check hasRequestMesh do not send
            // it again.
            hasRequestMesh = true;
            mapGenerator.RequestMehsDate(mapDate, lod, OnMeshDataReceived);//发送mehsdate数据给线程
        }
    }

    [System.Serializable]
    public struct LODInfo//LOD信息结构体
    {
        public int lod;
        public float visibleDesThreshold;

        /// <summary>
        /// Squared so it can be compared against Bounds.SqrDistance without a square root.
        /// </summary>
        public float sqrVisibleDstThreshold
        {
            get { return visibleDesThreshold * visibleDesThreshold; }
        }

    }



}
