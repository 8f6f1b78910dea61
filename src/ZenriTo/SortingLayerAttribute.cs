/*
 * A PropertyAttribute that carries no data and only tags serialized fields.
 */
using UnityEngine;

namespace ZenriTo
{
    public class SortingLayerAttribute : PropertyAttribute
    {
        public SortingLayerAttribute()
        {
        }
    }
}
