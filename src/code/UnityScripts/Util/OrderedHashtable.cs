using System;
using System.Collections;
using System.Runtime.Serialization;

// A plist dictionary: a Hashtable whose keys, values and entries come in the order the file gives them (the
// store's screens fill their tabs in that order, as the engine the data was written for enumerates them).
[Serializable]
public class OrderedHashtable : Hashtable
{
	private readonly ArrayList m_keys = new ArrayList();

	public OrderedHashtable()
	{
	}

	protected OrderedHashtable(SerializationInfo info, StreamingContext context) : base(info, context)
	{
	}

	// The keys in their order (after a deserialization, which keeps no order, the table's own).
	private ArrayList OrderedKeys
	{
		get
		{
			if (m_keys.Count != base.Count)
			{
				m_keys.Clear();
				m_keys.AddRange(base.Keys);
			}
			return m_keys;
		}
	}

	public override object this[object key]
	{
		get { return base[key]; }
		set
		{
			if (!base.ContainsKey(key))
				OrderedKeys.Add(key);
			base[key] = value;
		}
	}

	public override void Add(object key, object value)
	{
		ArrayList keys = OrderedKeys;
		base.Add(key, value);
		keys.Add(key);
	}

	public override void Remove(object key)
	{
		if (base.ContainsKey(key))
			OrderedKeys.Remove(key);
		base.Remove(key);
	}

	public override void Clear()
	{
		base.Clear();
		m_keys.Clear();
	}

	public override ICollection Keys
	{
		get { return new ArrayList(OrderedKeys); }
	}

	public override ICollection Values
	{
		get
		{
			ArrayList values = new ArrayList();
			foreach (object key in OrderedKeys)
				values.Add(base[key]);
			return values;
		}
	}

	public override IDictionaryEnumerator GetEnumerator()
	{
		ArrayList entries = new ArrayList();
		foreach (object key in OrderedKeys)
			entries.Add(new DictionaryEntry(key, base[key]));
		return new Enumerator(entries);
	}

	public override object Clone()
	{
		OrderedHashtable copy = new OrderedHashtable();
		foreach (object key in OrderedKeys)
			copy.Add(key, base[key]);
		return copy;
	}

	private sealed class Enumerator : IDictionaryEnumerator
	{
		private readonly ArrayList m_entries;
		private int m_index = -1;

		public Enumerator(ArrayList entries)
		{
			m_entries = entries;
		}

		public DictionaryEntry Entry { get { return (DictionaryEntry)m_entries[m_index]; } }
		public object Key { get { return Entry.Key; } }
		public object Value { get { return Entry.Value; } }
		public object Current { get { return Entry; } }
		public bool MoveNext() { return ++m_index < m_entries.Count; }
		public void Reset() { m_index = -1; }
	}
}
