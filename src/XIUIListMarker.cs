/*
 * Empty marker component; adding it also requires a UIScrollView on the object.
 */
using UnityEngine;

[RequireComponent(typeof(UIScrollView))]
public class XIUIListMarker : MonoBehaviour
{

}
