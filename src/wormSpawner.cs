/*
 * Builds a worm as a chain of cloned body objects, linking each body to its neighbours through
 * their worm components. The first body enables its wormHead to lead, and AddBudy appends a new
 * tail.
 */
using System.Collections.Generic;
using UnityEngine;
public class wormSpawner : MonoBehaviour
{
    public GameObject budy;
    public List<GameObject> budys;
    public int Count;

    void Start()
    {
    
            // Every body spawns at the spawner's position.
            for (int i = 0; i < Count; i++) 
            { 
                GameObject x = Instantiate(budy,transform.position,budy.transform.rotation); 
                budys.Add(x);
            }
        // The loop links only the inner bodies, and the ends are linked after it. Count must be at
        // least 2 for those end links.
        for (int i = 1; i < budys.Count-1; i++)
        {
            budys[i].GetComponent<worm>().LastGamobject = budys[i - 1];
            budys[i].GetComponent<worm>().NextGamobject = budys[i + 1];
        }
        // The head has only a next link, and the tail has only a last link.
        budys[0].GetComponent<worm>().NextGamobject = budys[1];
        budys[0].GetComponent<wormHead>().enabled = true;
        budys[budys.Count-1].GetComponent<worm>().LastGamobject = budys[budys.Count-2];
    }
    void Update()
    {
    }
    public void AddBudy()
    {
            GameObject x = Instantiate(budy, transform.position, budy.transform.rotation);
            budys.Add(x);
            // The old tail gets its ChangeBudy call before it is linked forward to the new tail.
            budys[budys.Count - 2].GetComponent<worm>().ChangeBudy();
            budys[budys.Count - 1].GetComponent<worm>().LastGamobject = budys[budys.Count - 2];
            budys[budys.Count - 2].GetComponent<worm>().NextGamobject = budys[budys.Count - 1];
    }
}
