/*
 * Builds a six-slot inventory under a canvas with an item prefab, then drives pickups, key input,
 * pointer clicks, the crafting table and the recipe list, checking slot contents after each step.
 * Every test relies on the constructor's manager, slots, wood and stone. The helpers Slot, In and
 * Click place slots, read what a slot holds, and send a click followed by one frame.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

/// <summary>The inventory and crafting.</summary>
public class InventoryTests : Scene
{
    GameObject canvas = null;
    InventoryManger manager;
    Item wood, stone;

    /// <summary>
    /// Wood and stone both get a stack limit of 4, so a fifth unit must start a new slot.
    /// </summary>
    static Item NewItem(string name, int stack)
    {
        var item = ScriptableObject.CreateInstance<Item>();
        item.itemName = name;
        item.stackCount = stack;
        item.image = new Sprite();
        return item;
    }
    /// <summary>
    /// Red is each slot's selection color, and the tests detect the selected slot by it. The
    /// crafting table's output slot passes the tag "outputSlot".
    /// </summary>
    InventorySlot Slot(Transform parent, string tag = "Untagged")
    {
        var slot = Add<InventorySlot>("slot");
        slot.tag = tag;
        slot.slotImage = Image();
        slot.selecterColor = Color.red;
        slot.transform.SetParent(parent);
        return slot;
    }
    InventoryItem In(InventorySlot slot) => slot.GetComponentInChildren<InventoryItem>();
    /// <summary>
    /// The event is empty and one frame runs after it. A target that does not implement
    /// IPointerClickHandler throws InvalidCastException at the cast.
    /// </summary>
    void Click(Component target)
    {
        ((IPointerClickHandler)target).OnPointerClick(new PointerEventData());
        Run(1);
    }

    public InventoryTests()
    {
        canvas = new GameObject("canvas");
        manager = Add<InventoryManger>("manager");
        manager.tag = "InventoryManger";
        manager.inventorySlots = new List<InventorySlot>();
        // There are six slots because the last test fills all of them with unstackable hats and
        // expects the next add to fail.
        for (int i = 0; i < 6; i++) manager.inventorySlots.Add(Slot(canvas.transform));
        var icon = Make("icon", typeof(UnityEngine.UI.Image), typeof(InventoryItem));
        var count = Add<TMPro.TextMeshProUGUI>("count");
        count.transform.SetParent(icon.transform);
        icon.GetComponent<InventoryItem>().image = icon.GetComponent<UnityEngine.UI.Image>();
        icon.GetComponent<InventoryItem>().countText = count;
        manager.inventoryItemPrefab = Host.Prefab(icon);
        wood = NewItem("wood", 4);
        stone = NewItem("stone", 4);
        Run(1);
    }

    [Fact]
    public void PlayerInventory_PicksUpStacksSelectsUsesAndOpensPanels()
    {
        var player = Add<PlayerInventory>("player");
        player.inventoryManger = manager;
        player.itemsToPickup = new List<Item> { wood, stone, wood, NewItem("hat", 1), stone };
        (player.inventoryGameobject, player.craftGameobject, player.horseHat) = (new GameObject("bag"), new GameObject("craft"), new GameObject("hat"));
        player.horseHat.SetActive(false);
        Run(1);
        Host.KeyDown(KeyCode.L);
        Run(1);
        // With a limit of 4, slot 0 must end full at 4 and slot 1 must hold the overflow of 1. A
        // count of 1 hides its count text.
        for (int i = 0; i < 4; i++) player.PickUpItem(wood);
        Assert.Equal(4, In(manager.inventorySlots[0]).count);
        Assert.Equal("4", In(manager.inventorySlots[0]).countText.text);
        Assert.Equal(1, In(manager.inventorySlots[1]).count);
        Assert.False(In(manager.inventorySlots[1]).countText.gameObject.activeSelf);
        Host.KeyDown(KeyCode.N);
        Run(1);
        Assert.Equal(stone, In(manager.inventorySlots[2]).item);
        player.PickUpItem(player.itemsToPickup[3]);
        Assert.True(player.horseHat.activeSelf);

        // Typing "2" colors slot 1 red. Typing "3" moves the selection to slot 2, which holds
        // stone, so slot 1 loses its red.
        Host.Type("2");
        Run(1);
        Assert.Equal(Color.red, manager.inventorySlots[1].slotImage.color);
        Host.Type("3");
        Run(1);
        Assert.NotEqual(Color.red, manager.inventorySlots[1].slotImage.color);
        Assert.Equal(stone, manager.GetSelectedItem(false));
        player.UseSelectedItem();
        Run(1);
        Assert.Null(manager.GetSelectedItem(false));

        player.inventoryGameobject.SetActive(false);
        player.craftGameobject.SetActive(false);
        // The KeyUp between the two Tab presses makes the second KeyDown a new press, which closes
        // the bag and hides the cursor again.
        Host.KeyDown(KeyCode.Tab);
        Run(1);
        Assert.True(player.inventoryGameobject.activeSelf && Cursor.visible);
        Host.KeyUp(KeyCode.Tab);
        Host.KeyDown(KeyCode.Tab);
        Run(1);
        Assert.False(player.inventoryGameobject.activeSelf || Cursor.visible);
        Host.KeyDown(KeyCode.E);
        Run(1);
        Assert.True(player.craftGameobject.activeSelf);
    }

    [Fact]
    public void InventoryItem_PicksPutsMergesSwapsAndSplits()
    {
        var slots = manager.inventorySlots;
        manager.AddItem(wood, 1);
        manager.AddItem(stone, 1);
        var first = In(slots[0]);
        first.count = 7;
        // With shift held, clicking a stack of 7 leaves 3 and picks up 4. The clicked item itself
        // becomes currentItem and moves under the canvas, while slot 0 gets a new item holding the
        // 3.
        Host.KeyDown(KeyCode.LeftShift);
        Click(first);
        Host.KeyUp(KeyCode.LeftShift);
        Assert.Equal(3, In(slots[0]).count);
        Assert.Equal(4, first.count);
        Assert.Equal(first.gameObject, manager.currentItem);
        Assert.Equal(canvas.transform, first.transform.parent);

        Click(slots[2]);
        Assert.Equal(first, In(slots[2]));
        Assert.Null(manager.currentItem);

        // Merging the held 4 into slot 0's 3 stops at the limit: slot 0 reaches 4 and the held
        // item keeps the other 3.
        Click(first);
        Click(In(slots[0]));
        Assert.Equal(4, In(slots[0]).count);
        Assert.Equal(3, first.count);
        Assert.Equal(first.gameObject, manager.currentItem);

        // Clicking the stone while holding wood swaps them: wood takes slot 1 and the stone is
        // held, then set down in slot 3.
        var held = In(slots[1]);
        Click(held);
        Assert.Equal(held.gameObject, manager.currentItem);
        Assert.Equal(first, In(slots[1]));
        Click(slots[3]);
        Assert.Equal(held, In(slots[3]));
        // Here 2 + 1 = 3 fits under the limit of 4, so the whole held stack merges and nothing
        // stays held. The emptied item is destroyed, and first == null uses Unity's equality,
        // which is true for a destroyed object.
        In(slots[0]).count = 2;
        first.count = 1;
        Click(first);
        Click(In(slots[0]));
        Assert.Equal(3, In(slots[0]).count);
        Assert.Null(manager.currentItem);
        Assert.True(first == null);
    }

    MineCraft Table(out List<InventorySlot> craftSlots)
    {
        var table = Add<MineCraft>("table");
        table.transform.SetParent(canvas.transform);
        craftSlots = new List<InventorySlot> { Slot(table.transform), Slot(table.transform) };
        table.craftSlots = craftSlots;
        table.outPutSlot = Slot(table.transform, "outputSlot");
        var recipe = ScriptableObject.CreateInstance<ItemRecipe>();
        recipe.inputItem = new[] { new SlotItem(wood, 3), new SlotItem(stone, 1) };
        recipe.outputItem = new SlotItem(NewItem("axe", 1), 1);
        table.recipes = new List<ItemRecipe> { recipe };
        table.inventoryItemPrefab = manager.inventoryItemPrefab;
        return table;
    }

    [Fact]
    public void MineCraft_CraftsWhenInputsLieInItsSlotsAndTakingUsesThemUp()
    {
        var table = Table(out var craftSlots);
        table.SpawnNewItem(wood, craftSlots[0]);
        table.SpawnNewItem(stone, craftSlots[1]);
        // A count of 2 is one short of the recipe's 3 wood, so no axe appears; raising it to 3
        // makes the axe appear after one frame.
        In(craftSlots[0]).count = 2;
        Run(2);
        Assert.Null(In(table.outPutSlot));
        In(craftSlots[0]).count = 3;
        Run(1);
        var axe = In(table.outPutSlot);
        Assert.Equal("axe", axe.item.itemName);
        // Taking the axe empties both input slots and the output slot.
        Click(axe);
        Assert.Equal(axe.gameObject, manager.currentItem);
        Assert.True(In(craftSlots[0]) == null && In(craftSlots[1]) == null && In(table.outPutSlot) == null);
        // The axe is put back in the output slot by hand. Taking it again must leave the fresh 3
        // wood in place.
        Click(table.outPutSlot);
        table.SpawnNewItem(wood, craftSlots[0]);
        table.SpawnNewItem(stone, craftSlots[1]);
        In(craftSlots[0]).count = 3;
        Click(axe);
        Assert.Equal(3, In(craftSlots[0]).count);
    }

    [Fact]
    public void Craft_ListsRecipesAndNamesTheOnesTheInventoryCanMake()
    {
        var recipe = Table(out _).recipes[0];
        var entry = Make("entry", typeof(UnityEngine.UI.Image), typeof(RecipeItem));
        entry.GetComponent<RecipeItem>().image = entry.GetComponent<UnityEngine.UI.Image>();
        var craft = Add<Craft>("craft");
        craft.recipes = new List<ItemRecipe> { recipe };
        craft.recipesListUI = Host.Prefab(entry);
        Run(1);
        var listed = craft.GetComponentInChildren<RecipeItem>();
        Assert.Equal(recipe, listed.recipe);
        Assert.Equal(recipe.outputItem.item.image, listed.image.sprite);
        var said = new List<string>();
        Application.logMessageReceived += (text, stack, type) => said.Add(text);
        // Three wood alone do not meet the recipe, so nothing is logged. Contains is true for 3
        // wood but not for 4.
        for (int i = 0; i < 3; i++) manager.AddItem(wood, 1);
        craft.CraftRecipe();
        Assert.Empty(said);
        Assert.True(craft.Contains(wood, 3));
        Assert.False(craft.Contains(wood, 4));
        manager.AddItem(stone, 1);
        craft.CraftRecipe();
        Assert.Equal(new[] { "可以合成axe" }, said);
    }

    [Fact]
    public void InventoryManger_StacksOnlyStackableItemsAndRefusesWhenFull()
    {
        // Because stackable is false, each hat takes its own slot despite its limit of 4. Six adds
        // fill every slot with count 1, and the wood add then returns false.
        var hat = NewItem("hat", 4);
        hat.stackable = false;
        for (int i = 0; i < 6; i++) Assert.True(manager.AddItem(hat, 1));
        Assert.All(manager.inventorySlots, slot => Assert.Equal(1, In(slot).count));
        Assert.False(manager.AddItem(wood, 1));
    }
}
