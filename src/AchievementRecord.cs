using System;

/// <summary>
/// Serialized by AchievementHelper as a name string followed by an Int32 progress.
/// </summary>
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
