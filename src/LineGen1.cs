/*
 * Empty component that declares no fields or methods.
 */
using UnityEngine;

public class LineGen1 : MonoBehaviour
{
}
