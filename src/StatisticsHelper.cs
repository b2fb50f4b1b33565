/*
 * Keeps named float metrics, each holding a per-run value plus a total, a maximum and a record
 * count across saved runs, and persists the list to a binary file. Set and Update change the
 * current value and pass the metric to the achievement event. Save folds each current value into
 * the totals before writing, and Reset then zeroes the run values.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;

[Serializable]
public class Metric : IComparable<Metric> {
	public const int TYPE_DEFAULT = 0;
	public const int TYPE_COUNTING = 1;
	public const int TYPE_HIDDEN = 2;

	public string name;
	public float current;
	public float summary;
	public float max;
	/// <summary>
	/// Although private, this field is still written by BinaryFormatter, which serializes private
	/// fields, so the count survives save and load.
	/// </summary>
	private int timesRecorded;

	public int type;

	public Metric(string _name, int _type) {
		name = _name;
		type = _type;
	}

	public void Summarize() {
		timesRecorded ++;
		summary += current;
		if (current > max) {
			max = current;
		}
	}

	/// <summary>
	/// Example: runs recorded as 10, 20 and 30 give 60 / 3 = 20.
	/// </summary>
	public float GetAverage() {
		// A metric never summarized has no average yet.
		return timesRecorded == 0 ? 0 : summary / timesRecorded;
	}

	public int CompareTo(Metric compareMetric) {
		if (compareMetric == null) {
            return 1;
		}

		var priority = MetricsHelper.Instance.GetPriority(name);
		var comparePriority = MetricsHelper.Instance.GetPriority(compareMetric.name);

		// Negated so that metrics with higher priority sort first; a null argument sorts before
		// this metric.
		return -priority.CompareTo(comparePriority);
	}
}

public class StatisticsHelper : Singleton<StatisticsHelper> {
	public List<Metric> metrics;
	private string saveFile;

	public void Start() {
		metrics = new List<Metric>();

		saveFile = Application.persistentDataPath + "/statistics.drs";

		Load();
	}

	public void SetMetric(string name, float value, int type = Metric.TYPE_DEFAULT) {
		Metric m = FindMetricByNameOrCreate(name, type);
		m.current = value;

		AchievementHelper.Instance.statisticsEvent.Invoke(m);
	}

	public void UpdateMetric(string name, float value = 1, int type = Metric.TYPE_DEFAULT) {
		Metric m = FindMetricByNameOrCreate(name, type);
		m.current += value;

		AchievementHelper.Instance.statisticsEvent.Invoke(m);
	}

	public float GetMetricValue(string name, int type = Metric.TYPE_DEFAULT) {
		return FindMetricByNameOrCreate(name, type).current;
	}

	public float GetMetricAverage(string name, int type = Metric.TYPE_DEFAULT) {
		return FindMetricByNameOrCreate(name, type).GetAverage();
	}

	/// <summary>
	/// The type applies only on creation, so an existing metric keeps its type; the getters also
	/// add a metric the first time a name is read.
	/// </summary>
	private Metric FindMetricByNameOrCreate(string name, int type = Metric.TYPE_DEFAULT) {
		foreach (Metric m in metrics) {
			if (m.name == name) {
				return m;
			}
		}

		Metric newMetric = new Metric(name, type);
		metrics.Add(newMetric);

		return newMetric;
	}

	public void Reset() {
		foreach (Metric m in metrics) {
			m.current = 0;
		}
	}

	public void HardReset() {
		metrics.Clear();
	}

	public void Save(bool reset = false) {
		if (reset) {
			HardReset();
		} else {
			foreach (Metric m in metrics) {
				// Each call counts as one recording, so saving twice without Reset counts the same
				// current value twice.
				m.Summarize();
			}
		}

		var formatter = new BinaryFormatter();
		var fileStream = File.Open(saveFile, FileMode.Create);
		formatter.Serialize(fileStream, metrics);
		fileStream.Close();
	}

	public void Load() {
		if (File.Exists(saveFile)) {
			var formatter = new BinaryFormatter();
			var fileStream = File.Open(saveFile, FileMode.Open);
			// A corrupt file keeps the empty list.
			try {
				metrics = formatter.Deserialize(fileStream) as List<Metric>;
			} catch (Exception) {
			} finally {
				fileStream.Close();
			}
		}
	}
}
