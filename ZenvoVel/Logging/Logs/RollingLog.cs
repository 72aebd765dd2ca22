using System;
using System.IO;
using ZenvoVel.Util;

namespace ZenvoVel.Logging.Logs
{
	// enum around rolling schedule.  everytime you wanted something like "MinuteRolling" added,
	// it might be better to prompt the developer to implement "MyTimeFormatImplementation"
	public enum RollingSchedule
	{
		Hourly,
		Daily
	}
	
	// are we talking rollover in terms of local time, or utc?  does it really matter?  yes, it does.
	public enum RollingTimeBasis
	{
		Local,
		Utc
	}
	
	// really simple rolling file appender based on hour or day.  no hourly and daily, etc.
	// also, there's no specific time at which rollover occurs: the file is only rolled over
	// when a message is written after the rollover time has passed.
	public class RollingLog: Log, IDisposable
	{
		// builds up a rolling log
		public class Builder
		{
			/// <summary>
			/// The schedule and time basis default to the first enum values, Hourly and Local,
			/// unless set.
			/// </summary>
			public Builder(string name)
			{
				if(string.IsNullOrEmpty(name))
				{
					throw new ArgumentNullException("name");
				}
				mName = name;
			}
			
			// set the rolling log to roll over on a schedule
			public Builder Schedule(RollingSchedule schedule)
			{
				if(schedule != RollingSchedule.Hourly && schedule != RollingSchedule.Daily)
				{
					throw new ArgumentOutOfRangeException("schedule",
														  schedule,
														  "schedule must be in RollingSchedule enumeration");
				}
				
				mSchedule = schedule;
				return this;
			}
			
			// set the rolling log to roll over on a certain time basis
			public Builder TimeBasis(RollingTimeBasis timeBasis)
			{
				if(timeBasis != RollingTimeBasis.Local && timeBasis != RollingTimeBasis.Utc)
				{
					throw new ArgumentOutOfRangeException("timeBasis",
														  timeBasis,
														  "timeBasis must be in RollingTimeBasis enumeration");
				}
				
				mTimeBasis = timeBasis;
				return this;
			}

			// use this clock instead of the system clock.  please note we never Dispose() the clock,
			// so if you're using an IDisposable clock, please Dispose() it when you're done.
			public Builder Clock(IClock clock)
			{
				if(clock == null)
				{
					throw new ArgumentNullException("clock", "must provide an IClock implementation");
				}
				mClock = clock;
				return this;
			}
			
			public RollingLog Build()
			{
				return new RollingLog(mName, mSchedule, mTimeBasis, mClock);
			}

			private readonly string mName;
			private RollingSchedule mSchedule;
			private RollingTimeBasis mTimeBasis;
			private IClock mClock = SystemClock.Default;
		}
		
		private RollingLog(string name,
						   RollingSchedule schedule,
						   RollingTimeBasis timeBasis,
						   IClock clock)
		{
			mName = name;
			mSchedule = schedule;
			mTimeBasis = timeBasis;
			mClock = clock;
			// Writing resumes in an existing file. The first rollover only happens after the next
			// boundary computed from the current time.
			mLog = new FileLog(name, true);
			// The lock is built at runtime, so it is a distinct object for each instance.
			mLock = "lock." + GetType().FullName;
			CalculateNextRolloverTime();
		}
		
		// clock used to decide when to roll over; falls back to the system clock
		public IClock Clock
		{
			get
			{
				return mClock;
			}
			set
			{
				if(value == null)
				{
					value = SystemClock.Default;
				}
				mClock = value;
			}
		}
		
		// write out a message to the log, potentially produce a new file if
		// we've hit the rollover
		public override void WriteLine(string msg)
		{
			CheckDisposed();
			
			lock(mLock)
			{
				// Checked again under the lock, in case Dispose ran while this call waited for it.
				CheckDisposed();
				// Rolling over inside the same lock as the write keeps every message in exactly
				// one file.
				RollFileIfNeeded();
				mLog.WriteLine(msg);
			}
		}
		
		// file is closed after disposal (in a thread-safe manner)
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		private void CheckDisposed()
		{
			if(mDisposed)
			{
				throw new ObjectDisposedException(GetType().FullName);
			}
		}

		private void Dispose(bool disposing)
		{
			if(mDisposed)
			{                
				return;
            }
                            
			if(disposing)
			{
                lock(mLock)
                {
					mLog.Dispose();
					mLog = null;
					mDisposed = true;
				}
			}
		}
		
		// abstracts away time-basis for time
		private DateTime Now
		{
			get
			{
				if(mTimeBasis == RollingTimeBasis.Utc)
				{
					return mClock.UtcNow;
				}
				return mClock.Now;
			}
		}
		
		// if we've hit a rollover, roll the current file over.  also, move
		// it, based on a schedule for what the name of this file should be.
		// this schedule is based on the name of the underlying rollover schedule:
		// we can also look at current time to determine the name of the file as well
		private void RollFileIfNeeded()
		{
			// The check is strictly greater, so a write exactly at the boundary tick still goes to
			// the old file.
			if(Now.Ticks > mNextRollover)
			{
				// The file must be closed before File.Move can rename it.
				mLog.Dispose();
				mLog = null;

				string newName = GetMoveToFileName();
				try
				{
					// File.Move throws IOException if the target name already exists. The next
					// rollover time and the log are still set, so later writes go on in this file.
					File.Move(mName, newName);
				}
				finally
				{
					CalculateNextRolloverTime();

					// The file is opened with append: after a move it is fresh, and after a failed
					// move the old content is kept.
					mLog = new FileLog(mName, true);
				}
			}
		}
		
		// calculate next rollover time based on the schedule
		private void CalculateNextRolloverTime()
		{
			DateTime next = this.Now;
			if(mSchedule == RollingSchedule.Hourly)
			{
				next = next.AddHours(1);
				// Example (hourly): 10:25 plus one hour is 11:25, truncated to 11:00.
				next = new DateTime(next.Year, next.Month, next.Day, next.Hour, 0, 0);
			} else if(mSchedule == RollingSchedule.Daily)
			{
				// Example (daily): any time on day D gives midnight starting day D+1.
				next = next.AddDays(1).Date;
			}
			// The ticks come from the chosen time basis, and RollFileIfNeeded compares them
			// against the same basis.
			mNextRollover = next.Ticks;
		}
		
		// get filename based on schedule.  if we're doing hourly, we'll get the
		// previous hour appended, like foo.2009-01-02-11 (presuming "foo" is our
		// file).  if we're doing daily, we'll get the previous day appended,
		// like foo.2009-01-01
		private string GetMoveToFileName()
		{
			DateTime now = this.Now;
			string add = "";
			if(mSchedule == RollingSchedule.Hourly)
			{
				// Named after the hour being closed. Example: a first write at 11:00:05 archives
				// the file as name.yyyy-MM-dd-10. If several hours pass with no writes, that older
				// content still gets the previous hour's name.
				DateTime previousHour = now.AddHours(-1);
				add = previousHour.ToString("yyyy-MM-dd-HH");
			} else if(mSchedule == RollingSchedule.Daily)
			{
			    add = now.AddDays(-1).ToString("yyyy-MM-dd");
			}
			return string.Format("{0}.{1}", mName, add);			
		}
		
		// schedule based on which we roll files over
		private RollingSchedule mSchedule;
		
		// time basis based on which we roll files over and name the rolled-over files
		private RollingTimeBasis mTimeBasis;
		
		// ticks of the next rollover, in terms of the time basis
		private long mNextRollover = 0;
		
		// our log where we write messages
		private FileLog mLog;

		// our lock for safety against writing a message and rolling over none-with-the-less
		private object mLock;			

		// we need to know whether we've been disposed so we don't do unpredictable things
		private volatile bool mDisposed;

		// our name of our file we log to
		private string mName;
		
		// our clock to use (to roll over based on clock time and not wallclock time)
		private IClock mClock;
	}
}
