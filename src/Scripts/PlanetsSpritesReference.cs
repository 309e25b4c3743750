/*
 * An asset that maps each solar entity type to its list of variant sprites.
 */
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

public class PlanetsSpritesReference : SerializedScriptableObject
{
    public Dictionary<SolarEntityType, List<Sprite>> variantSprites = new Dictionary<SolarEntityType, List<Sprite>>();
}
