/*
 * Adds a crack to a planet on each collision outside prediction and swaps to the next crack
 * sprite. Once crackLimit is passed, it hides and destroys the parent object and scatters
 * crackLimit + 2 asteroids outward around the point of impact.
 */
using UnityEngine;

public class PlanetCracker : MonoBehaviour
{
    [SerializeField] private SpriteRenderer spriteRenderer;
    [SerializeField] private GameObject asteroidPrefab;
    [SerializeField] private int crackLimit;
    [SerializeField] private float asteroidStartingForce;

    private int currentCracks = 0;

    [SerializeField] private Sprite[] cracks12 = new Sprite[2];

    void OnCollisionEnter2D(Collision2D collision)
    {
        if(DungeonMaster.instance.NotPredicting)
            IncrementCracks(collision);
    }

    void IncrementCracks(Collision2D collision)
    {
        // The clamp keeps the count at most crackLimit + 1, the value that triggers breaking;
        // cracks12 needs at least crackLimit sprites, since hit n shows entry n - 1.
        currentCracks = Mathf.Min(currentCracks + 1, crackLimit + 1);

        if(currentCracks > crackLimit)
        {
            BreakPlanet(collision);
        }
        else
        {
            spriteRenderer.sprite = cracks12[currentCracks - 1];
            EventManager.TriggerEvent(GameEvent.Interaction_PlanetHit);
        }
    }

    void BreakPlanet(Collision2D collision)
    {
        // Deactivating the parent first switches its hierarchy off before the asteroids appear at
        // this spot, since Destroy only takes effect at the end of the frame.
        transform.parent.gameObject.SetActive(false);
        SpawnAsteroids(collision);

        Destroy(transform.parent.gameObject);

        EventManager.TriggerEvent(GameEvent.CameraShake_Medium);

        EventManager.TriggerEvent(GameEvent.Interaction_PlanetDestroyed);
    }

    void SpawnAsteroids(Collision2D collision)
    {
        float[] vectorValues = new float[currentCracks + 1];

        //split cicle amongst cracks
        //get offsets
        float slot = 360f / vectorValues.Length;
        float originalVectorOffset = Vector2.SignedAngle(Vector2.up, collision.transform.position - transform.position);

        // Each offset is half a slot (180/2, 120/2, 90/2), so the impact direction falls between
        // two asteroids; other crack counts get no offset.
        switch (currentCracks)
        {
            case 1:
                originalVectorOffset += 90f;
                break;
            case 2:
                originalVectorOffset += 60f;
                break;
            case 3:
                originalVectorOffset += 45f;
                break;
        }

        vectorValues[0] = originalVectorOffset;

        //spread out from starting pos

        for (int i = 1; i < vectorValues.Length; i++)
        {
            // With crackLimit 2 the break comes at 3 cracks: 4 asteroids, slot 90, headings at the
            // impact angle plus 45, 135, 225 and 315 degrees.
            vectorValues[i] = vectorValues[i-1] + slot;
        }

        for (int i = 0; i <= currentCracks; i++)
        {
            Vector2 spawnPos = new Vector2(Random.Range(transform.position.x - 0.25f, transform.position.x + 0.25f), Random.Range(transform.position.y - 0.25f, transform.position.y + 0.25f));

            GameObject newAsteroid = Instantiate(asteroidPrefab, spawnPos, Quaternion.Euler(0, 0, Random.Range(0f, 365f)));

            // Each heading is jittered by up to a third of a slot either way, and the push
            // strength by up to 20 percent.
            Vector2 vector = Quaternion.Euler(0f, 0f, Random.Range(vectorValues[i] - slot/3, vectorValues[i] + slot/3)) * Vector2.up * Random.Range(asteroidStartingForce * 0.8f, asteroidStartingForce * 1.2f);
            Rigidbody2D newRb = newAsteroid.GetComponent<Rigidbody2D>();

            newRb.AddForce(vector, ForceMode2D.Impulse);
            newRb.AddTorque(Random.Range(.05f, .2f), ForceMode2D.Impulse);
        }
    }
}
