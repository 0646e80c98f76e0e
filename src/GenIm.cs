/*
 * Creates a coloured guide-line image on the canvas when this button is pressed. The colour is
 * taken from the LineColor under the active toggle of the SelectGraphs group. The prefab
 * "GuideLine" is loaded from Resources, placed at the button's spot and parented to the canvas.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class GenIm : MonoBehaviour, IPointerDownHandler
{
   public Canvas canvas;
  public Vector2 ankerPos;
  public RectTransform canvasRect;
  public Button button;
  public Toggle toggle;

    // Start is called before the first frame update
    void Start()
    {
       button =this.GetComponent<Button>();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void OnPointerDown(PointerEventData eventData){
        // Only spawns while the first entry of ToggleGen's Ons equals -1.
        if(GameObject.Find("ToggleGen").GetComponent<ToggleGen>().Ons[0] == -1){
        Genim();
        }
    }
    
  public void Genim(){
       // FirstOrDefault gives null when no toggle in the group is on, so one must be active.
       toggle =  GameObject.FindGameObjectWithTag("SelectGraphs").GetComponent<ToggleGroup>().ActiveToggles().FirstOrDefault();
        Color color;
        color = toggle.transform.GetComponentInChildren<LineColor>().color;
        canvas = GameObject.Find("Canvas").GetComponent<Canvas>();
        canvasRect = canvas.GetComponent<RectTransform>();
        GameObject clone = Instantiate((GameObject)Resources.Load("GuideLine"), new Vector3(5, 5, 0), Quaternion.identity);
        clone.GetComponent<Image>().color = color;

        // The button's transform position is passed as a screen point and converted into
        // canvas-local coordinates, so the clone starts on the button.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(canvasRect, this.button.transform.position,canvas.worldCamera, out ankerPos);
        clone.GetComponent<RectTransform>().anchoredPosition = new Vector2(ankerPos.x,ankerPos.y);
        clone.transform.SetParent(canvas.transform, false);
  } 
  
}
