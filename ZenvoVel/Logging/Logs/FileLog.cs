using System.IO;

namespace ZenvoVel.Logging.Logs
{
	public class FileLog: TextWriterLog
	{
		// name of the file to log to
		public FileLog(string name): this(name, true)
		{
		}
		
		// name of the file to log to, append or truncate
		public FileLog(string name,
					   bool append)
					: this(new FileInfo(name), append)
		{
		}

		// file to log to
		public FileLog(FileInfo file): this(file, true)
		{
		}
		
		// file to log to, append or truncate
		public FileLog(FileInfo file,
					   bool append)
					: base(CreateWriter(file, append), OwnWriter.Yes)
		{
		}

		private static TextWriter CreateWriter(FileInfo file,
											   bool append)
		{
			FileStream stream = null;
			if(append)
			{
				// Append creates the file if it is missing. FileShare.Read lets other processes
				// read the log while it is open.
				stream = file.Open(FileMode.Append, FileAccess.Write, FileShare.Read);
			}
			else if(file.Exists)
			{
				// Truncate requires the file to exist, which is why it is only used behind the
				// Exists check.
				stream = file.Open(FileMode.Truncate, FileAccess.Write, FileShare.Read);
			}
			else
			{
				// CreateNew throws IOException if the file has appeared since the Exists check.
				stream = file.Open(FileMode.CreateNew, FileAccess.Write, FileShare.Read);
			}
			
			// StreamWriter is owned by the base class (OwnWriter.Yes) and closes the file stream
			// on Dispose.
			return new StreamWriter(stream);
		}
	}
}
