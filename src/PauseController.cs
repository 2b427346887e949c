/*
 * Global pause: stops scaled time, pauses each GameStateBase found, and later resumes that same
 * snapshot.
 */
using UnityEngine;

public class PauseController:MonoBehaviour
{
    private static GameStateBase[] _pauseObjects;
    public static void Pause()
    {
        Time.timeScale = 0.0f;
        _pauseObjects = FindObjectsOfType<GameStateBase>();
        foreach (var go in _pauseObjects)
        {
            go.Pause();
        }
    }

    public static void Resume()
    {
        Time.timeScale = 1.0f;
        // Objects created after Pause are not resumed, and destroyed ones compare equal to null
        // and are skipped.
        if (_pauseObjects==null) return;
        foreach (var go in _pauseObjects)
        {
            if (go!=null)
            go.Resume();
        }
    }
}
