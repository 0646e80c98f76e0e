/*
 * Holds a number that DragDrop compares with ToggleGen's first Ons entry.
 */
using UnityEngine;

public class contentdata : MonoBehaviour
{
    public int num;
}
