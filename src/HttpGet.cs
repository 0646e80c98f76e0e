/*
 * Downloads a text file over HTTP when the component starts, stores the body in textdata and logs
 * it; on a network or HTTP error it logs the error and leaves textdata unchanged.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections;

public class HttpGet : MonoBehaviour
{
    public string textdata = "";

    // Start is called before the first frame update
    IEnumerator Start()
    {
        yield return GetProblem();
        Debug.Log("finished: " + textdata);
    }

    public IEnumerator GetProblem()
    {
        using UnityWebRequest www = UnityWebRequest.Get("http://127.0.0.1:8000/media/user_20/HarvardOxford-cortl-maxprob-thr25-1mm2.obj");
        yield return www.Send();

        if (www.isNetworkError || www.isHttpError)
        {
            Debug.Log(www.error);
        }
        else
        {
            textdata = www.downloadHandler.text;
        }


    }
}
