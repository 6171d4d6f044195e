/*
 * Declares four assembly-wide static hashtables, each starting as null.
 */
using System.Collections;

internal class LookupCaches
{
	internal static Hashtable CachedValues;
	internal static Hashtable CachedNames;
	internal static Hashtable CachedIds;
	internal static Hashtable CachedFlags;
}
