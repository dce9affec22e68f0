// Stand-in for Unity UI Extensions: UILineRenderer keeps its points and finds positions along them; nothing is drawn.
namespace UnityEngine.UI.Extensions
{
	public class UILineRenderer : MaskableGraphic
	{
		public Vector2[] Points = new Vector2[0];

		// the point at fraction t of the line's length, in its local space; clamp keeps t within 0..1
		public Vector2 GetPositionAlongLine(float t, bool clamp = false)
		{
			if (Points == null || Points.Length == 0) return Vector2.zero;
			if (clamp) t = Mathf.Clamp01(t);
			float length = 0;
			for (int i = 1; i < Points.Length; i++) length += (Points[i] - Points[i - 1]).magnitude;
			float left = t * length;
			for (int i = 1; i < Points.Length; i++)
			{
				Vector2 a = Points[i - 1];
				Vector2 b = Points[i];
				float seg = (b - a).magnitude;
				if (left <= seg || i == Points.Length - 1)
					return seg > 0 ? a + (b - a) * (left / seg) : b;
				left -= seg;
			}
			return Points[0];
		}
	}
}
