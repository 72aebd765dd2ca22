/*
 * Holds process-wide logging settings behind static members that forward to one private Impl
 * instance, whose state is guarded by a single lock. The settings are per-type log levels, message
 * formatters and exception formatters, kept in dictionaries keyed by dotted type names, plus a
 * default for each, an on/off flag and a default log. A Logger's constructor calls Configure,
 * which copies into the logger the entry registered for the most specific prefix of its type name,
 * or the default when none matches. Later registrations do not reach loggers already configured,
 * because the values were copied.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenvoVel.Logging.Logs;
using ZenvoVel.Util;

namespace ZenvoVel.Logging.Config
{
	public class Configuration
	{
		// configure whether logging is enabled or not
		public static bool Logging
		{
			get
			{
				return sImpl.Logging;
			}
			set
			{
				sImpl.Logging = value;
			}
		}
		
		// set the default log, normally configured to be StdErr
		public static Log DefaultLog
		{
			get
			{
				return sImpl.DefaultLog;
			}
			set
			{
				sImpl.DefaultLog = value;
			}
		}

		// set the default log message formatter
		public static LogMessageFormatterDelegate DefaultLogMessageFormatter
		{
			get
			{
				return sImpl.DefaultLogMessageFormatter;
			}
			set
			{
				sImpl.DefaultLogMessageFormatter = value;
			}
		}

		// set the default message formatter for exceptions
		public static ExceptionMessageFormatterDelegate DefaultExceptionMessageFormatter
		{
			get
			{
				return sImpl.DefaultExceptionMessageFormatter;
			}
			set
			{
				sImpl.DefaultExceptionMessageFormatter = value;
			}
		}
		
		// register a message formatter for a Type
		public static void RegisterMessageFormatter<T>(LogMessageFormatterDelegate formatter)
		{
			sImpl.RegisterMessageFormatter(typeof(T), formatter);
		}

		// register a message formatter for a Type
		public static void RegisterMessageFormatter(Type t,
													LogMessageFormatterDelegate formatter)
		{
			sImpl.RegisterMessageFormatter(t, formatter);
		}

		// register a message formatter for a Class
		public static void RegisterMessageFormatter(string s,
													LogMessageFormatterDelegate formatter)
		{
			// The string is used as the key exactly as given, so registering a namespace prefix
			// such as "N" applies to every type under N that has no more specific entry; nested
			// types must be written with '.' rather than '+'.
			sImpl.RegisterMessageFormatter(s, formatter);
		}
		
		// register a exception message formatter for a Type
		public static void RegisterExceptionMessageFormatter<T>(ExceptionMessageFormatterDelegate formatter)
		{
			sImpl.RegisterExceptionMessageFormatter(typeof(T), formatter);
		}

		// register a exception message formatter for a Type
		public static void RegisterExceptionMessageFormatter(Type t,
														     ExceptionMessageFormatterDelegate formatter)
		{
			sImpl.RegisterExceptionMessageFormatter(t, formatter);
		}

		// register a exception message formatter for a Class
		public static void RegisterExceptionMessageFormatter(string s,
															 ExceptionMessageFormatterDelegate formatter)
		{
			sImpl.RegisterExceptionMessageFormatter(s, formatter);
		}
		
		// register a loglevel for a type
		public static void RegisterLogLevel<T>(LogLevel level)
		{
			sImpl.RegisterLogLevel(typeof(T), level);
		}

		// register a loglevel for a type
		public static void RegisterLogLevel(Type t, LogLevel level)
		{
			sImpl.RegisterLogLevel(t, level);
		}
		
		// register a loglevel for a type
		public static void RegisterLogLevel(string s, LogLevel level)
		{
			sImpl.RegisterLogLevel(s, level);
		}
		
		/// <summary>
		/// Called from the Logger constructor, so a logger's level and formatters reflect only what
		/// was registered before it was built.
		/// </summary>
		internal static void Configure(Logger logger)
		{
			sImpl.Configure(logger);
		}
		
		/// <summary>
		/// Single instance that every static member forwards to.
		/// </summary>
		private static readonly Impl sImpl = new Impl();

		internal class Impl
		{
			internal bool Logging
			{
				get
				{
					lock(mLock)
	    			{
						return mLogging;
					}
				}
				set
				{
					lock(mLock)
	    			{
						mLogging = value;
					}
				}
			}
			
			internal Log DefaultLog
			{
				get
				{
					lock(mLock)
					{
						// With logging off, callers get NoopLog whatever log was set, and a Logger
						// keeps the log it got; such loggers stay silent even after logging is
						// switched back on, while switching off does not silence loggers that
						// already hold a real log.
						if(!mLogging)
						{
							return NoopLog.Instance;
						}
						return mDefaultLog;
					}
				}
				set
				{
					// Null becomes NoopLog, so the getter never hands Logger a null log, which its
					// constructor would reject.
					if(value == null)
				    {
				        value = NoopLog.Instance;
				    }
					
					lock(mLock)
    				{
						mDefaultLog = value;
					}
				}
			}
			
			internal LogLevel DefaultLogLevel
			{
				get
				{
					lock(mLock)
					{
						return mDefaultLogLevel;
					}
				}
				
				set
				{
					lock(mLock)
    				{
						// Only Error (0) through Verbose (4) are accepted; an integer cast to
						// LogLevel outside that range throws.
						if(value < LogLevel.Error || value > LogLevel.Verbose)
						{
							throw new ArgumentOutOfRangeException("value", value, "value must be in LogLevel enumeration");
						}
						mDefaultLogLevel = value;
					}
				}
			}
			
			internal LogMessageFormatterDelegate DefaultLogMessageFormatter
			{
				get
				{
					lock(mLock)
					{
						return mDefaultMsgFormatter;
					}
				}
				set
				{
				// Null restores the built-in formatter bound to this Impl, so it keeps using this
				// Impl's clock.
				if(value == null)
					{
				        value = new LogMessageFormatterDelegate(default_MessageFormatter);
				    }
					
					lock(mLock)
    				{
						mDefaultMsgFormatter = value;
					}
				}
			}

			internal ExceptionMessageFormatterDelegate DefaultExceptionMessageFormatter
			{
				get
				{
					lock(mLock)
					{
						return mDefaultExceptionMsgFormatter;
					}
				}
				set
				{
					lock(mLock)
    				{
						if(value == null)
						{
				        	value = new ExceptionMessageFormatterDelegate(default_ExceptionMessageFormatter);
				    	}
						mDefaultExceptionMsgFormatter = value;
					}
				}
			}
			
			/// <summary>
			/// Write-only; only the two built-in formatters read mClock, to stamp each line.
			/// </summary>
			internal IClock Clock
			{
				set
				{
					if(value == null)
					{
						value = SystemClock.Default;
					}
					mClock = value;
				}
			}

			internal void RegisterMessageFormatter(Type t,
												   LogMessageFormatterDelegate formatter)
			{
				// Normalizing here makes a Type key match the string that GetFromWalking builds
				// for lookup.
				RegisterMessageFormatter(NormalizeTypeFullName(t), formatter);
			}
		
			internal void RegisterMessageFormatter(string s,
												   LogMessageFormatterDelegate formatter)
			{
				// A second registration for the same key replaces the first; a null key makes the
				// Dictionary indexer throw ArgumentNullException.
				if(formatter == null)
				{
					throw new ArgumentNullException("formatter");
				}
				lock(mLock)
    			{
					mMessageFormatters[s] = formatter;
				}
			}

			internal void RegisterExceptionMessageFormatter(Type t,
												   ExceptionMessageFormatterDelegate formatter)
			{
				RegisterExceptionMessageFormatter(NormalizeTypeFullName(t), formatter);
			}
		
			internal void RegisterExceptionMessageFormatter(string s,
												   ExceptionMessageFormatterDelegate formatter)
			{
				if(formatter == null)
				{
					throw new ArgumentNullException("formatter");
				}
				lock(mLock)
    			{
					mExceptionFormatters[s] = formatter;
				}
			}

			internal void RegisterLogLevel(Type t, LogLevel level)
			{
				RegisterLogLevel(NormalizeTypeFullName(t), level);
			}
			
			internal void RegisterLogLevel(string type, LogLevel level)
			{
				// Same Error..Verbose range as DefaultLogLevel.
				if(level < LogLevel.Error || level > LogLevel.Verbose)
				{
					throw new ArgumentOutOfRangeException("level", level, string.Empty);
				}
				lock(mLock)
    			{
					mLogLevels[type] = level;
				}
			}
			
			internal void Configure(Logger logger)
			{
				if(logger == null)
				{
					throw new ArgumentNullException("logger");
				}
				// Holding the lock keeps all three lookups from one consistent state while other
				// threads register; GetFromWalking takes no lock of its own.
				lock(mLock)
    			{
					// For a logger of type a.b.C with only "a.b" registered, this yields the level
					// stored under "a.b".
					logger.Level = GetLogLevel(logger.Type);
					logger.MessageFormatter = GetMessageFormatter(logger.Type);
					logger.ExceptionMessageFormatter = GetExceptionMessageFormatter(logger.Type);
				}
			}
			
			/// <summary>
			/// Field initializers run first, so mClock is already SystemClock.Default when the
			/// default formatters first run.
			/// </summary>
			internal Impl()
			{
				mLogging = true;
				mDefaultLog = StdErrLog.Instance;
				mDefaultLogLevel = LogLevel.Info;
				mDefaultMsgFormatter = default_MessageFormatter;
				mDefaultExceptionMsgFormatter = default_ExceptionMessageFormatter;
			}
			
			internal LogLevel GetLogLevel(Type type)
			{
				// Reads the dictionary and default without locking; Configure calls these while
				// holding mLock.
				return GetFromWalking(type, mLogLevels, mDefaultLogLevel);
			}
			
			internal LogMessageFormatterDelegate GetMessageFormatter(Type type)
			{
				return GetFromWalking(type, mMessageFormatters, mDefaultMsgFormatter);
			}
			
			internal ExceptionMessageFormatterDelegate GetExceptionMessageFormatter(Type type)
			{
				return GetFromWalking(type, mExceptionFormatters, mDefaultExceptionMsgFormatter);
			}

			private static T GetFromWalking<T>(Type type,
											   Dictionary<string, T> container,
											   T defaultValue)
			{
				// not going to bother with a lock, since we expect container to
				// be supplied to us from the *Impl class, which wraps interaction
				// with the container in a lock.
				if(container.Count == 0)
				{
					// Nothing registered: skip building the name walk entirely.
					return defaultValue;
				}
						
				// Candidates come most specific first, so the first key found wins; if none is
				// registered, DefaultIfEmpty supplies defaultValue so First never throws.
				return
					(from h in WalkHierarchy(NormalizeTypeFullName(type))
					where container.ContainsKey(h)
					select container[h]).DefaultIfEmpty(defaultValue).First();
			}
			
			// walk across a.b.c.d (normally a package name), returning each of
			// {a.b.c.d, a.b.c, a.b, a}
			private static IEnumerable<string> WalkHierarchy(string hierarchy)
			{
				// As an iterator, this check runs when enumeration starts, not when WalkHierarchy
				// is called.
				if(string.IsNullOrEmpty(hierarchy))
				{
					throw new ArgumentNullException("hierarchy");
				}

				string[] individualPieces = hierarchy.Split('.');
				string first = individualPieces.First();
				individualPieces = individualPieces.Skip(1).ToArray();
				// For "a.b.c": first is "a", the rest is [b, c]; i=2 gives "a.b.c", i=1 gives
				// "a.b", and i=0 gives "a" (the Aggregate seed alone).
				for(int i = individualPieces.Length; i >= 0; i--)
				{
					yield return individualPieces.Take(i).Aggregate(first, (a, b) => a + "." + b);
				}
			}
			
			private static string NormalizeTypeFullName(Type type)
			{
				if(type == null)
				{
					throw new ArgumentNullException("type");
				}
				
				// FullName writes nested types with '+'; N.Outer+Inner becomes N.Outer.Inner, so
				// nesting walks like namespace levels.
				return type.FullName.Replace('+', '.');
			}

			private string default_MessageFormatter(string msg, Type type, LogLevel level)
			{
				// UTC time in the sortable "s" pattern, taken from mClock so a replaced clock
				// controls the stamp.
				string nowAsString = mClock.UtcNow.ToString("s");
				string currentThreadName = System.Threading.Thread.CurrentThread.Name ?? "N/A";
				// Layout is time|   |thread|short type name|message; level is not written. The
				// capacity is only a starting size, since separators and the type name are not
				// counted.
				return
					new System.Text.StringBuilder(nowAsString.Length + currentThreadName.Length + msg.Length)
				    .Append(nowAsString)
					.Append("|   |")
					.Append(currentThreadName)
					.Append('|')
					.Append(type.Name)
					.Append('|')
					.Append(msg)
					.ToString();
			}

			private string default_ExceptionMessageFormatter(Exception e, Type type, LogLevel level)
			{
				string nowAsString = mClock.UtcNow.ToString("s");
				string currentThreadName = System.Threading.Thread.CurrentThread.Name ?? "N/A";
				string exceptionMessage = e.ToString();
				var sb = new System.Text.StringBuilder(nowAsString.Length + currentThreadName.Length + exceptionMessage.Length);
				// "|***|" has the same width as "|   |" and marks exception lines; e.ToString()
				// carries the exception type, message and stack trace.
				return sb.Append(nowAsString)
					.Append("|***|")
					.Append(currentThreadName)
					.Append('|')
					.Append(type.Name)
					.Append('|')
					.Append(exceptionMessage)
					.ToString();
			}			
			
			private bool mLogging;
	    	private Log mDefaultLog;    	
	    	private LogLevel mDefaultLogLevel;
	    	private LogMessageFormatterDelegate mDefaultMsgFormatter;
	    	private ExceptionMessageFormatterDelegate mDefaultExceptionMsgFormatter;
			private IClock mClock = SystemClock.Default;
	    	/// <summary>
	    	/// All three dictionaries are keyed by dotted names, either normalized type names or
	    	/// strings registered as given.
	    	/// </summary>
	    	private readonly Dictionary<string, LogMessageFormatterDelegate> mMessageFormatters = new Dictionary<string, LogMessageFormatterDelegate>();
			private readonly Dictionary<string, ExceptionMessageFormatterDelegate> mExceptionFormatters = new Dictionary<string, ExceptionMessageFormatterDelegate>();		    	
			private readonly Dictionary<string, LogLevel> mLogLevels = new Dictionary<string, LogLevel>();
    		/// <summary>
    		/// Guards the flag, defaults and dictionaries; the Clock setter does not take it.
    		/// </summary>
    		private readonly object mLock = new object();		
		}
	}
}
