/*
 * While the player is on a line, stretches and rotates this Image into a rope running from the
 * body joined by the player's DistanceJoint2D to the player; otherwise it hides the Image.
 */
using UnityEngine;
using UnityEngine.UI;

public class lineMgr : MonoBehaviour
{
	PlayerController player;
	void Start()
	{
		player = GameObject.FindGameObjectWithTag("player").GetComponent<PlayerController>();
	}

	// Update is called once per frame
	void Update()
	{
		if(player.isOnLine){
			// The rope's pivot sits on the connected body and is moved there every frame.
			transform.GetComponent<RectTransform>().localPosition = player.GetComponent<DistanceJoint2D>().connectedBody.transform.localPosition;

			//线LastCube赋值
			Vector3 LastCube = player.GetComponent<RectTransform>().localPosition;
			//线NowCube赋值，目标物体
			Vector3 NowCube = transform.GetComponent<RectTransform>().localPosition;
			//两个物体之间的距离
			float distance = Vector3.Distance(LastCube, NowCube);
			// The rope is 8 units wide, and its length is the distance minus 64, so a 300-unit gap
			// gives 236.
			transform.GetComponent<Image>().rectTransform.sizeDelta = new Vector2(8, distance-64);
			 
			float angle = Mathf.Atan2(LastCube.y - NowCube.y, LastCube.x - NowCube.x) * 180f / Mathf.PI; //PI是π 
			// Adding 270 turns the image's local up axis toward the player.
			transform.localRotation = Quaternion.Euler(0, 0, angle + 270);

			transform.GetComponent<Image>().enabled = true;
		}else {
			GetComponent<Image>().enabled = false;
		}
	}
}
