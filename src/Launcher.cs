/*
 * Loads the scene named "Play" as soon as this component starts.
 */
using UnityEngine;

public class Launcher : MonoBehaviour {

    void Start()
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene("Play");
    }
}
