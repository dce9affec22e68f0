// Stand-in for Advanced Inspector: the editor's attributes and help items, as plain types with no effect at run time.
using System;

namespace AdvancedInspector
{
	public delegate void GenericEventHandler();

	public interface IDataChanged
	{
		event GenericEventHandler OnDataChanged;
		void DataChanged();
	}

	public enum HelpType { None, Info, Warning, Error }

	public class HelpItem
	{
		public HelpType type;
		public string message;

		public HelpItem(HelpType type, string message) { this.type = type; this.message = message; }
	}

	[AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
	public class GroupAttribute : Attribute { public GroupAttribute(string name) { } }

	[AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
	public class InspectAttribute : Attribute
	{
		public InspectAttribute() { }
		public InspectAttribute(int priority) { }
		public InspectAttribute(string methodName) { }
	}

	public class ReadOnlyAttribute : Attribute { }
	public class DisplayAsParentAttribute : Attribute { }
	public class ExpandableAttribute : Attribute { public ExpandableAttribute(bool expandable) { } }
	public class CollectionAttribute : Attribute { public CollectionAttribute(int size) { } }
	public class HelpAttribute : Attribute { public HelpAttribute(string methodName) { } }
	public class TabAttribute : Attribute { public TabAttribute(object tab) { } }
	public class SpacingAttribute : Attribute { public SpacingAttribute(int before, int after) { } }
	public class DescriptorAttribute : Attribute { public DescriptorAttribute(string name, string description) { } }
}
