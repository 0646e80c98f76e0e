using UnityEngine;
using UnityEngine.UI;

public class LineColor : MonoBehaviour
{   
    //　色
    public Color color;
    // Start is called before the first frame update
    void Start()
    {
     this.gameObject.transform.parent.transform.Find("Background").gameObject.GetComponent<Image>().color = color;
    }

    // Update is called once per frame
    void Update()
    {
     this.gameObject.transform.parent.transform.Find("Background").Find("Checkmark").gameObject.GetComponent<Image>().color = color;
    }
}
