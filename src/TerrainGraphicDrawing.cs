/*
 * Rasterizes a polygon into a texture shown by rawImg. init stores the vertices and bounds, builds
 * a texture sized to the bounds, and calls draw. draw tests one point per 4×4 pixel cell with
 * Contains, which uses even-odd ray casting. The component destroys its game object when
 * destoryAllEle fires.
 */
using UnityEngine;
using UnityEngine.UI;
using GameTool.EventSystem;

public class TerrainGraphicDrawing : MonoBehaviour
{
    [HideInInspector]
    //几何所有点集合
    public Vector2[] vList;

    [HideInInspector]
    public string colorStr = null;//背景颜色字符串
    [HideInInspector]
    private Color drawColor;//绘制颜色
    private Color bgColor;//背景颜色

    /// <summary>
    /// Ten background colour strings, one per group of ten levels. init copies one into colorStr,
    /// but draw never reads it.
    /// </summary>
    string[] bgColorList = new string[]{
            "#A06617",//第一大关
            "#864418",//第二大关
            "#3C1408",//第三大关
            "#F9F18E",//第四大关
            "#594230",//第五大关
            "#595A61",//第六大关
            "#75935D",//第七大关
            "#617C49",//第八大关
            "#606060",//第九大关
            "#F7DB8A",//第十大关
        };

    [HideInInspector]
    public bool canDraw;//可以开始绘画

    /// <summary>
    /// The texture is (maxX − minX) by (maxY − minY) pixels. The bounds must be stored and rawImg
    /// assigned before draw runs, because draw offsets every pixel by minX and minY.
    /// </summary>
    public void init(Vector2[] points, int minX, int minY, int maxX, int maxY)
    {
        vList = points;

        canDraw = true;
        // curLv 1–10 picks entry 0, 11–20 picks entry 1; the list starts again every 100 levels.
        colorStr = bgColorList[(UserDataMgr.getInstance().curLv - 1) % 100 / 10];
        // The fill colour is this fixed hex value, not colorStr. The background is fully
        // transparent, so cells that are not covered show whatever lies behind.
        ColorUtility.TryParseHtmlString("#A06617ff", out drawColor);
        ColorUtility.TryParseHtmlString("#00000000", out bgColor);
        this.minX = minX;
        this.minY = minY;
        this.maxX = maxX;
        this.maxY = maxY;
        texture = new Texture2D(maxX - minX, maxY - minY);
        rawImg.texture = texture;
        draw();
    }

    int minX, minY, maxX, maxY;

    void draw()
    {
        Debug.Log("数据处理前：" + GlobalConst.GetCurTime());
        // One test per 4×4 cell; a hit fills the cell, a miss clears it, offset so (minX, minY)
        // becomes pixel (0, 0).
        for (int y = minY; y <= maxY; y += 4)
        {//这里必须把 x 的循环放在 y 的外部循环，不然就是先进行左右绘制了，而是上下
            for (int x = minX; x <= maxX; x += 4)
            {
                // Each cell is judged only by its lower-left corner, so that single test decides
                // the whole 4×4 block.
                if (Contains(vList, new Vector2(x, y)))
                {
                    for (int m = 0; m < 4; m++)
                    {
                        for (int r = 0; r < 4; r++)
                        {
                            texture.SetPixel(x - minX + m, y - minY + r, drawColor);
                        }
                    }


                }
                else
                {
                    for (int m = 0; m < 4; m++)
                    {
                        for (int r = 0; r < 4; r++)
                        {
                            texture.SetPixel(x - minX + m, y - minY + r, bgColor);
                        }
                    }
                }

            }
        }
        Debug.Log("数据处理后：" + GlobalConst.GetCurTime());
        // SetPixel only changes the CPU copy. Apply uploads all the writes at once, so it runs a
        // single time after the loops.
        texture.Apply();
        Debug.Log("保存图片" + GlobalConst.GetCurTime());
    }

    Texture2D texture;
    public RawImage rawImg;

    void Awake()
    {
        RegisterEvent();
    }
    void RegisterEvent()
    {
        EventCenter.AddListener(EventType.destoryAllEle, destorySelf);
    }
    void RemoveEvent()
    {
        EventCenter.RemoveListener(EventType.destoryAllEle, destorySelf);
    }
    void destorySelf()
    {
        // Unsubscribing before Destroy stops the event centre from calling back into this object.
        // OnDestroy repeats the removal for other ways the object can be destroyed.
        RemoveEvent();
        Destroy(gameObject);
    }



    /// <summary>
    /// 判断点在不在一个闭合多边形内
    /// </summary>
    /// <param name="points">多边形顶点集合</param>
    /// <param name="p">检测点坐标</param>
    /// <returns></returns>
    public static bool Contains1(Vector2[] points, Vector3 p)
    {
        // Only edges from i to i+1 are walked, so the closing edge counts only if the array
        // repeats its first vertex at the end. Horizontal edges fail the y test, so the division
        // never gets a zero denominator.
        bool inside = false;
        for (int i = 0; i < points.Length - 1; i++)
        {
            if (((points[i + 1].y <= p.y && p.y < points[i].y)
                       || (points[i].y <= p.y && p.y < points[i + 1].y))
                       && p.x < (points[i].x - points[i + 1].x) * (p.y - points[i + 1].y)
                       / (points[i].y - points[i + 1].y) + points[i + 1].x)
                inside = !inside;
        }
        return inside;
    }


    //两个相邻顶点之间的交互情况分类
    //           1      2       3      4     5         6
    //      p向左  
    //       ├─────●┤└──●     ┌──●     └─────●    ┌───●      左射线一定有交点
    //            | |        |  |               | |
    //      p向右
    //         ┌┤│           │  └──●   ●─────┐│ ┌──●   右射线不一定有交点
    //         └──●           ●─────┘         └──●
    //      p平行      ●             ●     ●    ●      平行射线完全由两点位置决定
    //
    /// <summary>
    /// 判断点在不在一个闭合多边形内
    /// </summary>
    /// <param name="points">多边形顶点集合</param>
    /// <param name="p">检测点坐标</param>
    /// <returns></returns>
    public static bool Contains(Vector2[] points, Vector2 p)
    {
        // i runs one index ahead of j and wraps to 0, so the last pair is the closing edge. Take
        // the square (0,0),(10,0),(10,10),(0,10) and p=(5,5). The edge at x=10 crosses at 10 > 5
        // and counts; the edge at x=0 does not. isin is 1, so p is inside.
        int i = 0;
        int isin = 0;
        for (int j = 0; j < points.Length; j++)
        {
            //当j大于最大值，归零
            if (++i == points.Length)
                i = 0;
            if (points[j].y != points[i].y)
            {
                // An edge includes its lower end and excludes its upper end. A vertex where the
                // boundary passes through p's height is therefore counted once.
                if ((p.y >= points[j].y && p.y < points[i].y)
                 || (p.y >= points[i].y && p.y < points[j].y))
                {

                    // This is the x where the edge meets the horizontal line through p. Only
                    // crossings strictly to the right of p are counted.
                    if (p.x < (points[i].x - points[j].x) * (p.y - points[j].y)
                           / (points[i].y - points[j].y) + points[j].x)
                        isin++;
                }
            }
        }
        return isin % 2 > 0;
    }

    void OnDestroy()
    {
        RemoveEvent();
    }
}
