// Stand-in for the Boo.Lang runtime assembly that Unity 3 ships for scripts converted from
// UnityScript. Only the members the game calls: string concatenation (op_Addition) and Boo's
// equality (EqualityOperator).
using System;

namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		// Boo's string + anything: the other side as text, null as "" (String.Concat does both).
		public static string op_Addition(string lhs, string rhs)
		{
			return string.Concat(lhs, rhs);
		}

		public static string op_Addition(string lhs, object rhs)
		{
			return string.Concat(lhs, rhs);
		}

		public static string op_Addition(object lhs, string rhs)
		{
			return string.Concat(lhs, rhs);
		}

		// Boo's ==: the same object or both null; a null side asks the other side's Equals(null)
		// (so an engine object that counts as null compares equal to null); else Equals. The game
		// compares only with null.
		public static bool EqualityOperator(object lhs, object rhs)
		{
			if (lhs == rhs)
				return true;
			if (lhs == null)
				return rhs.Equals(null);
			if (rhs == null)
				return lhs.Equals(null);
			return lhs.Equals(rhs);
		}
	}
}
