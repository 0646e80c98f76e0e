/*
 * Records in hover whether the pointer is over this object: set on enter, cleared on exit.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class mouseOver : MonoBehaviour,IPointerEnterHandler,IPointerExitHandler
{
    public bool hover;
    public void OnPointerEnter(PointerEventData data)
    {
        hover = true;
    }
    public void OnPointerExit(PointerEventData data)
    {
        hover = false;
    }
}
