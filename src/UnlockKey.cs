/*
 * Names unlockable cars and tracks, numbered from zero in order.
 */
using UnityEngine;

public enum UnlockKey
{
	Unlock_Car1,
	Unlock_Car2,
	Unlock_Car3,
	Unlock_Car4,
	Unlock_Car5,
	Unlock_Car6,
	Unlock_Car7,
	Unlock_Car8,
	Unlock_Car9,
	Unlock_Car10,
	Unlock_Car11,
	Unlock_Track1,
	Unlock_Track2,
	Unlock_Track3,
	Unlock_Track4,
	Unlock_Track5,
	Unlock_Track6,
	Unlock_Track7,
	Unlock_Track8,
	/// <summary>
	/// Last member, value 19, following the eight tracks.
	/// </summary>
	Unlock_None
}
