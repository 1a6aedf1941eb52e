/*
 * Make returns a new random GUID as hyphenated text in 8-4-4-4-12 hex digits.
 */
using System;

public class UUID {
	public static string Make() {
		return Guid.NewGuid().ToString();
	}
}
