/*
 * Each frame, activates this object once ObjGen's TESTOBJGEN reports startkey.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasOn : MonoBehaviour
{
    void Update()
    {
        if (GameObject.Find("ObjGen").GetComponent<TESTOBJGEN>().startkey == true) {
            this.gameObject.SetActive(true);
        }
    }
}
