/*
 * Keeps the camera 120 units right of the player found by the "player" tag, at z -1000, easing its
 * height within bands set by the player's height. When the player's success flag is set, the field
 * of view narrows by 2 per step down to 35 and the height follows closely. When the player is more
 * than 450 units left of the spawn point, the camera snaps back to it. The resetCamera event puts
 * it back at the spawn point with a field of view of 75.
 */
using UnityEngine;


public class cameraMove : MonoBehaviour
{
    private float timer = 0;
    private GameObject player;
    private bool canMoveUp;
    private bool canMoveDown;


    private float time1 = 0.6f;

    private GameObject screen;

    private Vector3 startPos;
    private Vector3 lastPos;
    private float dis = 250;

    SceneController sceneCtrl;

    // Start is called before the first frame update
    void Start()
    {
        timer = 0;
        player = GameObject.FindGameObjectWithTag("player");
        // Start needs the tagged player to exist already; FixedUpdate looks it up again only while
        // player is null.
        sceneCtrl = player.GetComponent<PlayerController>().sceneCtrl;
        canMoveDown = false;
        canMoveUp = true;
        EventCenter.AddListener(EventType.resetCamera, resetCamera);
    }

    private void resetCamera()
    {
        transform.localPosition = new Vector3(SceneController.getInstance().spawnPos.x + 120, 0, -1000);
        transform.GetComponent<Camera>().fieldOfView = 75;
    }

    private void FixedUpdate()
    {
        if (player != null)
        {
            var y1 = transform.localPosition.y;

            if (player.GetComponent<PlayerController>().success)
            {
                //成功巡礼
                var tempPos = player.transform.localPosition;
                if (transform.GetComponent<Camera>().fieldOfView > 35)
                {
                    transform.GetComponent<Camera>().fieldOfView -= 2;
                }
                // A lerp factor of Time.deltaTime * 20 closes a large share of the gap each step,
                // far faster than the factor of 2 used during normal play.
                transform.localPosition = new Vector3(tempPos.x + 120, Mathf.Lerp(transform.localPosition.y, tempPos.y, Time.deltaTime * 20), -1000);
            }
            else
            {
                // Between 550 and 1200 the camera may rise to stay within 550 of the player but
                // never drops: player 900 with camera 200 gives 350, while a camera at 400 stays
                // at 400. From 1200 up it is fixed at 650, and from 550 down it is kept at 0 or
                // below.
                if (player.transform.localPosition.y > 550 && player.transform.localPosition.y < 1200)
                {

                    if (y1 < player.transform.localPosition.y - 550)
                    {
                        y1 = player.transform.localPosition.y - 550;
                    }
                }
                else if (player.transform.localPosition.y >= 1200)
                {
                    y1 = 650;
                }
                else if (player.transform.localPosition.y <= 550)
                {
                    if (y1 > 0)
                    {
                        y1 = 0;
                    }
                }

                // The x offset of 120 matches resetCamera and the success branch.
                if (player.GetComponent<RectTransform>().localPosition.x >= SceneController.getInstance().spawnPos.x - 450)
                {
                    //跟随至玩家位置
                    var pPos = player.GetComponent<RectTransform>().localPosition;
                    GetComponent<RectTransform>().localPosition = new Vector3(pPos.x + 120, Mathf.Lerp(transform.localPosition.y, y1, Time.deltaTime * 2), -1000);
                }
                else
                {
                    //复位到 生成点
                    GetComponent<RectTransform>().localPosition = new Vector3(SceneController.getInstance().spawnPos.x + 120, y1, -1000);
                }
            }
        }
        else
        {
            player = GameObject.FindGameObjectWithTag("player");
        }

    }

    private void OnDestroy()
    {
        EventCenter.RemoveListener(EventType.resetCamera, resetCamera);
    }
}
