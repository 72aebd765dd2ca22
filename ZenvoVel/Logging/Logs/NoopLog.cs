/*
 * Shared do-nothing log; IsLogging false makes Logger skip formatting entirely.
 */
namespace ZenvoVel.Logging.Logs
{
	public class NoopLog: Log
	{
		public static readonly Log Instance = new NoopLog();
		
		private NoopLog()
		{
			IsLogging = false;
		}
		
		public override void WriteLine(string msg)
		{
		}
	}
}
