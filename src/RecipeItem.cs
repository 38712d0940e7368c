using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One entry of the recipe list: keeps its recipe and shows the output item's image.
/// </summary>
public class RecipeItem : MonoBehaviour
{
    public Image image;
    public ItemRecipe recipe;

    public void InitializeItem(ItemRecipe newRecipe)
    {
        recipe = newRecipe;
        image.sprite = newRecipe.outputItem.item.image;
    }
}
