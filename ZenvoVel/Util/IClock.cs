using System;

namespace ZenvoVel.Util
{
	// provides an abstraction to system time, potentially to stub it out one day
	public interface IClock
	{
		/// <summary>
		/// Local time. UtcNow is what the default formatters use.
		/// </summary>
		DateTime Now
		{
			get;
		}
		
		DateTime UtcNow
		{
			get;
		}

		DateTime Today
		{
			get;
		}
	}
}
