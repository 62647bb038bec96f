// Stand-in for the UnityScript.Lang runtime assembly that Unity 3 ships for scripts converted
// from UnityScript: its Array, a growable list of objects. Only the members the game calls,
// plus enumeration (whose enumerator UnityRuntimeServices.Update can write back through).
using System;
using System.Collections;

namespace UnityScript.Lang
{
	public class Array : IEnumerable
	{
		private ArrayList items = new ArrayList();

		public Array()
		{
		}

		// The number of elements.
		public int length
		{
			get { return items.Count; }
		}

		// An index outside 0..length-1 throws ArgumentOutOfRangeException.
		public object this[int index]
		{
			get { return items[index]; }
			set { items[index] = value; }
		}

		public void Add(object value)
		{
			items.Add(value);
		}

		// Adds at the end and returns the new length.
		public int Push(object value)
		{
			items.Add(value);
			return items.Count;
		}

		public void RemoveAt(int index)
		{
			items.RemoveAt(index);
		}

		public void Clear()
		{
			items.Clear();
		}

		public IEnumerator GetEnumerator()
		{
			return new Enumerator(items);
		}

		// Walks the elements; Update replaces the current one (UnityScript's write-back of a
		// changed loop value).
		private class Enumerator : IEnumerator, IUpdateableEnumerator
		{
			private ArrayList list;
			private int index = -1;

			public Enumerator(ArrayList list)
			{
				this.list = list;
			}

			public object Current
			{
				get { return list[index]; }
			}

			public bool MoveNext()
			{
				index++;
				return index < list.Count;
			}

			public void Reset()
			{
				index = -1;
			}

			public void Update(object newValue)
			{
				list[index] = newValue;
			}
		}
	}

	// An enumerator whose current element can be replaced.
	internal interface IUpdateableEnumerator
	{
		void Update(object newValue);
	}
}
