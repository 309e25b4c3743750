/*
 * Wraps a serialized string, read through Value, and converts to string implicitly; converting a
 * null reference throws, since Value is read from it.
 */
using UnityEngine;

namespace PELLERIX.SOD
{
    [System.Serializable]
    public class StringReference
    {
        [SerializeField] private string value;

        public StringReference(string value)
        {
            this.value = value;
        }

        public string Value { get { return value; } }

        public static implicit operator string(StringReference reference)
        {
            return reference.Value;
        }
    }
}
