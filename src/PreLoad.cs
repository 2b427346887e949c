/*
 * Creates one instance of each assigned prefab, each fruit and the cup, and loads every AudioClip
 * under Resources/music. It then destroys all of those instances within the same init call.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class PreLoad : MonoBehaviour {
    public GameObject prefab1;
    public GameObject prefab2;
    public GameObject prefab3;
    public GameObject prefab4;
    public GameObject prefab5;
    public GameObject prefab6;
    public GameObject prefab7;

    public GameObject fruit1;
    public GameObject fruit2;
    public GameObject fruit3;
    public GameObject fruit4;
    public GameObject fruit5;
    public GameObject fruit6;
    public GameObject fruit7;
    public GameObject cup;
    public AudioClip[] audioList;
    /// <summary>
    /// Every field must be assigned before this runs, since each one is passed straight to
    /// Instantiate.
    /// </summary>
    public void init()
    {
        GameObject audio1 = GameObject.Instantiate(prefab1);
        GameObject audio2 = GameObject.Instantiate(prefab2);
        GameObject audio3 = GameObject.Instantiate(prefab3);
        GameObject audio4 = GameObject.Instantiate(prefab4);
        GameObject audio5 = GameObject.Instantiate(prefab5);
        GameObject audio6 = GameObject.Instantiate(prefab6);
        GameObject audio7 = GameObject.Instantiate(prefab7);

        // These locals shadow the fields of the same names, so this is needed to reach the
        // prefabs.
        GameObject fruit1 = GameObject.Instantiate(this.fruit1);
        GameObject fruit2 = GameObject.Instantiate(this.fruit2);
        GameObject fruit3 = GameObject.Instantiate(this.fruit3);
        GameObject fruit4 = GameObject.Instantiate(this.fruit4);
        GameObject fruit5 = GameObject.Instantiate(this.fruit5);
        GameObject fruit6 = GameObject.Instantiate(this.fruit6);
        GameObject fruit7 = GameObject.Instantiate(this.fruit7);

        GameObject bg = GameObject.Instantiate(cup);

        // The returned array is discarded, so the only effect of this call is that the clips get
        // loaded; init does not touch audioList.
        Resources.LoadAll("music", typeof(AudioClip));

        // Destroy is deferred until after the current Update loop, so every instance still exists
        // for the rest of this frame.
        GameObject.Destroy(audio1);
        GameObject.Destroy(audio2);
        GameObject.Destroy(audio3);
        GameObject.Destroy(audio4);
        GameObject.Destroy(audio5);
        GameObject.Destroy(audio6);
        GameObject.Destroy(audio7);

        GameObject.Destroy(fruit1);
        GameObject.Destroy(fruit2);
        GameObject.Destroy(fruit3);
        GameObject.Destroy(fruit4);
        GameObject.Destroy(fruit5);
        GameObject.Destroy(fruit6);
        GameObject.Destroy(fruit7);

        GameObject.Destroy(bg);
    }

    
}
