/*
 * A UI Image whose rectangle is rebuilt in play mode as a numVertsX by numVertsY grid whose
 * vertices move on sine and cosine waves over time. Update forces a mesh rebuild every frame.
 * OnPopulateMesh lets the base Image build its quad, records that quad's position and UV bounds
 * once and builds the grid from them, then replaces the mesh with the displaced grid. Outside play
 * mode the plain Image mesh is kept.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FlagImage : Image {
	[SerializeField]
	public int numVertsX = 6;
	[SerializeField]
	public int numVertsY = 6;

	[SerializeField]
	public float speedX = 5f;
	[SerializeField]
	public float speedY = 5f;
	[SerializeField]
	public float waveLengthX = 1f;
	[SerializeField]
	public float waveLengthY = 1f;
	[SerializeField]
	public float amplitudeX = 2f;
	[SerializeField]
	public float amplitudeY = 3f;
	[SerializeField]
	public float offsetScale;

	private float minX = 0f;
	private float maxX = 0f;
	private float minY = 0f;
	private float maxY = 0f;

	private float minU = 0f;
	private float maxU = 0f;
	private float minV = 0f;
	private float maxV = 0f;

	/// <summary>
	/// Guards the one-time grid build. It is never reset, so later changes to the rect, sprite or
	/// grid counts do not reach the grid.
	/// </summary>
	private bool firstTime = true;

	private List<UIVertex> originalVerts = new List<UIVertex>();

	private List<Vector3> gridVerts;
	private List<int> gridIndices;
	private List<Vector2> gridUvs;

	void Update () {
		UpdateGeometry();
	}

	// ===============================
	private void FirstTime (VertexHelper vh) {
		originalVerts = new List<UIVertex>();
		vh.GetUIVertexStream (originalVerts);

		// Bounds start at opposite extremes so that the first vertex sets both the min and the
		// max.
		minU = 999999f;
		maxU = -999999f;
		minV = 999999f;
		maxV = -999999f;
		minX = 999999f;
		maxX = -999999f;
		minY = 999999f;
		maxY = -999999f;

		foreach (UIVertex v in originalVerts) {
			UIVertex vertex = v;

			if (vertex.position.x > maxX) {
				maxX = vertex.position.x;
			}
			if (vertex.position.x < minX) {
				minX = vertex.position.x;
			}
			if (vertex.position.y > maxY) {
				maxY = vertex.position.y;
			}
			if (vertex.position.y < minY) {
				minY = vertex.position.y;
			}
			if (vertex.uv0.x > maxU) {
				maxU = vertex.uv0.x;
			}
			if (vertex.uv0.x < minU) {
				minU = vertex.uv0.x;
			}
			if (vertex.uv0.y > maxV) {
				maxV = vertex.uv0.y;
			}
			if (vertex.uv0.y < minV) {
				minV = vertex.uv0.y;
			}
		}

		gridVerts = new List<Vector3> ();
		gridIndices = new List<int> ();
		gridUvs = new List<Vector2> ();

		// Grid vertex (i, j) is stored at j * numVertsX + i. Its position and UV each come from
		// TNUtils.ScaleTo over the matching bounds and index range.
		for (int j = 0; j < numVertsY; ++j) {
			for (int i = 0; i < numVertsX; ++i) {
				float x = TNUtils.ScaleTo (minX, maxX, 0, numVertsX - 1, i);
				float y = TNUtils.ScaleTo (minY, maxY, 0, numVertsY - 1, j);

				Vector3 v = new Vector3 (x, y, 0f);
				gridVerts.Add (v);

				float u = TNUtils.ScaleTo (minU, maxU, 0, numVertsX - 1, i);
				float v2 = TNUtils.ScaleTo (minV, maxV, 0, numVertsY - 1, j);

				Vector2 uv = new Vector2 (u, v2);
				gridUvs.Add (uv);
			}
		}

		// Each cell gets two triangles; with numVertsX = 6, cell (0,0) gives indices 0,1,6 and
		// 1,7,6. Fewer than two vertices along either axis produces no triangles.
		for (int j = 0; j < numVertsY - 1; j++) {
			for (int i = 0; i < numVertsX - 1; i++) {
				gridIndices.Add (CalcVertIndex (i, j));
				gridIndices.Add (CalcVertIndex (i + 1,	j));
				gridIndices.Add (CalcVertIndex (i, j + 1));

				gridIndices.Add (CalcVertIndex (i + 1, j));
				gridIndices.Add (CalcVertIndex (i + 1, j + 1));
				gridIndices.Add (CalcVertIndex (i, j + 1));
			}
		}
	}

	// ===============================
	private int CalcVertIndex (int x, int y) {
		return (((y * numVertsX) + x));
	}

	// ===============================
	protected override void OnPopulateMesh (VertexHelper vh) {
		base.OnPopulateMesh (vh);

		if (Application.isPlaying == false) {
			return;
		}

		// The grid is captured on the first populate, while the base mesh is still the plain quad,
		// and it must exist before DoFlagWave runs.
		if (firstTime == true) {
			FirstTime (vh);
			firstTime = false;
		}

		DoFlagWave (vh);
	}

	// ===============================
	private void DoFlagWave (VertexHelper vh) {
		List<UIVertex> verts = new List<UIVertex> ();
		float fTimeSinceStart = Time.timeSinceLevelLoad;

		for (int j = 0; j < numVertsY; ++j) {
			for (int i = 0; i < numVertsX; ++i) {
				// The first original vertex serves as the template for colour and the other
				// attributes, so the base quad must have produced at least one vertex.
				UIVertex vertex = originalVerts[0];

				int vertIndex = CalcVertIndex (i, j);

				// The horizontal offset depends on row j and uses the Y-named settings, while the
				// vertical offset depends on column i and uses the X-named ones. As a result, rows
				// sway sideways and columns bob.
				float xOffset = Mathf.Sin ((fTimeSinceStart + (waveLengthY * j)) * speedY) * amplitudeY;
				float yOffset = Mathf.Cos ((fTimeSinceStart + (waveLengthX * i)) * speedX) * amplitudeX;

				vertex.position = gridVerts [vertIndex] + new Vector3 (xOffset, yOffset, 0);
				vertex.uv0	= gridUvs [vertIndex];

				verts.Add (vertex);
			}
		}

		vh.Clear ();
		vh.AddUIVertexStream (verts, gridIndices);
	}

	// ===============================
	private void DoRandomShuffleVerts (VertexHelper vh) {
		List<UIVertex> verts = new List<UIVertex> ();

		for (int i = 0; i < gridVerts.Count; ++i) {
			UIVertex vertex = originalVerts[0];

			float SEG = 10f;
			Vector3 v = new Vector3 (TNRandom.RandBetweenFloat (-SEG, SEG), TNRandom.RandBetweenFloat (-SEG, SEG), 0f);
			vertex.position = gridVerts [i] + v;
			vertex.uv0	= gridUvs [i];

			verts.Add (vertex);
		}

		vh.Clear ();
		vh.AddUIVertexStream (verts, gridIndices);
	}
}
