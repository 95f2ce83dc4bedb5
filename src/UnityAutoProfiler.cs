using System;
using System.Diagnostics;
using UnityEngine;

/// <summary>
/// Times the block of a using statement and logs it as "Profile name: 12 ms". In the editor only
/// calls marked profileCallInEditor are timed.
/// </summary>
public class UnityAutoProfiler : IDisposable
{
	private readonly string name;
	private readonly Stopwatch stopwatch;

	public UnityAutoProfiler(string name, bool profileCallInEditor = false)
	{
		this.name = name;
		if (!Application.isEditor || profileCallInEditor)
			stopwatch = Stopwatch.StartNew();
	}

	public void Dispose()
	{
		if (stopwatch == null)
			return;
		stopwatch.Stop();
		UnityEngine.Debug.Log("Profile " + name + ": " + stopwatch.ElapsedMilliseconds + " ms");
	}
}
