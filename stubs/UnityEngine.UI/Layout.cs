// Stand-in for UnityEngine.UI layout groups: they keep their settings; children are not moved.
namespace UnityEngine.UI
{
	public abstract class LayoutGroup : EventSystems.UIBehaviour { }

	public class HorizontalLayoutGroup : LayoutGroup { }

	public class GridLayoutGroup : LayoutGroup
	{
		public enum Constraint { Flexible, FixedColumnCount, FixedRowCount }

		public Vector2 cellSize = new Vector2(100, 100);
		public Vector2 spacing;
		public Constraint constraint;
		public int constraintCount = 2;
	}
}
