/*
 * Holds fixed build flags, the version string and a build timestamp that callers read through a
 * getter.
 */
using UnityEngine;

public class RR_BUILD_CONST 
{
	
	public const bool CHEAT = false;
	public const bool DEBUG = false;

	public const int  BUILD_REVISION = -1;
	public const string GAME_VERSION = "1.6.1";

	private static System.DateTime sBuildDate = new System.DateTime(2014,7,17,9,44,27);
	/// <summary>
	/// Exposes only a getter, so code outside this class cannot replace the stored timestamp.
	/// </summary>
	public static System.DateTime BUILD_DATE { 
		get{ return sBuildDate; }
	}
}
