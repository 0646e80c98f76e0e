using UnityEngine;

public class GameDerector : MonoBehaviour
{
    // Update is called once per frame
    void Update()
    {
        EndGame();
    }

      private void EndGame()
    {
        if (Input.GetKeyDown(KeyCode.Escape)){
           #if UNITY_EDITOR
           UnityEditor.EditorApplication.isPlaying = false;
           #else
           Application.Quit();
           #endif
        }
    }
}
