/*
 * Moves a UI icon along a curved three-point path to a target. When the tween ends it credits
 * coins according to type and destroys itself, so each instance flies only once.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Fly : MonoBehaviour
{
    public Sprite[] iconList;
    public Image icon;
    Vector3 pos1, pos2, pos3;
    Vector3[] posList;
    Tweener tw;


    public void flyToPos(int type,int count,Vector3 targetPos,float offsetx, float offsety,
        int last)
    {
        switch (type)
        {
            case 1:
                icon.overrideSprite = iconList[0];
                break;
            case 2:
                icon.overrideSprite = iconList[0];
                break;
        }

        GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);

        pos1 = transform.position;
        pos3 = targetPos;
        // The middle point is pos1 plus offsety times the travel vector d, plus offsetx times d
        // turned a quarter turn counterclockwise; e.g. pos1 (0,0), target (10,0), offsetx 0.2,
        // offsety 0.5 gives (5,2).
        float posy = (pos3.x - pos1.x) * offsetx + pos1.y + (pos3.y - pos1.y) * offsety;
        float posx = pos1.x + (pos3.x - pos1.x) * offsety - (pos3.y - pos1.y) * offsetx;
        pos2 = new Vector3(posx, posy);
        posList = new Vector3[] { pos1, pos2, pos3 };
        float dt;
        if (type == 1)
        {
            dt = 0.6f;
        }
        else
        {
            dt = 0.3f;
        }

        // Type 1 takes 0.6 s and every other type 0.3 s. CatmullRom passes through all three
        // points, sampled at resolution 10.
        GetComponent<Rigidbody>().DOPath(posList, dt, PathType.CatmullRom, PathMode.TopDown2D, 10).
            OnComplete(() =>
            {
                switch (type)
                {
                    case 1:
                        // A nonzero last replaces count as the amount handed to refreshCoin.
                        if (last!=0)
                        {
                            UserDataMgr.getInstance().refreshCoin(last);
                        }
                        else
                        {
                            UserDataMgr.getInstance().refreshCoin(count);
                        }
                        break;
                    case 2:
                        EventCenter.Broadcast(EventType.refreshRewardCoin,count);
                        break;
                }
                Destroy(this.gameObject);
            });

    }

  


   
}
