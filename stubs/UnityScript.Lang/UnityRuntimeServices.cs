// Stand-in for the UnityScript.Lang runtime assembly that Unity 3 ships for scripts converted
// from UnityScript: UnityRuntimeServices.Update, what `for (x in list) { x.field = v; }` compiles
// to after the loop value is changed. It writes the value back into the slot the enumerator is
// on, which matters only when the element is a struct held by value in a list that can be
// written (a UnityScript Array). For any other enumerator, such as a Transform's children
// (reference types, already changed in place), it does nothing.
using System.Collections;

namespace UnityScript.Lang
{
	public static class UnityRuntimeServices
	{
		public static void Update(IEnumerator e, object newValue)
		{
			IUpdateableEnumerator updateable = e as IUpdateableEnumerator;
			if (updateable != null)
				updateable.Update(newValue);
		}
	}
}
