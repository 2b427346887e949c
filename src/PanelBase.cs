/*
 * Panel type that inherits the pause flag and its Pause and Resume toggles.
 */
using UnityEngine;

public class PanelBase : GameStateBase {

    void onEnter()
    {

    }
    
}
