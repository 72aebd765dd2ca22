using System;
using System.IO;

namespace ZenvoVel.Logging.Logs
{
	public class TextWriterLog: Log, IDisposable
	{
		public enum OwnWriter
		{
			Yes,
			No
		}

		public TextWriterLog(TextWriter writer): this(writer, OwnWriter.No)
		{
		}
			
		/// <summary>
		/// With OwnWriter.Yes, Dispose closes the writer. With No, the caller keeps ownership and
		/// must close it.
		/// </summary>
		public TextWriterLog(TextWriter writer, OwnWriter own)
		{
			if(writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			
			mWriter = writer;
			// The concatenation runs at runtime, so each instance gets its own string object to
			// lock on. Outside code never sees that object.
			mWriterLock = GetType().FullName + ".WriterLock";
        	mOwnWriter = own == OwnWriter.Yes;
        }
			
		public override void WriteLine(string msg)
		{
			CheckDisposed();
			
			lock(mWriterLock)
			{
				// Checked again under the lock, in case Dispose ran while this call waited for it.
				CheckDisposed();
				mWriter.WriteLine(msg);
				// Flushing every line means a message is in the stream as soon as WriteLine
				// returns, at the cost of one flush per call.
				mWriter.Flush();
			}
		}
		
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
				// The writer is closed and nulled under the lock, so an in-progress WriteLine
				// finishes before the writer goes away.
				lock(mWriterLock)
				{
					if(mOwnWriter && mWriter != null)
					{
						mWriter.Close();
					}
						
					mWriter = null;
					mDisposed = true;
				}
			}
		}

		private TextWriter mWriter;
		
		// any object, since all we need it is to be reference-unique, so we can lock on it.  if we wanted,
		// we could reuse mWriter as the lock, but, for no particular reason, let's not.  if we acquire the lock
		// on mWriter, but mWriter is externally provided, and it locks internally that way, we might run a
		// risk of deadlock.  in practice, we won't.  but it exceedingly bad practice to lock on either "this" or
		// our internally other stuff that we might ever share with the world, so just don't lock on anything externals
		// get access to. also, you can't really change the value of something you're locking on, so we have to create
		// this additional lock here.  it is kept after disposal, so a WriteLine waiting on it never locks on null.
		private object mWriterLock;
		
		// let's us know whether to "own" the TextWriter.  if so, we'll shut it down if we're disposed
		private bool mOwnWriter;
		
		// we need to know whether we've been disposed so we don't do unpredictable things
		private volatile bool mDisposed;
	}
}
