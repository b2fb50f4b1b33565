/// <summary>
/// Adds one to progress for each metric named "Enemies killed".
/// </summary>
public class FirstBloodAchievement : Achievement
{
    protected override string[] GetEventsOfInterest()
    {
	    return new string[] {
		    "Enemies killed"
    	};
    }

    protected override void ProcessEvent(Metric metric)
    {
    	UpdateProgress(1);
    }
}
