/*
 * Switches a character between its normal materials and dissolve materials and animates a shared
 * _Alpha value and the boon transform. Dis and Apper only flip isDisapper. Update then moves alpha
 * toward 0 or 1 each frame, moves boon along a matching path, and writes alpha into both dissolve
 * materials. The original materials come back once alpha reaches 1 again.
 */
using System.Collections.Generic;
using UnityEngine;

public class Disapper : MonoBehaviour
{
    public SkinnedMeshRenderer skin;
    public MeshRenderer mesh;
    public List<Material> meshMaterial = new List<Material>();
    Material skinMaterial;
    public Material skinDisapper;
    public Material meshDisapper;
    bool isDisapper;
    Vector3 disPosition;
    Vector3 appPosition;
    Vector3 oriPosition;

    public Transform boon;

    float alpha = 1;

    public List<GameObject> par;
    void Start()
    {
        // skin.material is cached here so it can be restored later. The loop below copies three
        // mesh slots, so meshMaterial must already hold at least three entries and the mesh must
        // have at least three materials.
        skinMaterial = skin.material;

        for (int i = 0; i < 3; i++)
        {
            meshMaterial[i] = mesh.materials[i];
        }
    }

    public void PlayPar(int n)
    {
        // The prefab's own rotation is used, not this object's rotation.
        Instantiate(par[n], transform.position, par[n].transform.rotation);
    }


    // Update is called once per frame
    void Update()
    {
        if (isDisapper)
        {
            skin.material = skinDisapper;
            var disMaterials = mesh.sharedMaterials;
            for (int i = 0; i < 3; i++)
            {
                disMaterials[i] = meshDisapper; 
            }
            mesh.materials = disMaterials;
            // At 3 per second, alpha falls from 1 to 0 in about 0.33 s. Lerp clamps t, so boon
            // goes from zero to (0,0,5) and stays there even if alpha dips below 0.
            if (alpha > 0)
            {
                alpha -= Time.deltaTime * 3f;
                boon.localPosition = Vector3.Lerp(new Vector3(0, 0, 5), Vector3.zero, alpha);
            }
        }
        else
        {
            if(alpha < 1)
            {
                // At 6 per second the return takes about 0.17 s, with boon moving from zero toward
                // (0,2,5). The original materials are restored only once alpha is no longer below
                // 1, and this repeats every frame while visible.
                alpha += Time.deltaTime * 6f;
                boon.localPosition = Vector3.Lerp(Vector3.zero, new Vector3(0,2,5), alpha);
            }
            else
            {
                skin.material = skinMaterial;
                var oriMaterials = mesh.sharedMaterials;
                for (int i = 0; i < 3; i++)
                {
                    oriMaterials[i] = meshMaterial[i];
                }
                mesh.materials = oriMaterials;
            }

        }
        // Both dissolve materials read the same alpha value, including while the character is
        // visible.
        skinDisapper.SetFloat("_Alpha", alpha);
        meshDisapper.SetFloat("_Alpha", alpha);
    }

    public void Dis()
    {
        oriPosition = transform.position;
        disPosition = transform.position + transform.forward * 100;
        Debug.Log(oriPosition);
        Debug.Log(disPosition);
        isDisapper = true;
    }

    public void Apper()
    {
        
        appPosition = oriPosition + transform.up * 3;
        isDisapper = false;
    }
}
