using UnityEngine;

/// <summary>
/// Added to every terrain chunk. SetTag overwrites the "Ground" tag the chunk starts with.
/// </summary>
public class HasGrass : MonoBehaviour
{
    public bool has;//用来判断某个区块是否有草
    void Start()
    {

    }
    public void SetTag(string grassTag)
    {
        gameObject.tag = grassTag;
    }
    // Update is called once per frame
    void Update()
    {

    }
}
