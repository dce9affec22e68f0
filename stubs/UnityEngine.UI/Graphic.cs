// Stand-in for UnityEngine.UI graphics: Image, RawImage and their mesh hold their values; nothing is drawn.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public struct UIVertex
	{
		public Vector3 position;
		public Vector2 uv0;
	}

	public class VertexHelper
	{
		readonly List<UIVertex> verts = new List<UIVertex>();
		readonly List<int> indices = new List<int>();

		public void Clear() { verts.Clear(); indices.Clear(); }

		public void AddUIVertexQuad(UIVertex[] quad)
		{
			int start = verts.Count;
			verts.AddRange(quad);
			indices.AddRange(new int[] { start, start + 1, start + 2, start + 2, start + 3, start });
		}

		// one vertex per index, three to a triangle
		public void GetUIVertexStream(List<UIVertex> stream)
		{
			stream.Clear();
			foreach (int i in indices) stream.Add(verts[i]);
		}

		public void AddUIVertexStream(List<UIVertex> stream, List<int> streamIndices)
		{
			int start = verts.Count;
			verts.AddRange(stream);
			foreach (int i in streamIndices) indices.Add(start + i);
		}
	}

	public abstract class Graphic : UIBehaviour
	{
		[SerializeField] Color m_Color = Color.white;

		public virtual Color color { get { return m_Color; } set { m_Color = value; } }

		public virtual void UpdateGeometry()
		{
			OnPopulateMesh(new VertexHelper());
		}

		// a quad the size of the rect, centred on the pivot
		protected virtual void OnPopulateMesh(VertexHelper vh)
		{
			RectTransform rt = transform as RectTransform;
			// Unity builds the quad from the rect and its pivot, from -pivot times size to (1 -
			// pivot) times size, and colours each vertex; here the quad is centred on the origin
			// and has no colour.
			Vector2 half = rt != null ? rt.sizeDelta * 0.5f : Vector2.zero;
			UIVertex[] quad = new UIVertex[4];
			Vector2[] corners = { new Vector2(0, 0), new Vector2(0, 1), new Vector2(1, 1), new Vector2(1, 0) };
			for (int i = 0; i < 4; i++)
			{
				quad[i].position = new Vector3((corners[i].x * 2 - 1) * half.x, (corners[i].y * 2 - 1) * half.y, 0);
				quad[i].uv0 = corners[i];
			}
			vh.Clear();
			vh.AddUIVertexQuad(quad);
		}
	}

	public abstract class MaskableGraphic : Graphic { }

	public class Image : MaskableGraphic
	{
		[SerializeField] Sprite m_Sprite;
		[SerializeField] float m_FillAmount = 1;

		public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
		public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
	}

	public class RawImage : MaskableGraphic
	{
		[SerializeField] Texture m_Texture;
		[SerializeField] Rect m_UVRect = new Rect(0, 0, 1, 1);

		public Texture texture { get { return m_Texture; } set { m_Texture = value; } }
		public Rect uvRect { get { return m_UVRect; } set { m_UVRect = value; } }
	}
}
