/*
 * Times named code sections with Stopwatch and keeps the last, total and maximum time and the
 * count per name in static tables, so every instance of the component shares one set of results.
 * Begin creates an entry on first use and restarts its watch, End stops it and folds in the
 * reading, and Text lists the entries in order of their first Begin.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using UnityEngine;

/// <summary>
/// コード区間の処理時間の計測. Begin(name) と End(name) で囲んだ区間の時間を集め、
/// Text で一覧にする (CMNDebugDisp が表示する).
/// </summary>
public class CMNCodeProfiler : MonoBehaviour
{
	/// <summary>
	/// 1 区間の計測値.
	/// </summary>
	private class Sample
	{
		public Stopwatch watch = new Stopwatch();
		public double lastMs;
		public double totalMs;
		public double maxMs;
		public int count;
	}

	// 区間名と計測値 (登録順)
	private static Dictionary<string, Sample> s_Samples = new Dictionary<string, Sample>();
	private static List<string> s_Order = new List<string>();

	/// <summary>
	/// 区間の計測を始める.
	/// </summary>
	public static void Begin(string name)
	{
		Sample sample;
		if (!s_Samples.TryGetValue(name, out sample))
		{
			sample = new Sample();
			s_Samples.Add(name, sample);
			s_Order.Add(name);
		}
		// Restart zeroes the watch, so a second Begin before End discards the earlier unfinished
		// run.
		sample.watch.Restart();
	}

	/// <summary>
	/// 区間の計測を終える. Begin していない区間は無視する.
	/// </summary>
	public static void End(string name)
	{
		Sample sample;
		// A watch that is not running was never begun or was already ended, so the count is not
		// bumped twice.
		if (!s_Samples.TryGetValue(name, out sample) || !sample.watch.IsRunning)
		{
			return;
		}
		sample.watch.Stop();
		double ms = sample.watch.Elapsed.TotalMilliseconds;
		sample.lastMs = ms;
		sample.totalMs += ms;
		sample.count++;
		if (ms > sample.maxMs)
		{
			sample.maxMs = ms;
		}
	}

	/// <summary>
	/// 区間ごとに「名前: 直近 / 平均 / 最大 (ms) 回数」を 1 行ずつ並べた文字列.
	/// </summary>
	public string Text
	{
		get
		{
			StringBuilder sb = new StringBuilder();
			foreach (string name in s_Order)
			{
				Sample s = s_Samples[name];
				// Sections begun but never ended are skipped, which also keeps the average from
				// dividing by zero; readings of 2 and 4 ms print 4.00 / 3.00 / 4.00 ms (2).
				if (s.count == 0)
				{
					continue;
				}
				sb.Append(name).Append(": ")
					.Append(s.lastMs.ToString("0.00")).Append(" / ")
					.Append((s.totalMs / s.count).ToString("0.00")).Append(" / ")
					.Append(s.maxMs.ToString("0.00")).Append(" ms (")
					.Append(s.count).Append(")\n");
			}
			return sb.ToString();
		}
	}
}
