/*
 * A context-menu action that gathers this object's children in order and logs the Text on each
 * child's second child.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class sort : MonoBehaviour {

    [ContextMenu("Sort game object")]
    private void Sort()
    {
        List<Transform> tfChildList = new List<Transform>();

        for (int i = 0, max = transform.childCount; i < max; i++)
        {
            tfChildList.Add(this.transform.GetChild(i));
            // Each child must have at least two children, the second holding a Text.
            Debug.Log(this.transform.GetChild(i).GetChild(1).GetComponent<Text>().text);

        }
    }
}
