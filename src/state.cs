/*
 * Copies a Toggle's on state into ISON; it is switched off at Start and then tracked through the
 * toggle's change event.
 */
using UnityEngine;
using UnityEngine.UI;

public class state : MonoBehaviour
{
  Toggle toggle;
  public bool ISON;
    void Start()
    {
        toggle = GetComponent<Toggle>();
        toggle.isOn = false;

        // toggleの値が変更されたら呼ばれるイベントを追加
        toggle.onValueChanged.AddListener((a) => ToggleValueChanged(toggle));
    }
    void Update()
    {
    }
    void ToggleValueChanged(Toggle change)
    {
        ISON = toggle.isOn;
    }
}
