using UnityEngine;

public class TestVal2 : MonoBehaviour
{
    int i;
    // Start is called before the first frame update
    void Start()
    {
        i = GetComponent<TestVal>().count;
    }

    // Update is called once per frame
    void Update()
    {
        Debug.Log(GetComponent<TestVal>().count);
    }
}
