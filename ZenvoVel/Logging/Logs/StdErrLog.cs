using System;

namespace ZenvoVel.Logging.Logs
{
	/// <summary>
	/// log implementation for the Console "Error" stream
	/// </summary>
	public class StdErrLog: TextWriterLog
	{
		/// <summary>
		/// A single shared instance wraps the process-wide Console.Error stream.
		/// </summary>
		public static readonly Log Instance = new StdErrLog();

		/// <summary>
		/// OwnWriter.No means disposing this log never closes Console.Error.
		/// </summary>
		private StdErrLog(): base(Console.Error, TextWriterLog.OwnWriter.No)
		{
		}
	}
}
