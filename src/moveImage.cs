/*
 * Draws a 2D line image that starts by stretching from its own position to the mouse. Once
 * ToggleGen's Ons holds two indices, it locks onto those two toggles' "anker" buttons. It then
 * reads its offset order and sharer count from the LineGen group of the toggle active at that
 * moment. Clicking it removes the matching edge and 3D line and destroys the image.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class moveImage : MonoBehaviour, IPointerClickHandler
{
    public Vector2 Startpos;
    public Vector2 endpos;
    public Vector2 ankerPos;
    RectTransform rectTransform;
    public Canvas canvas;
    public RectTransform canvasRect;
    public Vector2 MousePos;
    /// <summary>
    /// State values: POINTER follows the mouse, OTHER joins the two chosen anchors.
    /// </summary>
    int POINTER = 0;
    int OTHER = 1;
    public Toggle selectedTo;
    int state;
    /// <summary>
    /// The two object indices taken from Ons; time ensures they are captured only once.
    /// </summary>
    int[] ThisPlace = new int[2];
    int time = 0;
    public int dist;
    public int num;
    public bool destroyed;
    public float width = 5;

    void Start()
    {
        state = POINTER;
        rectTransform = this.gameObject.GetComponent<RectTransform>();
        rectTransform.sizeDelta = new Vector2(10, 10);
        canvas = GameObject.Find("Canvas").GetComponent<Canvas>();
        canvasRect = canvas.GetComponent<RectTransform>();
        Startpos = new Vector2(this.GetComponent<RectTransform>().localPosition.x, this.GetComponent<RectTransform>().localPosition.y);
    }

    void Update()
    {
        StateChange();
        if (state == POINTER)
        {
            FollowPointer();
        }
        else if (state == OTHER)
        {
            foreach (LineGen.GraphLines lines in GameObject.Find("LineGen").GetComponent<LineGen>().graphLinesgroup)
            {
                if (lines.GetselectedTo == selectedTo)
                {
                    // Same order and count that LinesUpdate uses, so the 2D line sits on the same
                    // side as its 3D line.
                    dist = lines.GetLinedistance[ThisPlace[0], ThisPlace[1], 0];
                    num = lines.GetLinedistance[ThisPlace[0], ThisPlace[1], 1];
                    Debug.Log(selectedTo.GetComponentInChildren<Text>().text);
                    break;
                }

            }
            FollowOther(dist, num);
        }
    }

    /// <summary>
    /// Switches to OTHER on the first frame where neither Ons entry is -1; later changes to Ons are
    /// ignored.
    /// </summary>
    void StateChange()
    {
        int[] Ons = GameObject.Find("ToggleGen").GetComponent<ToggleGen>().Ons;
        if (Ons[0] != -1 && Ons[1] != -1 && time == 0)
        {
            ThisPlace[0] = Ons[0];
            ThisPlace[1] = Ons[1];
            selectedTo = GameObject.FindGameObjectWithTag("SelectGraphs").GetComponent<ToggleGroup>().ActiveToggles().FirstOrDefault();
            state = OTHER;
            time++;
        }
    }

    /// <summary>
    /// Stretches the rect from its position to the mouse: height is the distance minus 1 and width
    /// is the width field.
    /// </summary>
    void FollowPointer()
    {
        
        Startpos = new Vector2(this.GetComponent<RectTransform>().localPosition.x, this.GetComponent<RectTransform>().localPosition.y);
        RectTransformUtility.ScreenPointToLocalPointInRectangle(canvasRect, Input.mousePosition, canvas.worldCamera, out MousePos);
        endpos = MousePos;
        float distance = Vector2.Distance(Startpos, endpos);
        float rotate = GetAngle(Startpos, endpos);
        rectTransform.sizeDelta = new Vector2(width, distance - 1);
        // Subtracting 90 turns the rect's local up axis onto the direction; a mouse straight to
        // the right gives angle 0 and rotation -90.
        rectTransform.rotation = Quaternion.Euler(0, 0, rotate - 90);
    }

    /// <summary>
    /// Both ends come from the "anker" buttons in column 1 of ToggleGen's toggle rows and are
    /// converted to canvas space.
    /// </summary>
    void FollowOther(int dist = 0, int num = 1)
    {
        Button anker = GameObject.Find("ToggleGen").GetComponent<ToggleGen>().toggles[ThisPlace[0], 1].transform.Find("anker").GetComponent<Button>();
        RectTransformUtility.ScreenPointToLocalPointInRectangle(canvasRect, anker.transform.position, canvas.worldCamera, out Startpos);

        Button anker2 = GameObject.Find("ToggleGen").GetComponent<ToggleGen>().toggles[ThisPlace[1], 1].transform.Find("anker").GetComponent<Button>();
        RectTransformUtility.ScreenPointToLocalPointInRectangle(canvasRect, anker2.transform.position, canvas.worldCamera, out MousePos);
        endpos = MousePos;


        //方向ベクトルから法線ベクトルを求める

        //始点
        Vector2 A = Startpos;

        //方向ベクトル(線分ベクトル)
        Vector2 line = endpos - A;

        //方向ベクトルA-Bの法線ベクトル
        Vector2 normal = new Vector2(-line.y, line.x);

        //法線ベクトルを正規化
        Vector3.Normalize(normal);
        // Same alternating map as LinesUpdate: order 0,1,2,3 becomes 0,1,-1,2.
        if (dist % 2 == 0)
        {
            dist = -dist / 2;
        }
        else
        {
            dist = (dist + 1) / 2;
        }

        float distanceEffect = 0.1f;


        // Both ends shift by normal times dist times 0.1, keeping the segment parallel to the
        // anchor line.
        Startpos = Startpos + (normal * dist) * distanceEffect;
        endpos = endpos + (normal * dist) * distanceEffect;

        float distance = Vector2.Distance(Startpos, endpos);
        float rotate = GetAngle(Startpos, endpos);
        this.gameObject.GetComponent<RectTransform>().anchoredPosition = Startpos;
        rectTransform.sizeDelta = new Vector2(width, distance - 1);
        rectTransform.rotation = Quaternion.Euler(0, 0, rotate - 90);


    }

    private float GetAngle(Vector2 start, Vector2 target)
    {
        Vector2 dt = target - start;
        float rotate = Mathf.Atan2(dt.y, dt.x) * Mathf.Rad2Deg;
        return rotate;
    }

    /// <summary>
    /// Only the first group of the captured toggle is edited: its edge and Visited flag are
    /// cleared, both endpoints turn white, and its 3D line and this image are destroyed.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData){
        foreach (LineGen.GraphLines lines in GameObject.Find("LineGen").GetComponent<LineGen>().graphLinesgroup)
                {
                    if (lines.GetselectedTo == selectedTo)
                    {
                        lines.GetGraph[ThisPlace[0], ThisPlace[1]] = false;
                        lines.GetVisited[ThisPlace[0], ThisPlace[1]] = false;
                        lines.GetObjGen_Val.Objs[ThisPlace[0]].transform.GetChild(0).GetComponent<MeshRenderer>().material.color = Color.white;
                        lines.GetObjGen_Val.Objs[ThisPlace[1]].transform.GetChild(0).GetComponent<MeshRenderer>().material.color = Color.white;
                         Destroy(lines.GetLines[ThisPlace[0],ThisPlace[1]]);
                         Destroy(this.gameObject);
                        break;
                    }

                }
    }
}
