// Stand-in for the UnityScript.Lang runtime assembly that Unity 3 ships for scripts converted
// from UnityScript: UnityRuntimeServices.Update, what `for (x in list) { x.field = v; }` compiles
// to after the loop value is changed. It writes a changed value type back into the enumerated
// list; the game's one call walks a Transform's children, which are objects already changed in
// place, so there is nothing to write back.
using System.Collections;

namespace UnityScript.Lang
{
	public static class UnityRuntimeServices
	{
		public static void Update(IEnumerator e, object newValue)
		{
		}
	}
}
