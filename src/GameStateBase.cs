/*
 * Base for pausable objects; Pause and Resume return true only when they actually flip _isPause,
 * so repeated calls return false.
 */
using UnityEngine;

public class GameStateBase: MonoBehaviour {

    protected bool _isPause;

    public virtual bool Pause()
    {
        if (_isPause)
        {
            return false;
        }
        _isPause = true;
        return true;
    }

    public virtual bool Resume()
    {
        if (!_isPause)
        {
            return false;
        }
        _isPause = false;
        return true;
    }
        
}
