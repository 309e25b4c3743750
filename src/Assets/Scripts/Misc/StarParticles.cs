/*
 * Fills a particle system with a static starfield in Awake, emitting the particles one at a time.
 */
using UnityEngine;

using Sirenix.OdinInspector;
public class StarParticles : MonoBehaviour
{
    #region REFERENCES

    [SerializeField, Title("References"), Required]
    private ParticleSystem _particleSystem;
    #endregion
    #region SETTINGS

    [SerializeField, Title("Settings")] private int number = 1000;
    #endregion

    #region HELPER_METHODS

    private void Awake()
    {
        MakeStarfield();
    }
    void MakeStarfield()
    {
        for (int i = 0; i < number; i++) {
            // Each star gets a lifetime long enough to persist and a position in the rectangle x
            // -13..13, y -8..8. Its colour is fixed except for alpha, which falls between 0.5 and
            // a cap that is the product of two values in 0.72..1, so the cap is 0.52..1.
            var emitParams = new ParticleSystem.EmitParams()
            {
                startLifetime = 100000f,
                position = new Vector2(Random.Range(-13f, 13f), Random.Range(-8f, 8f)),
                startColor = Random.ColorHSV(hueMin: .843f, hueMax: .843f, saturationMin: .314f, saturationMax: .314f, valueMin: .706f, valueMax: .706f, alphaMin: .5f, alphaMax: Random.Range(.72f, 1f)*Random.Range(.72f, 1f)), 
            };
            _particleSystem.Emit(emitParams, 1);
        }
    }
    #endregion
}
