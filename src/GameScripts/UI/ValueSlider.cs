/*
 * A behaviour with no members of its own; its nested ValueData holds one float given at
 * construction.
 */
using UnityEngine;

namespace PELLERIX.UI
{
    public class ValueSlider : MonoBehaviour
    {
        public class ValueData
        {
            public float value;

            public ValueData(float _value)
            {
                value = _value;
            }
        }
    }
}
