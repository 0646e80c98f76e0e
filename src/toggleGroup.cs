/*
 * Walks the active toggles of this object's ToggleGroup every frame, without acting on them.
 */
using UnityEngine;
using UnityEngine.UI;

public class toggleGroup : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {
        foreach (Toggle toggle in gameObject.GetComponent<ToggleGroup>().ActiveToggles())
        {
        }
    }
}
