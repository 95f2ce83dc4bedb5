/*
 * Reloads the active scene from a clean slate. Start destroys every other GameObject it finds, and
 * Update counts the remaining ones each frame, reloading once only this object is left. Destroy
 * takes effect at the end of the frame, so the check has to run every frame.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class RestartScene : MonoBehaviour {

    private bool IsLoadingScene = false;

    // Use this for initialization
    void Start()
    {
        foreach (GameObject obj in UnityEngine.Object.FindObjectsOfType(typeof(GameObject)))
        {
            if (obj != this.gameObject)
            {

                UnityEngine.Object.Destroy(obj);
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        int count = 0;
        foreach (GameObject obj in UnityEngine.Object.FindObjectsOfType(typeof(GameObject)))
        {
            count++;
        }
        if (count == 1 && !IsLoadingScene)
        {
            // Set before loading so the reload is requested only once.
            IsLoadingScene = true;
            Debug.Log("RestartScene NOW!");
            SceneManager.LoadScene(SceneManager.GetActiveScene().name, LoadSceneMode.Single);
        }
    }
}
