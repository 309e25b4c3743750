/*
 * On Awake, gives this sprite renderer a random sprite from the list stored for its entity type in
 * a shared sprite reference. If no sprites are stored for that type, it keeps its current sprite.
 */
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;

public class PlanetSpriteSwap : MonoBehaviour
{
    [Title("References")]
    [SerializeField]
    [Required]
    private SpriteRenderer mySpriteRenderer;

    [Title("Settings")]
    [SerializeField]
    [Required]
    private PlanetsSpritesReference spriteReference;

    [SerializeField]
    private SolarEntityType solarEntityType;

    void Awake()
    {
        ChangeSprite();
    }

    private void ChangeSprite()
    {
        List<Sprite> sprites;
        // TryGetValue leaves sprites null when the type has no entry, and the check below handles
        // that case.
        spriteReference.variantSprites.TryGetValue(solarEntityType, out sprites);

        if (sprites != null && sprites.Count > 0)
        {
            // The integer Random.Range excludes its maximum, so the index runs from 0 to Count −
            // 1.
            Sprite newSprite = sprites[Random.Range(0, sprites.Count)];
            mySpriteRenderer.sprite = newSprite;
        }
    }
}
