/*
 * Defines metric name constants and ranks them by priority, with higher numbers for the more
 * important metrics; any name not in the table ranks 0. GetPriority builds the table on first use
 * if Start has not run yet.
 */
using UnityEngine;
using System.Collections.Generic;

public class MetricsHelper : Singleton<MetricsHelper>
{
	Dictionary<string, int> priority;

	public const string RUNS_STARTED = "Runs started";
	public const string LEVELS_COMPLETED = "Levels completed";
	public const string ENEMIES_KILLED = "Enemies killed";
	public const string RUN_TIME = "Run time";
	public const string EXP_PER_RUN = "Experience gained";

	public const string DAMAGE_INFLICTED = "Damage inflicted";
	public const string DAMAGE_RECEIVED = "Damage received";
	public const string KILLED_BY = "Killed by :";

	public const string POTIONS_DRANK = "Potions drank";
	public const string HEALTH_RECOVERED = "Health recovered";

	public const string DOTS_RECEIVED = "DOTs received";
	public const string STEPPED_INTO_POISON = "Stepped into poison";
	public const string PROJECTILE_DESTROYED = "Projectiles destroyed";
	public const string BAGS_OPENED = "Bags opened";
	public const string FOOD_CHEWED = "Food chewed";
	public const string CHESTS_OPENED = "Chests opened";

	
	public int GetPriority(string name)
	{
		// Initialises lazily if called before Start.
		if (priority == null)
			Start ();
		// Names with a colon are cut to the part before it plus the colon, so "Killed by :X"
		// becomes "Killed by :" and gets the KILLED_BY priority of 870.
		if (name.Contains (":")) {
			name = name.Split (':') [0] + ":";
		}
		if (priority.ContainsKey (name)) {
			return priority [name];
		}
		return 0;
	}

	void Start ()
	{
		// Only ten of the constants get a priority here; the others, such as POTIONS_DRANK, fall
		// back to 0.
		priority = new Dictionary<string, int> ();
		priority.Add (RUNS_STARTED, 1000);
		priority.Add (LEVELS_COMPLETED, 990);
		priority.Add (RUN_TIME, 980);
		priority.Add (EXP_PER_RUN, 975);
		priority.Add (ENEMIES_KILLED, 970);
		priority.Add (DAMAGE_RECEIVED, 890);
		priority.Add (DAMAGE_INFLICTED, 880);
		priority.Add (KILLED_BY, 870);
		priority.Add (CHESTS_OPENED, 790);
		priority.Add (BAGS_OPENED, 780);


	}
}
