using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Sends a WWW up to a number of times, each try limited to a timeout in real seconds. After the
/// run, GetResult tells how the last try ended.
/// </summary>
public static class RequestExtension
{
	public enum Result
	{
		OK,
		Timeout,
		Error,
	}

	public static IEnumerator WithTimoutAndTries(Func<WWW> sendRequest, float timeout, int tries)
	{
		return new Tries(sendRequest, timeout, tries);
	}

	public static Result GetResult(IEnumerator tries)
	{
		return ((Tries)tries).result;
	}

	private sealed class Tries : IEnumerator
	{
		public Result result = Result.Error;
		private readonly IEnumerator run;

		public Tries(Func<WWW> sendRequest, float timeout, int tries)
		{
			run = Run(sendRequest, timeout, tries);
		}

		private IEnumerator Run(Func<WWW> sendRequest, float timeout, int tries)
		{
			for (int i = 0; i < tries; i++)
			{
				WWW www = sendRequest();
				float start = Time.realtimeSinceStartup;
				while (!www.isDone && Time.realtimeSinceStartup - start < timeout)
				{
					yield return null;
				}
				if (!www.isDone)
				{
					result = Result.Timeout;
					continue;
				}
				result = string.IsNullOrEmpty(www.error) ? Result.OK : Result.Error;
				if (result == Result.OK)
				{
					yield break;
				}
			}
		}

		public object Current { get { return run.Current; } }

		public bool MoveNext()
		{
			return run.MoveNext();
		}

		public void Reset()
		{
		}
	}
}
