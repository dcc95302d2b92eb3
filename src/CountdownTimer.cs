using System;
using UnityEngine;

/// <summary>
/// Shows the time left as h:mm:ss and counts it down while running. TimeoutCallback runs once
/// when a running countdown reaches zero.
/// </summary>
public class CountdownTimer : MonoBehaviour
{
	[SerializeField]
	private UILabel timeLabel;

	private float restSecond;
	private bool running;

	public Action TimeoutCallback;

	public float RestSecond
	{
		get { return restSecond; }
	}

	/// <summary>
	/// Starts counting down from second.
	/// </summary>
	public void SetRestSecond(float second)
	{
		SetRestSecond(second, true);
	}

	public void SetRestSecond(float second, bool run)
	{
		restSecond = Mathf.Max(0f, second);
		running = run;
		ShowTime();
	}

	private void Update()
	{
		if (!running)
		{
			return;
		}
		restSecond = Mathf.Max(0f, restSecond - Time.deltaTime);
		running = restSecond > 0f;
		ShowTime();
		if (!running && TimeoutCallback != null)
		{
			TimeoutCallback();
		}
	}

	private void ShowTime()
	{
		int second = Mathf.CeilToInt(restSecond);
		timeLabel.text = string.Format("{0}:{1:00}:{2:00}", second / 3600, second / 60 % 60, second % 60);
	}
}
