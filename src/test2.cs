using UnityEngine;

public class test2 : MonoBehaviour
{
    /// <summary>
    /// Both callbacks are empty, so this component has no runtime effect.
    /// </summary>
    void Awake()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
