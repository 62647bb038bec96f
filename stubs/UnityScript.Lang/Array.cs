// Stand-in for the UnityScript.Lang runtime assembly that Unity 3 ships for scripts converted
// from UnityScript: its Array, a growable list of objects. Only the members the game calls.
using System.Collections;

namespace UnityScript.Lang
{
	public class Array
	{
		private ArrayList items = new ArrayList();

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
	}
}
