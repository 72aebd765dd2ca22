/*
 * Defines the severity scale, the formatter delegate shapes and the Logger that writes through
 * them. A Logger binds one Log and one Type when built, takes its level and formatters from
 * Configuration, then on each call checks that the log is active and that the call's level is
 * within Level before formatting and writing one line.
 */
using System;
using ZenvoVel.Logging.Config;
using ZenvoVel.Util;

namespace ZenvoVel.Logging
{
	/// <summary>
	/// Ordered least to most verbose, Error=0 to Verbose=4; a logger at Info writes Error, Warn and
	/// Info and drops Debug and Verbose.
	/// </summary>
	public enum LogLevel
	{
		Error,
		Warn,
		Info,
		Debug,
		Verbose
	}

	public delegate string LogMessageFormatterDelegate(string msg,
													   Type type,
													   LogLevel level);
	
	public delegate string ExceptionMessageFormatterDelegate(Exception ex,
															 Type type,
															 LogLevel level);

	public class Logger
	{
		public LogLevel Level { get; set; }
		
		public LogMessageFormatterDelegate MessageFormatter { get; set; }
		
		public ExceptionMessageFormatterDelegate ExceptionMessageFormatter { get; set; }
		
		internal Type Type { get; private set; }
		
		/// <summary>
		/// DefaultLog is read once here; if logging is off it yields NoopLog, and this logger stays
		/// silent.
		/// </summary>
		public Logger(Type type): this(Configuration.DefaultLog, type)
		{
		}
		
		public Logger(Log log, Type type)
		{
			if(log == null)
			{
				throw new ArgumentNullException("log");
			}
			if(type == null)
			{
				throw new ArgumentNullException("type");
			}
			
			mLog = log;
			Type = type;
			// Overwrites Level and both formatters; set them after construction to override for
			// this instance.
			Configuration.Configure(this);
		}
		
		public void Verbose(string msg)
		{
			DoLog(msg, LogLevel.Verbose);
		}
		
		public void Verbose(Func<string> msg)
		{
			DoLog(msg, LogLevel.Verbose);
		}
		
		public void Verbose(Exception ex)
		{
			DoLog(ex, LogLevel.Verbose);
		}
		
		public void Debug(string msg)
		{
			DoLog(msg, LogLevel.Debug);
		}
		
		public void Debug(Func<string> msg)
		{
			DoLog(msg, LogLevel.Debug);
		}
		
		public void Debug(Exception ex)
		{
			DoLog(ex, LogLevel.Debug);
		}
		
		public void Info(string msg)
		{
			DoLog(msg, LogLevel.Info);
		}
		
		public void Info(Func<string> msg)
		{
			DoLog(msg, LogLevel.Info);
		}
		
		public void Info(Exception ex)
		{
			DoLog(ex, LogLevel.Info);
		}
		
		public void Warn(string msg)
		{
			DoLog(msg, LogLevel.Warn);
		}
		
		public void Warn(Func<string> msg)
		{
			DoLog(msg, LogLevel.Warn);
		}
		
		public void Warn(Exception ex)
		{
			DoLog(ex, LogLevel.Warn);
		}
		
		public void Error(string msg)
		{
			DoLog(msg, LogLevel.Error);
		}
		
		public void Error(Func<string> msg)
		{
			DoLog(msg, LogLevel.Error);
		}
		
		public void Error(Exception ex)
		{
			DoLog(ex, LogLevel.Error);
		}
	
		private void DoLog(string msg,
						   LogLevel level)
		{
			if(mLog.IsLogging && Level >= level)
			{
				mLog.WriteLine(MessageFormatter(msg, Type, level));
			}
		}
		
		private void DoLog(Func<string> msg,
						   LogLevel level)
		{
			// msg() runs only when the line will be written, so costly text is never built for
			// suppressed levels.
			if(mLog.IsLogging && Level >= level)
			{
				mLog.WriteLine(MessageFormatter(msg(), Type, level));
			}
		}
		
		private void DoLog(Exception ex,
						   LogLevel level)
		{
			if(mLog.IsLogging && Level >= level)
			{
				mLog.WriteLine(ExceptionMessageFormatter(ex, Type, level));
			}
		}		

		readonly Log mLog;
	}
}
