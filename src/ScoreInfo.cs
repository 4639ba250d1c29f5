/*
 * Holds one user's name and score as a simple pair.
 */
using UnityEngine;

class ScoreInfo {
    public string userName;
    public long userScore;

	public ScoreInfo (string nameToSet, long scoreToSet)
	{
		userName = nameToSet;
		userScore = scoreToSet;
	}
}
