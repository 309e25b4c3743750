/*
 * Passes this object's 2D collisions to the linked Projectile, which decides what each hit means.
 */
using Sirenix.OdinInspector;
using UnityEngine;

public class ProjectileInteractions : MonoBehaviour
{
    [SerializeField] [Required] private Projectile _projectile;

    void OnCollisionEnter2D(Collision2D collision) => _projectile.OnCollideWithObject(collision);
}
