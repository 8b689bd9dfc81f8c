/*
 * Snapshot of a running scan that the profiler hands to its UIStatusUpdate listener: how far the
 * scan is, where it is, how many files it has recognised and how long it has been running.
 */
using System;

namespace CYVETO.Diagnostics.Client
{
	public struct ProfilerState
	{
		/// <summary>
		/// Fraction of the top-level directories done, from 0 to 1.
		/// </summary>
		public decimal FractionComplete;
		public string CurrentDirectory;
		public int FilesRecognized;
		public TimeSpan TimeRunning;
	}
}
