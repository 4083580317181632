/*
 * Copies a sprite array onto world SpriteRenderers and their UI Images slot by slot. An empty slot
 * clears the renderer and shows emptySprite in the UI.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerInventoryVisual : MonoBehaviour
{
    [SerializeField] private PlayerInventoryManager playerInventory;
    [SerializeField] private Transform myTransform;
    [SerializeField] private Transform playerTransform;
    [SerializeField] private SpriteRenderer[] myImages;
    [SerializeField] private Image[] myImagesCanvas;

    [SerializeField] private Sprite emptySprite;


    public void UpdateListings(Sprite[] itemSprites)
    {
        // The loop runs over myImages, so itemSprites and myImagesCanvas need at least as many
        // elements.
        for (int i = 0; i < myImages.Length; i++)
        {
            if (itemSprites[i] != null)
            {
                myImages[i].sprite = itemSprites[i];
                myImagesCanvas[i].sprite = itemSprites[i];
            }
            else
            {
                myImages[i].sprite = null;
                myImagesCanvas[i].sprite = emptySprite;
            }
        }
    }
}
