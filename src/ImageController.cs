using UnityEngine;
using UnityEngine.UI;

public class ImageController : MonoBehaviour
{
    
    GameObject[] Objs;
    int loopcount=0;
    // Start is called before the first frame update
    void Start()
    {
       
    }

    // Update is called once per frame
    void Update()
    {
        if (GameObject.Find("ObjGen").GetComponent<TESTOBJGEN>().startkey == true) {
           if(loopcount==0){
            GameObject[,] toggles = GameObject.Find("ToggleGen").GetComponent<ToggleGen>().toggles;
            Objs = new GameObject[toggles.GetLength(0)];
        
            for(int i =0; i<Objs.Length;i++){
                Objs[i] = toggles[i,2];
            }
            
            }
            loopcount++;
        }

    }
}
