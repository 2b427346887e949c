// Stand-in for Unity's UI: graphics with their plain state, and the VertexHelper that mesh
// effects edit, holding real vertex and index lists. Nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct UIVertex
    {
        public Vector3 position, normal;
        public Vector4 tangent, uv0;
        public Color32 color;
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public RectTransform rectTransform { get { return (RectTransform)transform; } }
    }

    public class Image : Graphic
    {
        public Sprite sprite, overrideSprite;
        public float fillAmount = 1;
    }

    public class Text : Graphic { public string text = ""; }
    public class RawImage : Graphic { public Texture texture; }

    public abstract class BaseMeshEffect : MonoBehaviour
    {
        public bool IsActive() { return enabled && gameObject.activeInHierarchy; }
        public abstract void ModifyMesh(VertexHelper vh);
    }

    public class VertexHelper
    {
        readonly List<UIVertex> verts = new List<UIVertex>();
        readonly List<int> indices = new List<int>();

        public int currentVertCount { get { return verts.Count; } }
        public void PopulateUIVertex(ref UIVertex vertex, int i) { vertex = verts[i]; }
        public void Clear() { verts.Clear(); indices.Clear(); }

        public void AddUIVertexStream(List<UIVertex> verts, List<int> indices)
        {
            foreach (int i in indices) this.indices.Add(i + this.verts.Count);
            this.verts.AddRange(verts);
        }

        /// <summary>Every triangle as three vertices in a row.</summary>
        public void GetUIVertexStream(List<UIVertex> stream)
        {
            stream.Clear();
            foreach (int i in indices) stream.Add(verts[i]);
        }

        public void AddUIVertexTriangleStream(List<UIVertex> verts)
        {
            for (int i = 0; i < verts.Count; i++) indices.Add(this.verts.Count + i);
            this.verts.AddRange(verts);
        }
    }
}
