/*
 * Lets the player open and close the inventory and crafting panels, adds items to the
 * InventoryManger, and keeps grass generated around the player. Grass refreshes once at Start and
 * again each time the player's horizontal position is more than 30 units from where the last
 * refresh happened. Each refresh runs a coroutine that asks the GrassSpawener to generate
 * positions for nearby Ground-tagged objects, one object per frame. Opening a panel frees and
 * shows the cursor, and closing it locks and hides the cursor again.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PlayerInventory : MonoBehaviour
{
    public InventoryManger inventoryManger;
    public List<Item> itemsToPickup;
    public GameObject inventoryGameobject;
    public GameObject craftGameobject;
    public List<GameObject> groundCollider;
    public List<GameObject> grassCollider;
    public GameObject GrassSpawner;
    /// <summary>
    /// Horizontal anchor of the last grass refresh; y is always stored as 0.
    /// </summary>
    Vector3 oldPos;
    Vector3 currentPos;
    public GameObject grassSpawner;
    public LayerMask grassLayer;
    public GameObject horseHat;
    void Start()
    {
        // Zeroing y means jumping or falling never counts toward the 30-unit refresh distance.
        oldPos = new Vector3(transform.position.x, 0, transform.position.z);
        StartCoroutine(UpdateGrassChunk());
    }
    private void FixedUpdate()
    {
        currentPos = new Vector3(transform.position.x, 0, transform.position.z);
        // For example, moving from (0,0,0) to (20,y,25) gives a distance of about 32, which
        // triggers a refresh and moves the anchor to the new spot.
        if (Vector3.Distance(currentPos, oldPos) > 30)
        {
            oldPos = currentPos;
            StartCoroutine(UpdateGrassChunk());
            // Runs right away, while the coroutine started just above has only done its first
            // step.
            grassSpawner.GetComponent<GrassSpawener>().RemovePositionsNearRaycastHit(gameObject);
        }
    }
    public void OpenInventory()
    {
        inventoryGameobject.SetActive(true);
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
    }
    public void CloseInventory()
    {
        inventoryGameobject.SetActive(false);
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
    }
    public void OpenCraft()
    {
        craftGameobject.SetActive(true);
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
    }
    public void CloseCraft()
    {
        craftGameobject.SetActive(false);
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
    }
    /// <summary>
    /// Adds one unit of the item.
    /// </summary>
    public void PickUpItem(Item item)
    {
        inventoryManger.AddItem(item, 1);
        // itemsToPickup[3] also switches on horseHat, and the match is by reference to that list
        // entry.
        if(item == itemsToPickup[3])
        {
            horseHat.SetActive(true);
        }
    }
    /// <summary>
    /// Both methods call the same manager method and differ only in the flag they pass.
    /// </summary>
    public void GetSelectedItem()
    {
        inventoryManger.GetSelectedItem(false);
    }
    public void UseSelectedItem()
    {
        inventoryManger.GetSelectedItem(true);
    }
    IEnumerator UpdateGrassChunk()
    {
        // The list is filled again on every run, so Ground objects created or destroyed since the
        // last run are included.
        groundCollider.Clear();
        groundCollider = GameObject.FindGameObjectsWithTag("Ground").ToList();
        for (int i = 0; i < groundCollider.Count; i++)
        {
            // Uses the full 3D distance with a 125-unit radius, unlike the horizontal 30-unit
            // trigger.
            if (Vector3.Distance(groundCollider[i].transform.position, transform.position) < 125)
            {
                grassSpawner.GetComponent<GrassSpawener>().GeneratePositions(groundCollider[i]);
                // The coroutine yields only after an object in range, so each generation call
                // lands on its own frame and objects out of range are skipped without waiting.
                yield return new WaitForEndOfFrame();
            }
        }
    }
    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Tab))
        {
            // Tab and E each toggle their own panel.
            if (inventoryGameobject.activeSelf)
            {
                CloseInventory();
            }
            else
            {
                OpenInventory();
            }
        }
        if (Input.GetKeyDown(KeyCode.E))
        {
            if (craftGameobject.activeSelf)
            {
                CloseCraft();
            }
            else
            {
                OpenCraft();
            }
        }

        // L, M and N add items 0, 1 and 4, so itemsToPickup needs at least five entries for N to
        // work.
        if (Input.GetKeyDown(KeyCode.L))
        {
            PickUpItem(itemsToPickup[0]);
        }
        if (Input.GetKeyDown(KeyCode.M))
        {
            PickUpItem(itemsToPickup[1]);
        }
        if (Input.GetKeyDown(KeyCode.N))
        {
            PickUpItem(itemsToPickup[4]);

        }
    }
}
