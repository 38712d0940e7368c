/*
 * Shows a stack of one item in the inventory UI and handles clicks on it.
 * InventoryManger.currentItem marks the icon held in hand; a held icon is moved to the root, drawn
 * last and follows the mouse until Reset drops it into parentAfterDrag. Clicking an icon either
 * merges the held stack into it, swaps it with the held icon, or picks it up, splitting the stack
 * when Left Shift is down.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;
using StarterAssets;
public class InventoryItem : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerClickHandler//背包图标
{
    [Header("UI")]//标题头
    public Image image;
    public TextMeshProUGUI countText;//多少个数
    [HideInInspector] public int count = 1;
    [HideInInspector] public Item item;
    [HideInInspector] public Transform parentAfterDrag;
    /// <summary>
    /// While true, Update moves the icon to the mouse position.
    /// </summary>
    bool inHand;//判断是否进入物品卡槽
    public void InitializeItem(Item newItem)
    {
        item = newItem;
        image.sprite = newItem.image;
        RefresjCount();
    }
    public void RefresjCount()//刷新显示数量
    {
        countText.text = count.ToString();
        bool textActive = count > 1;
        countText.gameObject.SetActive(textActive);
        // A single item shows no number, and a count of zero or less destroys the icon.
        if (count <= 0)
        {
            Destroy(this.gameObject);
        }
    }


    public void ChangeSlot(Transform parent)//移动到ugui那个对应物体
    {

        transform.SetParent(parent);
    }
    public void OnBeginDrag(PointerEventData eventData)
    {

    }

    public void OnDrag(PointerEventData eventData)
    {

    }


    public void OnEndDrag(PointerEventData eventData)
    {

    }

    void Update()
    {
        if (inHand == true)//拖拽后且没有松开
        {
            transform.position = Input.mousePosition;//位置跟随鼠标移动
        }
    }
    public void Reset()
    {
        inHand = false;
        transform.SetParent(parentAfterDrag);//设置父类
        image.raycastTarget = true;
    }


    /// <summary>
    /// 鼠标按下后方法
    /// </summary>
    /// <param name="eventData"></param>
    public void OnPointerClick(PointerEventData eventData)
    {
        if (GameObject.FindGameObjectWithTag("InventoryManger").GetComponent<InventoryManger>().currentItem != null)

        {
            GameObject itemPrefab = GameObject.FindGameObjectWithTag("InventoryManger").GetComponent<InventoryManger>().currentItem;
            InventoryItem inventoryItem = itemPrefab.GetComponent<InventoryItem>();
            if (itemPrefab.GetComponent<InventoryItem>().item == transform.GetComponent<InventoryItem>().item && transform.GetComponent<InventoryItem>().count < transform.GetComponent<InventoryItem>().item.stackCount)//如果手中拿着的物体名称和自己一样且没有拿到叠加上限
            {
                // For example, with stackCount 64, a held stack of 40 and this stack of 30, the
                // sum of 70 exceeds 64, so the held icon keeps 6 and this one becomes 64;
                // otherwise the held icon is destroyed and the hand is emptied.
                int countSum = itemPrefab.GetComponent<InventoryItem>().count + transform.GetComponent<InventoryItem>().count;
                if (countSum > itemPrefab.GetComponent<InventoryItem>().item.stackCount)
                {
                    int countSub = countSum - itemPrefab.GetComponent<InventoryItem>().item.stackCount;
                    countSum = itemPrefab.GetComponent<InventoryItem>().item.stackCount;
                    itemPrefab.GetComponent<InventoryItem>().count = countSub;
                    itemPrefab.GetComponent<InventoryItem>().RefresjCount();
                }
                else
                {
                    Destroy(itemPrefab);
                    GameObject.FindGameObjectWithTag("InventoryManger").GetComponent<InventoryManger>().currentItem = null;

                }
                transform.GetComponent<InventoryItem>().count = countSum;
                transform.GetComponent<InventoryItem>().RefresjCount();

            }
            else//如果手中的物品和自己不一样
            {

                // The held icon's target is taken from this slot before this icon moves to the
                // root, so the two icons trade places.
                inventoryItem.parentAfterDrag = transform.parent;
                inHand = true;
                GameObject.FindGameObjectWithTag("InventoryManger").GetComponent<InventoryManger>().currentItem = gameObject;
                parentAfterDrag = transform.parent;
                transform.SetParent(transform.root);//设置父类
                transform.SetAsLastSibling();//设置同裁层级
                // Turning off raycasts lets clicks pass through the held icon to the slots and
                // icons beneath it.
                image.raycastTarget = false;
                inventoryItem.Reset();//放下手中的东西
            }

        }
        else//把物品拿到手中
        {
            inHand = true;
            // Taking from an output slot tells the MineCraft component on the slot's parent to
            // remove its result.
            if (transform.parent.tag == "outputSlot")
            {
                transform.parent.parent.GetComponent<MineCraft>().RemoveItem();

            }
            if (Input.GetKey(KeyCode.LeftShift) && gameObject.GetComponent<InventoryItem>().count > 1)//shift管管减
            {
                // Left Shift splits the stack: a count of 7 leaves 3 in a copy placed in the slot
                // and keeps 4 in hand; a count of 1 is not split.
                int countSub = gameObject.GetComponent<InventoryItem>().count / 2;
                int countSum = gameObject.GetComponent<InventoryItem>().count - countSub;

                transform.GetComponent<InventoryItem>().count = countSum;
                transform.GetComponent<InventoryItem>().RefresjCount();
                GameObject.FindGameObjectWithTag("InventoryManger").GetComponent<InventoryManger>().currentItem = gameObject;
                GameObject gg = Instantiate(gameObject, transform.parent);
                gg.transform.SetParent(transform.parent);
                gg.transform.GetComponent<InventoryItem>().count = countSub;
                gg.transform.GetComponent<InventoryItem>().RefresjCount();
                parentAfterDrag = transform.parent;
                transform.SetParent(transform.root);//设置父类
                transform.SetAsLastSibling();//设置同裁层级
                image.raycastTarget = false;
                

            }
            // Runs in both branches, so after a split the same pick-up steps are applied to this
            // icon again.
            GameObject.FindGameObjectWithTag("InventoryManger").GetComponent<InventoryManger>().currentItem = gameObject;
            parentAfterDrag = transform.parent;//生成新的对象保存在手中，而将原对象放下
            transform.SetParent(transform.root);//设置父类
            transform.SetAsLastSibling();//设置同裁层级
            image.raycastTarget = false;
        }
    }


}
