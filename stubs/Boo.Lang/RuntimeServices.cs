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
		// (so an engine object that counts as null compares equal to null); numbers by value
		// across numeric types (1 == 1.0f, 2L == 2); arrays element by element; else Equals.
		public static bool EqualityOperator(object lhs, object rhs)
		{
			if (lhs == rhs)
				return true;
			if (lhs == null)
				return rhs.Equals(null);
			if (rhs == null)
				return lhs.Equals(null);

			TypeCode lhsCode = Type.GetTypeCode(lhs.GetType());
			TypeCode rhsCode = Type.GetTypeCode(rhs.GetType());
			if (IsNumeric(lhsCode) && IsNumeric(rhsCode))
				return NumbersEqual(lhs, lhsCode, rhs, rhsCode);

			Array lhsArray = lhs as Array;
			Array rhsArray = rhs as Array;
			if (lhsArray != null && rhsArray != null)
				return ArraysEqual(lhsArray, rhsArray);

			return lhs.Equals(rhs) || rhs.Equals(lhs);
		}

		private static bool IsNumeric(TypeCode code)
		{
			switch (code)
			{
				case TypeCode.SByte:
				case TypeCode.Byte:
				case TypeCode.Int16:
				case TypeCode.UInt16:
				case TypeCode.Int32:
				case TypeCode.UInt32:
				case TypeCode.Int64:
				case TypeCode.UInt64:
				case TypeCode.Single:
				case TypeCode.Double:
				case TypeCode.Decimal:
					return true;
			}
			return false;
		}

		private static bool IsFloating(TypeCode code)
		{
			return code == TypeCode.Single || code == TypeCode.Double;
		}

		private static bool NumbersEqual(object lhs, TypeCode lhsCode, object rhs, TypeCode rhsCode)
		{
			// A float or double on either side: compare as double (a float widens exactly).
			if (IsFloating(lhsCode) || IsFloating(rhsCode))
				return Convert.ToDouble(lhs) == Convert.ToDouble(rhs);
			// Integers and decimals all fit a decimal exactly.
			return Convert.ToDecimal(lhs) == Convert.ToDecimal(rhs);
		}

		private static bool ArraysEqual(Array lhs, Array rhs)
		{
			if (lhs.Rank != 1 || rhs.Rank != 1)
				return lhs.Equals(rhs);
			if (lhs.Length != rhs.Length)
				return false;
			for (int i = 0; i < lhs.Length; i++)
			{
				if (!EqualityOperator(lhs.GetValue(i), rhs.GetValue(i)))
					return false;
			}
			return true;
		}
	}
}
