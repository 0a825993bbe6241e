// Stand-in for the EasyAnalytics plug-in (an analytics service). There is no service to send to, so it
// records what it is sent in Sent and logs it.
using System.Collections.Generic;
using UnityEngine;

public class EasyAnalytics
{
	public enum CustomDimensions
	{
		Difficulty,
		GameType,
		Landscape,
		Language,
		Quality,
		Zoom,
	}

	public enum CustomMetrics
	{
		LevelTime,
		IngameTime,
		SurvivalLevelsBeaten,
		SurvivalBossesBeaten,
		BossbattleBossesBeaten,
	}

	static EasyAnalytics mInstance;

	public static EasyAnalytics Instance
	{
		get
		{
			if (mInstance == null) mInstance = new EasyAnalytics();
			return mInstance;
		}
	}

	// Everything sent, oldest first, e.g. "view /menu" or "event gameplay/stage clear//0".
	public List<string> Sent = new List<string>();

	Dictionary<CustomMetrics, float> timerStarts = new Dictionary<CustomMetrics, float>();

	public void sendView(string view)
	{
		Record("view " + view);
	}

	public void sendEventWith(string category, string action, string label, long value)
	{
		Record("event " + category + "/" + action + "/" + label + "/" + value);
	}

	public void setCustomDimension(CustomDimensions dimension, string value)
	{
		Record("dimension " + dimension + " = " + value);
	}

	public void setCustomMetric(CustomMetrics metric, float value)
	{
		Record("metric " + metric + " = " + value);
	}

	public void StartTimer(CustomMetrics metric)
	{
		timerStarts[metric] = Time.time;
		Record("timer " + metric + " started");
	}

	// Sends the game seconds since StartTimer as the metric's value (0 if it was not started).
	public void StopTimer(CustomMetrics metric)
	{
		float start;
		float seconds = timerStarts.TryGetValue(metric, out start) ? Time.time - start : 0f;
		timerStarts.Remove(metric);
		setCustomMetric(metric, seconds);
	}

	public void setStartSession(bool start)
	{
		Record("session " + (start ? "start" : "end"));
	}

	void Record(string entry)
	{
		Sent.Add(entry);
		Debug.Log("EasyAnalytics: " + entry);
	}
}
