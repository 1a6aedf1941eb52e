// Stand-in for the Unity engine (UnityEngine.dll): the UnityScript runtime's UnityScript.Lang (shipped with the
// engine): the dynamic Array and the compiler's `.length` helper that decompiled UnityScript code calls.
using System;
using System.Collections;

namespace UnityScript.Lang
{
	public class Array
	{
		readonly ArrayList m_Items;

		// An array of `capacity` empty (null) elements.
		public Array(int capacity)
		{
			m_Items = new ArrayList(capacity);
			for (int i = 0; i < capacity; i++) m_Items.Add(null);
		}

		// A built-in array of the given element type; empty elements become the type's default value.
		public System.Array ToBuiltin(Type type)
		{
			System.Array a = System.Array.CreateInstance(type, m_Items.Count);
			for (int i = 0; i < m_Items.Count; i++)
				if (m_Items[i] != null) a.SetValue(Convert.ChangeType(m_Items[i], type), i);
			return a;
		}
	}

	public static class Extensions
	{
		public static int get_length(System.Array a) { return a.Length; }
	}
}
