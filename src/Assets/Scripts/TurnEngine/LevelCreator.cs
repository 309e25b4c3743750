/*
 * Scatters a random solar system around the origin. CreateLevelLayout first turns the editor's
 * four quantity settings into min/max counts, overwriting the field defaults, and reports those
 * settings to Unity Analytics. It then places stars, then planets, then anomalies. Each entity is
 * dropped at a random angle on a ring whose radius comes from solarEntityOrbitRadius. Drops are
 * retried until the entity lies on screen and clear of colliders already on solarEntityLayer.
 */
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;

public class LevelCreator : SerializedMonoBehaviour {
    [SerializeField]
    [Required]
    private GameObject _solarEntityHolder;
    [SerializeField]
    private LayerMask solarEntityLayer;

    /// <summary>
    /// Must hold a prefab for every type requested, each with a child named Graphics that carries a
    /// SpriteRenderer, or CreateNewEntity throws.
    /// </summary>
    [SerializeField]
    private Dictionary<SolarEntityType, GameObject> solarEntityPrefabs = new Dictionary<SolarEntityType, GameObject>();

    /// <summary>
    /// Base ring radius per type; RandomRotatedPosition reads it with no fallback, so every
    /// requested type needs an entry.
    /// </summary>
    [SerializeField]
    private Dictionary<SolarEntityType, float> solarEntityOrbitRadius = new Dictionary<SolarEntityType, float>();

    /// <summary>
    /// These defaults are replaced by SetEntityNumbersFromEditor before any placement happens.
    /// </summary>
    private int minSmallPlanets = 2;
    private int maxSmallPlanets = 5;
    private int minLargePlanets = 2;
    private int maxLargePlanets = 5;
    private int minStars = 2;
    private int maxStars = 5;
    private int minAnomalies;
    private int maxAnomalies = 2;

    private float screenHeightFromCentre;
    private float screenWidthFromCentre;

    private void Awake()
    {
        Vector2 topRight =
            Camera.main.ScreenToWorldPoint(new Vector2(Screen.width, Screen.height));

        screenHeightFromCentre = topRight.y;
        screenWidthFromCentre = topRight.x;
    }

    public void CreateLevelLayout() {
        SetEntityNumbersFromEditor();

        //Create Stars
        CreateStars();

        CreatePlanets();

        CreateAnomalies();
    }

    private void CreateStars() {
        // Random.Range with int arguments excludes its upper bound, hence the + 1 so that maxStars
        // can be reached.
        int numberToCreate = Random.Range(minStars, maxStars + 1);
        Debug.Log($"Placing {numberToCreate} stars.");
        for (int i = 0; i < numberToCreate; i++) {
            // Duplicates act as weights: large 2 in 7, white dwarf 1 in 7, small 4 in 7.
            List<SolarEntityType> possibleTypes = new List<SolarEntityType> {
                SolarEntityType.StarLarge, SolarEntityType.StarLarge, SolarEntityType.StarWhiteDwarf, SolarEntityType.StarSmall, SolarEntityType.StarSmall, SolarEntityType.StarSmall, SolarEntityType.StarSmall
            };

            // Remove drops only one StarLarge, so with minStars above 2 the odds become large 1/6,
            // white dwarf 1/6, small 4/6.
            if (minStars > 2) {
                possibleTypes.Remove(SolarEntityType.StarLarge);
            }

            // A level with a single star never gets a white dwarf.
            if (numberToCreate == 1) {
                possibleTypes.Remove(SolarEntityType.StarWhiteDwarf);
            }

            CreateNewEntity(possibleTypes[Random.Range(0, possibleTypes.Count)]);
        }
    }

    private void CreatePlanets() {
        int numberOfBigPlanets = Random.Range(minLargePlanets, maxLargePlanets + 1);
        Debug.Log($"Placing {numberOfBigPlanets} large planets.");
        for (int i = 0; i < numberOfBigPlanets; i++) {
            var possibleTypes = new[] {
                                          SolarEntityType.PlanetLarge, SolarEntityType.PlanetMedium
                                      };
            CreateNewEntity(possibleTypes[Random.Range(0, possibleTypes.Length)]);
        }

        int numberOfSmallPlanets = Random.Range(minSmallPlanets, maxSmallPlanets + 1);
        Debug.Log($"Placing {numberOfSmallPlanets} small planets.");
        for (int i = 0; i < numberOfSmallPlanets; i++) {
            var possibleTypes = new [] {
                SolarEntityType.PlanetSmall
            };
            CreateNewEntity(possibleTypes[Random.Range(0, possibleTypes.Length)]);
        }
        
                
        // Random.Range(0, 2) yields 0 or 1, and it is drawn only when large planets are required.
        int numberOfRingPlanets = minLargePlanets > 0 ? Random.Range(0, 2) : 0; //at most one ring planet per level
        Debug.Log($"Placing {numberOfRingPlanets} ring planets.");
        if (numberOfRingPlanets > 0) {
            CreateNewEntity(SolarEntityType.PlanetRing);
        }
    }

    private void CreateAnomalies() {
        int numberOfAnomalies = Random.Range(minAnomalies, maxAnomalies + 1);
        Debug.Log($"Placing {numberOfAnomalies} anomalies.");
        for (int i = 0; i < numberOfAnomalies; i++) {
            var possibleTypes = new[] {
                SolarEntityType.AnomalyBlackHole, SolarEntityType.AnomalyRepulsor
            };
            CreateNewEntity(possibleTypes[Random.Range(0, possibleTypes.Length)]);
        }
    }

    private GameObject CreateNewEntity(SolarEntityType seType)
    {
        Vector2 newPosition = RandomRotatedPosition(seType);
        // The clearance radius is the distance from the sprite's pivot to the upper corner of its
        // bounds, plus 0.5: bounds max (1, 1) gives about 1.91.
        float objectSize = solarEntityPrefabs[seType]
            .transform.Find("Graphics").GetComponent<SpriteRenderer>().sprite
            .bounds.max.magnitude + 0.5f;
        int attempts = 40;
        while (attempts > 0)
        {
            attempts--;
            // An off-screen position is redrawn and still uses up one of the 40 attempts.
            if (Mathf.Abs(newPosition.x) > screenWidthFromCentre ||
                Mathf.Abs(newPosition.y) > screenHeightFromCentre)
            {
                newPosition = RandomRotatedPosition(seType);
                continue;
            }
            
            Collider2D[] outBuffer = new Collider2D[20];
            Physics2D.OverlapCircleNonAlloc(newPosition, objectSize,
                outBuffer, solarEntityLayer);
            // An empty first slot means the overlap found nothing within the clearance radius.
            if (outBuffer[0] == null)
            {
                Debug.Log($"Placed {seType} after {40 - attempts} attempts.");
                GameObject newEntity = 
                    Object.Instantiate(solarEntityPrefabs[seType],
                        newPosition, Quaternion.identity, _solarEntityHolder.transform);

                // Stars and black holes keep their prefab colour; everything else gets a light
                // tint, with each channel between 0.8 and 1.
                if (seType != SolarEntityType.StarLarge && seType != SolarEntityType.StarSmall &&
                    seType != SolarEntityType.StarWhiteDwarf &&
                    seType != SolarEntityType.AnomalyBlackHole)
                {
                    Color newColor = new Color(Random.Range(0.8f, 1f),
                        Random.Range(0.8f, 1f), Random.Range(0.8f, 1f));
                    newEntity.transform.Find("Graphics").GetComponent<SpriteRenderer>().color = newColor;
                }

                return newEntity;
            }

            newPosition = RandomRotatedPosition(seType);

        }
        
        Debug.Log($"Could not place {seType}");
        // Callers ignore the returned value, so a failed placement just leaves the level one
        // entity short.
        return null;
    }

    private Vector2 RandomRotatedPosition(SolarEntityType seType) {
        // With float arguments both ends are inclusive, so an orbit radius of 4 gives 3 to 6; the
        // point straight up is then rotated 0 to 359 degrees about z.
        float orbitRadius = solarEntityOrbitRadius[seType] + Random.Range(-1f, 2);
        return Quaternion.Euler(0, 0, Random.Range(0f, 359f)) * new Vector2(0, orbitRadius);

    }

    private void SetEntityNumbersFromEditor() {
        int levelGenSmallerPlanets = (int)StaticData.levelGenerationEditor.entityQuantities[LevelGenerationEditor.EntityCategory.SmallerPlanets];
        int levelGenLargerPlanets = (int)StaticData.levelGenerationEditor.entityQuantities[LevelGenerationEditor.EntityCategory.LargerPlanets];
        int levelGenStars = (int)StaticData.levelGenerationEditor.entityQuantities[LevelGenerationEditor.EntityCategory.Stars];
        int levelGenAnomalies = (int)StaticData.levelGenerationEditor.entityQuantities[LevelGenerationEditor.EntityCategory.Anomalies];

        // A setting of 0 yields none, 1 gives 1 to 3, 2 gives 4 to 6, and 3 gives exactly 9 for
        // each planet size and for stars.
        minSmallPlanets = levelGenSmallerPlanets * levelGenSmallerPlanets;
        maxSmallPlanets = levelGenSmallerPlanets * 3;

        minLargePlanets = levelGenLargerPlanets * levelGenLargerPlanets;
        maxLargePlanets = levelGenLargerPlanets * 3;

        minStars = levelGenStars * levelGenStars;
        maxStars = levelGenStars * 3;

        // Anomalies range from the setting up to its square: 1 gives exactly 1, and 2 gives 2 to
        // 4.
        minAnomalies = levelGenAnomalies;
        maxAnomalies = levelGenAnomalies * levelGenAnomalies;

        // Only the raw settings are reported, not the derived min/max counts.
        var analyticsEventName = "LevelGeneratorOptions";
        Dictionary<string, object> analyticsParams = new Dictionary<string, object>
        {
            {"SettingSmallPlanets", levelGenSmallerPlanets},
            {"SettingLargePlanets", levelGenLargerPlanets},
            {"SettingStars", levelGenStars},
            {"SettingAnomalies", levelGenAnomalies}
        };
        UnityEngine.Analytics.Analytics.CustomEvent(
            analyticsEventName, analyticsParams);
    }
}
