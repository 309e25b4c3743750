/*
 * Wraps a serialized Vector2 that is set by the constructor and read through Value.
 */
using UnityEngine;

namespace PELLERIX.SOD
{
    [System.Serializable]
    public class Vector2Reference
    {
        [SerializeField] private Vector2 value;

        public Vector2Reference(Vector2 value)
        {
            this.value = value;
        }

        public Vector2 Value { get { return value; } }
    }
}
