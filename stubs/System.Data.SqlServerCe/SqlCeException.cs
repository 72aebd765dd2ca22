// Stand-in for SQL Server Compact (System.Data.SqlServerCe), which is not served and is not
// rebuilt here: it holds only the exception type that the program catches. On Windows, LINQ to
// SQL loads the installed SQL Server Compact 3.5 engine itself for a "Data Source=...sdf"
// connection string.
using System;

namespace System.Data.SqlServerCe
{
    /// <summary>
    /// The error the database engine raises.
    /// </summary>
    public class SqlCeException : Exception
    {
    }
}
