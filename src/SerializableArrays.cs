/*
 * Wraps lists in serializable classes whose indexers grow the list on demand, so saved arrays
 * accept indices beyond what was stored. Reading or writing index n when Count is n or less first
 * appends entries up to n. The int and bool versions pad with their serialized def, and the
 * LevelAndValue version pads with new objects.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class SerializableArrays {
}


[Serializable]
public class SerializableLevelAndValueArray : ISerializationCallbackReceiver {
	public List<LevelAndValue> list;
	[SerializeField] public String asString;
	
	public int Count {
		get { return list.Count; }
	}
	
	public int Length {
		get { return list.Count; }
	}
	
	public void OnBeforeSerialize() {
	}

	public void OnAfterDeserialize() {
	}
	
	public LevelAndValue this[int index] {
		get {
			if (index >= list.Count) {
				ResizeList(index);
			}
			return list[index];
		}
		set {
			if (index >= list.Count) {
				ResizeList(index);
			}
			list[index] = value;
		}
	}

	/// <summary>
	/// Pads up to newIndex inclusive: Count 3 and index 5 give 5 - 3 + 1 = 3 new entries, for a
	/// Count of 6. The indexer calls this only when newIndex &gt;= Count, so the amount is at least
	/// 1.
	/// </summary>
	void ResizeList(int newIndex) {
		int addToAmount = newIndex - this.list.Count + 1;
		if (addToAmount < 1) {
			Debug.LogError("ResizeList trying to add strange amount " + addToAmount);
			return;
		}
		
		for (int i = 0; i < addToAmount; i++)
		{
			list.Add(new LevelAndValue());
		}
	}
}


[Serializable]
public class SerializableIntArray {
	/// <summary>
	/// Fill value for grown slots. It is serialized, so it is kept across save and load.
	/// </summary>
	[SerializeField] public int def;
	[SerializeField] public List<int> list = new List<int>();

	public SerializableIntArray() {}
	
	public SerializableIntArray (int _default) {
		this.def = _default;
	}

	public int Count {
		get { return list.Count; }
	}
	
	public int Length {
		get { return list.Count; }
	}
	
	/// <summary>
	/// Even a read can lengthen the list. A negative index skips the resize and reaches List, which
	/// throws.
	/// </summary>
	public int this[int index] {
		get {
			if (index >= list.Count) {
				ResizeList(index);
			}
			return list[index];
		}
		set {
			if (index >= list.Count) {
				ResizeList(index);
			}
			list[index] = value;
		}
	}

	void ResizeList(int newIndex) {
		int addToAmount = newIndex - this.list.Count + 1;
		if (addToAmount < 1) {
			Debug.LogError("ResizeList trying to add strange amount " + addToAmount);
			return;
		}
		
		for (int i = 0; i < addToAmount; i++)
		{
			list.Add(def);
		}
	}
}

[Serializable]
public class SerializableBoolArray {
	[SerializeField] public bool def;
	[SerializeField] public List<bool> list = new List<bool>();

	public SerializableBoolArray() {}
	public SerializableBoolArray (bool _default) {
		this.def = _default;
	}

	public int Count {
		get { return list.Count; }
	}
	
	public int Length {
		get { return list.Count; }
	}
	
	public bool this[int index] {
		get {
			if (index >= list.Count) {
				ResizeList(index);
			}
			return list[index];
		}
		set {
			if (index >= list.Count) {
				ResizeList(index);
			}
			list[index] = value;
		}
	}

	void ResizeList(int newIndex) {
		int addToAmount = newIndex - this.list.Count + 1;
		if (addToAmount < 1) {
			Debug.LogError("ResizeList trying to add strange amount " + addToAmount);
			return;
		}
		
		for (int i = 0; i < addToAmount; i++)
		{
			list.Add(def);
		}
	}
}
