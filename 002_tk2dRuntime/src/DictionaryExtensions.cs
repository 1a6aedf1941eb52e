/*
 * Copies every pair of a generic Dictionary into a new Hashtable and leaves the source unchanged.
 */
using System.Collections;
using System.Collections.Generic;

public static class DictionaryExtensions
{
	public static Hashtable ToHashtable<TKey, TValue>(this Dictionary<TKey, TValue> self) {
		var hash = new Hashtable();
		foreach( var pair in self ) {
			hash[pair.Key] = pair.Value;
		}
		return hash;
	}
}
