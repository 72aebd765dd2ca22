/*
 * Passes DateTime.Now, UtcNow and Today straight through; Default is the shared instance
 * substituted when a null clock is set.
 */
using System;

namespace ZenvoVel.Util
{
	public class SystemClock: IClock
	{
		public static readonly IClock Default = new SystemClock();

		public DateTime Now
		{
			get
			{
		        return DateTime.Now;
		    }
		}
		
		public DateTime UtcNow
		{
			get
			{
				return DateTime.UtcNow;
			}
		}
		
		public DateTime Today
		{
			get
			{
				return DateTime.Today;
			}
		}
	}
}
