namespace ZenvoVel.Logging
{
	/// <summary>
	/// log for output
	/// </summary>
	public abstract class Log
	{
		public abstract void WriteLine(string msg);

		/// <summary>
		/// whether log should be producing output or not
		/// </summary>
		public bool IsLogging { get; set; }

		/// <summary>
		/// New logs start enabled. Logger checks IsLogging before it formats anything, so a
		/// disabled log never pays for formatting.
		/// </summary>
		protected Log()
		{
			IsLogging = true;
		}
	}
}
