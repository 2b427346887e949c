using UnityEngine;

public class test1 : MonoBehaviour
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
