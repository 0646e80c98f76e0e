/*
 * Login screen: a click sends a GET request with the name and password appended as path segments.
 * The coroutine stores the response body in the static urls only on success, but any result sets
 * key. Once key is set, the next Update loads SampleScene. getA lets other code read urls.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;


public class inputI : MonoBehaviour, IPointerClickHandler
{
    /// <summary>
    /// Static, so it survives the scene load; it keeps its previous value, initially empty, if the
    /// request did not succeed.
    /// </summary>
    public static string urls ="";
    public InputField nameField;
    public InputField passField;
    //点?検出用??キー
    public bool key;

    void Start()
    {
        nameField = nameField.GetComponent<InputField>();
        passField = passField.GetComponent<InputField>();
    }

    // Update is called once per frame
    void Update()
    {
        nameField = nameField.GetComponent<InputField>();
        passField = passField.GetComponent<InputField>();
        // key is set only by GetRequest, and it stays true, so LoadScene is called again on every
        // later frame until this object is gone.
        if (key)
        {
            SceneManager.LoadScene("Scenes/SampleScene");
        }
    }

    //クリック時に呼び出し
    public void OnPointerClick(PointerEventData eventData)
    {
        //GETリクエスト先のURL
        string uri = "http://127.0.0.1:8000/userobjfiles/"; // 任意のURL

        //入力?を取得して変数に代入
        uri += nameField.text + "/" + passField.text;
        //ボタンがクリ?クされたときにコルーチンを呼ぶ
        StartCoroutine(GetRequest(uri));
    }

    IEnumerator GetRequest(string uri)
    {
        // The using block disposes the request once the result has been handled.
        using (UnityWebRequest webRequest = UnityWebRequest.Get(uri))
        {
            // Request and wait for the desired page.
            yield return webRequest.SendWebRequest();

            // All three failure results set key as well, so the scene loads either way; only
            // Success writes urls.
            switch (webRequest.result)
            {
                case UnityWebRequest.Result.ConnectionError:
                case UnityWebRequest.Result.DataProcessingError:
                    key = true;
                    break;

                case UnityWebRequest.Result.ProtocolError:
                    key = true;
                    break;
                case UnityWebRequest.Result.Success:
                    urls = webRequest.downloadHandler.text;
                    Debug.Log("Received: " + webRequest.downloadHandler.text);
                    key = true;
                    break;
            }
        }
    }

    // URLの表示換?
    public static string getA()
    {
        return inputI.urls;
    }
}
