/*
 * Closes the guide panel with a click sound by deactivating its GameObject.
 */
using UnityEngine;
using DG.Tweening;

public class PanelGuide : MonoBehaviour {

    public void onClose()
    {
        AudioSourceManager.getInstance().PlayAudio("click", 1, false);
        this.gameObject.SetActive(false);
    }
}
