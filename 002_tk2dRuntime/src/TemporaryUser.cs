/*
 * Holds one shared, writable integer, OFS, set to 1,000,000,000.
 */
using UnityEngine;

public class TemporaryUser {
	public static int OFS = 1000000000;
}
