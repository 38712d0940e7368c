using UnityEngine;

/// <summary>
/// A plot to plant on. ChangeColor shows the hover colour for the frame it is called in; the plot
/// is free again once its plant is gone.
/// </summary>
public class PlantGround : MonoBehaviour
{
    public bool hasPlant;
    public GameObject currentPlant;
    public Color hoverColor;
    private Color ownColor;
    private MeshRenderer meshRenderer;
    private bool isHover;

    void Start()
    {
        meshRenderer = GetComponent<MeshRenderer>();
        ownColor = meshRenderer.material.color;
    }

    public void ChangeColor()
    {
        isHover = true;
        meshRenderer.material.color = hoverColor;
    }

    void LateUpdate()
    {
        //本帧没有被瞄准就恢复原色
        if (!isHover)
        {
            meshRenderer.material.color = ownColor;
        }
        isHover = false;
        //植物被吃掉后可以重新种植
        if (currentPlant == null)
        {
            hasPlant = false;
        }
    }
}
