/*
 * Achievements load their saved progress from the shared helper at Start and, while still short of
 * target, subscribe to its statistics event. A metric whose name is in the subclass's list goes to
 * ProcessEvent, which calls UpdateProgress. That saves the new total and, once target is reached,
 * unsubscribes.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public abstract class Achievement : MonoBehaviour
{
	protected List<string> eventsOfInterest;
	public string displayName;
	public string description;
	public int progress;
	public int target;

	protected abstract string[] GetEventsOfInterest();
	protected abstract void ProcessEvent(Metric metric);

	protected void Start()
	{
		AchievementRecord record = Singleton<AchievementHelper>.Instance.GetAchievementRecord(displayName);
        	if (record != null)
        	{
            		progress = record.progress;
        	}

		// An achievement already at or past target never subscribes, so eventsOfInterest stays
		// null and RegisterEvent is never reached.
		if(progress < target)
		{
			Singleton<AchievementHelper>.Instance.statisticsEvent.AddListener(RegisterEvent);
			eventsOfInterest = new List<string>(GetEventsOfInterest());
		}
    	}

	protected void RegisterEvent(Metric metric)
	{
		if(eventsOfInterest.Contains(metric.name))
		{
			ProcessEvent(metric);
		}
	}

	protected void UpdateProgress(int value)
	{
		progress += value;
		Singleton<AchievementHelper>.Instance.UpdateRecord(displayName, progress);
		if(progress >= target)
		{
			Achieve();
		}
	}

    	protected void Achieve()
    	{
        	Debug.Log("Achievement \"" + displayName + "\" achieved!");

		// no need to listen anymore
		Singleton<AchievementHelper>.Instance.statisticsEvent.RemoveListener(RegisterEvent);
    	}
}
