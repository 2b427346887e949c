/*
 * Recolours a UI graphic's mesh each time it is rebuilt. With isMid set, it splits every
 * four-vertex quad into six vertices by inserting two edge midpoints tinted with color, while the
 * original corners keep their colours. Otherwise it takes the expanded triangle stream, measures
 * the mesh's bounding box, and lerps each vertex from the first vertex's colour toward color
 * according to its position. Both paths then replace the helper's contents with the rebuilt
 * geometry.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ColorExt : BaseMeshEffect
{
    /// <summary>
    /// The target tint: split mode assigns it directly to the inserted midpoints, and gradient mode
    /// uses it as the end colour.
    /// </summary>
    public Color color = Color.white;
    [SerializeField]
    private Direction mDirection;
    [SerializeField]
    private bool isMid = true;
    public override void ModifyMesh(VertexHelper vh)
    {
        if (!IsActive())
        {
            return;
        }

        if (vh.currentVertCount == 0)
        {
            return;
        }

        if (isMid)
        {
            List<UIVertex> newVertexsQuad = new List<UIVertex>();

            // Vertices are read four at a time by index, so this path expects the helper to hold
            // whole quads in order.
            for (int i = 0; i < vh.currentVertCount; i = i + 4)
            {
                //保存四边形顶点
                UIVertex leftTop = new UIVertex(); //左上顶点
                UIVertex rightBottom = new UIVertex(); //右下顶点
                UIVertex rightTop = new UIVertex();
                UIVertex leftBottom = new UIVertex();
                vh.PopulateUIVertex(ref leftTop, i);
                vh.PopulateUIVertex(ref rightBottom, i + 1);
                vh.PopulateUIVertex(ref rightTop, i + 2);
                vh.PopulateUIVertex(ref leftBottom, i + 3);
                //保存额外的顶点
                UIVertex rightMiddle = new UIVertex();
                // This is the midpoint of the edge between vertices i+1 and i+2. Only position and
                // uv0 are averaged, normal and tangent are copied from vertex i, and the other
                // channels stay at their defaults.
                rightMiddle.position = (rightBottom.position + rightTop.position) / 2;
                rightMiddle.uv0 = (rightBottom.uv0 + rightTop.uv0) / 2;
                rightMiddle.color = color;
                rightMiddle.normal = leftTop.normal;
                rightMiddle.tangent = leftTop.tangent;

                UIVertex leftMiddle = new UIVertex();
                leftMiddle.position = (leftTop.position + leftBottom.position) / 2;
                leftMiddle.uv0 = (leftTop.uv0 + leftBottom.uv0) / 2;
                leftMiddle.color = color;
                leftMiddle.normal = leftTop.normal;
                leftMiddle.tangent = leftTop.tangent;
                //放到一个新集合里
                newVertexsQuad.Add(leftTop);
                newVertexsQuad.Add(rightBottom);
                newVertexsQuad.Add(rightMiddle);
                newVertexsQuad.Add(rightTop);
                newVertexsQuad.Add(leftBottom);
                newVertexsQuad.Add(leftMiddle);
            }
            List<int> newTriangles = new List<int>();
            for (int i = 0; i < newVertexsQuad.Count; i = i + 6)
            {
                // Each six-vertex group gets four triangles, (0,1,2), (0,2,5), (2,3,4) and
                // (2,4,5), offset by the group's start, so the second quad uses indices 6 to 11.
                newTriangles.Add(i);
                newTriangles.Add(i + 1);
                newTriangles.Add(i + 2);
                newTriangles.Add(i);
                newTriangles.Add(i + 2);
                newTriangles.Add(i + 5);

                newTriangles.Add(i + 2);
                newTriangles.Add(i + 3);
                newTriangles.Add(i + 4);
                newTriangles.Add(i + 2);
                newTriangles.Add(i + 4);
                newTriangles.Add(i + 5);
            }
            vh.Clear();
            vh.AddUIVertexStream(newVertexsQuad, newTriangles);
            return;
        }

        List<UIVertex> newVertexs = new List<UIVertex>();
        vh.GetUIVertexStream(newVertexs);
        if (newVertexs == null || newVertexs.Count == 0)
        {
            return;
        }
        // The gradient's start colour is taken from the first vertex only.
        Color32 oldColor = newVertexs[0].color;

        float left = newVertexs[0].position.x;
        float right = newVertexs[0].position.x;
        float top = newVertexs[0].position.y;
        float bottom = newVertexs[0].position.y;

        // An else-if is enough here because top and bottom start out equal, so no value can pass
        // both bounds at once.
        for (var i = 1; i < newVertexs.Count; i++)
        {
            float y = newVertexs[i].position.y;
            if (y > top)
            {
                top = y;
            }
            else if (y < bottom)
            {
                bottom = y;
            }
            float x = newVertexs[i].position.x;
            if (x > right)
            {
                right = x;
            }
            else if (x < left)
            {
                left = x;
            }
        }

        for (int i = 0; i < newVertexs.Count; i++)
        {
            UIVertex vertex = newVertexs[i];
            float alpha = 0;
            if (mDirection == Direction.Vertical)
            {
                // With bottom 0 and top 100, a vertex at y 25 gets an alpha of 0.25 and ends up a
                // quarter of the way from oldColor to color.
                alpha = (vertex.position.y - bottom) / (top - bottom);
            }
            else
            {
                alpha = (vertex.position.x - left) / (right - left);
            }
            vertex.color = Color.Lerp(oldColor, color, alpha);

            newVertexs[i] = vertex;
        }

        vh.Clear();
        // The list came from GetUIVertexStream as three vertices per triangle, so it is written
        // back with the matching triangle-stream call.
        vh.AddUIVertexTriangleStream(newVertexs);
    }

    private enum Direction
    {
        Vertical,
        Horizontal
    }

}
