using UnityEngine;

[System.Serializable]
public class AchievementRecord
{
    public string name;
    public int progress;

    /// <summary>
    /// Progress is not set here, so new records start at zero.
    /// </summary>
    public AchievementRecord(string _name)
    {
        this.name = _name;
    }
}
