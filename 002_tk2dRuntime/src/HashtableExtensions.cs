/*
 * Converts a Hashtable to a string Dictionary by calling ToString on each key and value; a null
 * value throws.
 */
using System.Collections;
using System.Collections.Generic;

public static class HashtableExtensions
{
	// Hashtable を Dictionary に変換.
	public static Dictionary<string, string> ToDictionary(this Hashtable self) {
		var dic = new Dictionary<string, string>();
		foreach( DictionaryEntry entry in self ) {
			dic[entry.Key.ToString()] = entry.Value.ToString();
		}
		return dic;
	}
}
