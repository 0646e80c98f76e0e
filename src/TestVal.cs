using UnityEngine;

public class TestVal : MonoBehaviour
{
    public int count;
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        count = count+1;
    }
}
