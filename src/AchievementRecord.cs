/*
 * A serializable pair of achievement name and progress value, as stored by AchievementHelper.
 */
using System;

[Serializable]
public class AchievementRecord
{
	public string name;
	public int progress;

	public AchievementRecord (string name)
	{
		this.name = name;
	}
}
