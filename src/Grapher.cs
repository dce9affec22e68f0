using System.Collections.Generic;
using UnityEngine;

namespace Grapher
{
	// the points of one graph, x along, y up
	public class Grapher
	{
		public List<Vector2> points;

		public void Init()
		{
			points = new List<Vector2>();
		}

		public void Add(float x, int y)
		{
			points.Add(new Vector2(x, y));
		}
	}
}
