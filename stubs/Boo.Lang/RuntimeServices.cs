// Stand-in for the UnityScript runtime (Boo.Lang.Runtime.RuntimeServices and
// UnityScript.Lang.UnityRuntimeServices): the dynamic helpers that converted UnityScript calls,
// done with plain .NET reflection and conversion.
using System;
using System.Collections;
using System.Reflection;

namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		const BindingFlags Members = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

		/// <summary>UnityScript arrays take negative indices from the end.</summary>
		public static int NormalizeArrayIndex(Array array, int index)
		{
			return index < 0 ? index + array.Length : index;
		}

		public static object Coerce(object value, Type toType)
		{
			if (value == null || toType.IsInstanceOfType(value)) return value;
			if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(toType))
				return Convert.ChangeType(value, toType, System.Globalization.CultureInfo.InvariantCulture);
			throw new InvalidCastException("Cannot coerce " + value.GetType() + " to " + toType);
		}

		public static object GetProperty(object target, string name)
		{
			Type type = target.GetType();
			PropertyInfo property = type.GetProperty(name, Members);
			if (property != null) return property.GetValue(target);
			FieldInfo field = type.GetField(name, Members);
			if (field != null) return field.GetValue(target);
			throw new MissingMemberException(type.Name, name);
		}

		public static object SetProperty(object target, string name, object value)
		{
			Type type = target.GetType();
			PropertyInfo property = type.GetProperty(name, Members);
			if (property != null) { property.SetValue(target, Coerce(value, property.PropertyType)); return value; }
			FieldInfo field = type.GetField(name, Members);
			if (field != null) { field.SetValue(target, Coerce(value, field.FieldType)); return value; }
			throw new MissingMemberException(type.Name, name);
		}

		public static string op_Addition(string left, string right) { return left + right; }
		public static string op_Addition(string left, object right) { return left + right; }

		/// <summary>UnityScript's ==: numbers compare by value whatever their boxed type.</summary>
		public static bool EqualityOperator(object left, object right)
		{
			if (left == null) return right == null || right.Equals(null);
			if (right == null) return left.Equals(null);
			if (IsNumber(left) && IsNumber(right)) return Convert.ToDouble(left) == Convert.ToDouble(right);
			return left.Equals(right);
		}

		public static int UnboxInt32(object value)
		{
			return Convert.ToInt32(value);
		}

		static bool IsNumber(object value)
		{
			TypeCode code = Type.GetTypeCode(value.GetType());
			return code >= TypeCode.SByte && code <= TypeCode.Decimal;
		}
	}
}

namespace UnityScript.Lang
{
	public static class UnityRuntimeServices
	{
		public static IEnumerator GetEnumerator(object collection)
		{
			return ((IEnumerable)collection).GetEnumerator();
		}

		/// <summary>UnityScript writes a changed loop variable back; .NET enumerators need nothing.</summary>
		public static void Update(IEnumerator iterator, object newValue)
		{
		}

		public static object Invoke(object target, string name, object[] args, Type scriptBaseType)
		{
			foreach (MethodInfo method in target.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)) {
				if (method.Name != name || method.IsGenericMethod) continue;
				ParameterInfo[] parameters = method.GetParameters();
				if (parameters.Length != args.Length) continue;
				bool fits = true;
				for (int i = 0; i < args.Length; i++)
					if (args[i] != null && !parameters[i].ParameterType.IsInstanceOfType(args[i])) fits = false;
				if (fits) return method.Invoke(target, args);
			}
			throw new MissingMethodException(target.GetType().Name, name);
		}
	}
}
