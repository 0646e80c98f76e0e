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

    // Update is called once per frame
    void Update()
    {
       state = UP;
    }
    public void OnPointerDown(PointerEventData eventData)
    {
       state = DOWN;
    }
}
