/*
 * Turns this child into a drag handle for its parent. The mouse position is converted into the
 * root canvas's local space, the parent is placed there, and the parent is reparented under the
 * canvas.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class parentDragDrop : MonoBehaviour, IDragHandler
{
    public Canvas canvas;
  public Vector2 MousePos;
  public RectTransform canvasRect;
  public RectTransform recttransform;

    // Start is called before the first frame update
    void Start()
    {
      
       canvas = GameObject.Find("Canvas").GetComponent<Canvas>();
       canvasRect = canvas.GetComponent<RectTransform>();
       // The parent's RectTransform is the one moved, so this object needs a parent at Start.
       recttransform = this.gameObject.transform.parent.GetComponent<RectTransform>();
    }

    public void OnDrag(PointerEventData eventData) {
        RectTransformUtility.ScreenPointToLocalPointInRectangle(canvasRect, Input.mousePosition,canvas.worldCamera, out MousePos);
        recttransform.anchoredPosition = new Vector2(MousePos.x,MousePos.y);
        recttransform.transform.SetParent(canvas.transform, false);
    }
}
