/*
 * On click, makes this object the Viewer's target and tints its MeshRenderer material yellow.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ObjectClick : MonoBehaviour, IPointerClickHandler
{
  public  bool state;
    void Update()
    {
        
    }
    public void OnPointerClick(PointerEventData eventData)
    {
        GameObject.Find("Viewer").GetComponent<Viewer>().target = this.gameObject;
        this.GetComponent<MeshRenderer>().material.color = Color.yellow;
    }
}
