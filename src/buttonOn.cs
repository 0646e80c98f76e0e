using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class buttonOn : MonoBehaviour, IPointerDownHandler
{
   public bool state;

   bool DOWN = true;
   bool UP = false;
    void Start()
    {
        state = UP;
    }

    // LateUpdate is called once per frame, after every script's Update has read the state
    void LateUpdate()
    {
       state = UP;
    }
    public void OnPointerDown(PointerEventData eventData)
    {
       state = DOWN;
    }
}
