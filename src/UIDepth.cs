/*
 * Sets draw order at start: for UI it forces an overriding Canvas with the given order, otherwise
 * it applies the order to the active renderers on this object and its children.
 */
using UnityEngine;

public class UIDepth : MonoBehaviour {
    public int order;
    public bool isUI = true;

    void Start () {
        if(isUI) {
            Canvas canvas = GetComponent<Canvas>();
            if(canvas == null) {
                canvas = gameObject.AddComponent<Canvas>();
            }
            canvas.overrideSorting = true;
            canvas.sortingOrder = order;
        }
        else {
            Renderer[] renderers = GetComponentsInChildren<Renderer>();
            foreach(var r in renderers) {
                r.sortingOrder = order;
            } 
        }
        
    }
}
