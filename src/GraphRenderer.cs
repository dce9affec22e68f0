/*
 * Every point is divided by the largest x and y, then multiplied by the line's RectTransform size.
 */
using UnityEngine;
using UnityEngine.UI.Extensions;

namespace Grapher
{
	// draws a Grapher's points as a line, scaled to fill the line renderer's box
	public class GraphRenderer : MonoBehaviour
	{
		[SerializeField]
		UILineRenderer lineRenderer;

		public void DoRender(Grapher grapher)
		{
			// Starting at 1 leaves small graphs unstretched and avoids dividing by zero; with
			// maxima (4, 10) in a 200x100 box, (2, 5) maps to (100, 50).
			float maxX = 1f;
			float maxY = 1f;
			foreach (Vector2 p in grapher.points)
			{
				maxX = Mathf.Max(maxX, p.x);
				maxY = Mathf.Max(maxY, p.y);
			}

			Vector2 size = lineRenderer.GetComponent<RectTransform>().sizeDelta;
			Vector2[] linePoints = new Vector2[grapher.points.Count];
			for (int i = 0; i < linePoints.Length; i++)
			{
				linePoints[i] = new Vector2(grapher.points[i].x / maxX * size.x, grapher.points[i].y / maxY * size.y);
			}
			lineRenderer.Points = linePoints;
		}
	}
}
