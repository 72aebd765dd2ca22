/*
 * Checks the ZenvoVel logging library: per-type and per-namespace levels and formatters, the
 * default line layout, switching logging off, null fallbacks and range checks, then the file, text
 * writer and rolling logs. Parallel runs are turned off for the whole assembly because
 * Configuration is static and shared, and the configuration tests share one collection with the
 * program's log test. The rolling tests move time through a settable clock instead of the system
 * one.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;
using ZenvoVel.Logging;
using ZenvoVel.Logging.Config;
using ZenvoVel.Logging.Logs;
using ZenvoVel.Util;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ProductKeyManager.Tests
{
    // Types of the tests' own, so registrations made here touch nothing else.
    public static class Scope
    {
        public class Exact { }
        public class Other { }
        public static class Inner
        {
            public class Deep { }
        }
    }

    /// <summary>
    /// Plain, Off and Fallback keep the registrations of different tests apart; Fallback is used
    /// only where no registration succeeds.
    /// </summary>
    public static class Shapes
    {
        public class Plain { }
        public class Off { }
        public class Fallback { }
    }

    [Collection("Configuration")]
    public class ZenvoVelConfigurationTests
    {
        /// <summary>
        /// Logs through a fresh Logger for the given type into a StringWriter and returns all text
        /// written, so each assertion sees exactly that logger's output.
        /// </summary>
        private static string Write(Type type, Action<Logger> log)
        {
            var writer = new StringWriter();
            log(new Logger(new TextWriterLog(writer), type));
            return writer.ToString();
        }

        [Fact]
        public void LoggerKeepsMessagesUpToItsLevelAndBuildsLazyMessagesOnlyWhenKept()
        {
            Configuration.RegisterLogLevel<Shapes.Plain>(LogLevel.Warn);
            Configuration.RegisterMessageFormatter<Shapes.Plain>((msg, type, level) => level + ":" + msg);
            int built = 0;

            string output = Write(typeof(Shapes.Plain), logger =>
            {
                logger.Error("e");
                // A lazy message is built only when kept: the Warn lambda runs, the Debug lambda
                // never does, so built ends at 1.
                logger.Warn(() => { built++; return "w"; });
                logger.Info("i");
                logger.Debug(() => { built++; return "d"; });
                logger.Verbose("v");
            });

            Assert.Equal("Error:e" + Environment.NewLine + "Warn:w" + Environment.NewLine, output);
            Assert.Equal(1, built);
        }

        [Fact]
        public void MostSpecificRegistrationWinsForLevelsAndFormatters()
        {
            // Levels are registered at three depths and the deepest match wins: Deep gets
            // Scope.Inner's Debug, Other falls back to Scope's Error, Exact has its own Verbose.
            Configuration.RegisterLogLevel("ProductKeyManager.Tests.Scope", LogLevel.Error);
            Configuration.RegisterLogLevel("ProductKeyManager.Tests.Scope.Inner", LogLevel.Debug);
            Configuration.RegisterLogLevel(typeof(Scope.Exact), LogLevel.Verbose);
            Configuration.RegisterMessageFormatter("ProductKeyManager.Tests.Scope", (msg, type, level) => "ns:" + msg);
            Configuration.RegisterMessageFormatter(typeof(Scope.Exact), (msg, type, level) => "type:" + msg);
            Configuration.RegisterExceptionMessageFormatter("ProductKeyManager.Tests.Scope", (ex, type, level) => "nsex:" + ex.Message);
            Configuration.RegisterExceptionMessageFormatter<Scope.Inner.Deep>((ex, type, level) => "deepex:" + ex.Message);

            Assert.Equal(LogLevel.Debug, new Logger(typeof(Scope.Inner.Deep)).Level);
            Assert.Equal(LogLevel.Error, new Logger(typeof(Scope.Other)).Level);
            Assert.Equal(LogLevel.Verbose, new Logger(typeof(Scope.Exact)).Level);

            Assert.Equal("type:m" + Environment.NewLine, Write(typeof(Scope.Exact), l => l.Verbose("m")));
            // Message and exception formatters are looked up apart: Deep has no message formatter
            // of its own or in Inner, so it gets the namespace one, while its exception formatter
            // is its own.
            Assert.Equal("ns:m" + Environment.NewLine, Write(typeof(Scope.Inner.Deep), l => l.Debug("m")));
            Assert.Equal("deepex:boom" + Environment.NewLine, Write(typeof(Scope.Inner.Deep), l => l.Error(new Exception("boom"))));
            Assert.Equal("nsex:boom" + Environment.NewLine, Write(typeof(Scope.Other), l => l.Error(new Exception("boom"))));
        }

        [Fact]
        public void DefaultFormattersWriteUtcTimeThreadTypeAndMessage()
        {
            string named = null, unnamed = null;
            var first = new Thread(() => named = Write(typeof(Shapes.Fallback), l => l.Warn("hello"))) { Name = "worker" };
            var second = new Thread(() => unnamed = Write(typeof(Shapes.Fallback), l => l.Error(new InvalidOperationException("bad"))));
            first.Start();
            second.Start();
            first.Join();
            second.Join();

            // The default line is the UTC time to the second, a three-character mark ("   " for a
            // message, "***" for an exception), the thread name, the short type name and the
            // message, joined by '|'.
            Match message = Regex.Match(named, @"^(\d{4}-\d\d-\d\dT\d\d:\d\d:\d\d)\|   \|worker\|Fallback\|hello\r?\n$");
            Assert.True(message.Success, named);
            // The stamp must lie within a minute of UtcNow, which tells UTC from local time
            // wherever the two differ by more than that.
            Assert.True(Math.Abs((DateTime.Parse(message.Groups[1].Value) - DateTime.UtcNow).TotalMinutes) < 1);
            Assert.Matches(@"^\d{4}-\d\d-\d\dT\d\d:\d\d:\d\d\|\*\*\*\|N/A\|Fallback\|System.InvalidOperationException: bad", unnamed);
        }

        [Fact]
        public void LoggingSwitchedOffHandsNewLoggersNoopLog()
        {
            var writer = new StringWriter();
            Configuration.DefaultLog = new TextWriterLog(writer);
            try
            {
                Configuration.Logging = false;
                Assert.Same(NoopLog.Instance, Configuration.DefaultLog);
                var createdWhileOff = new Logger(typeof(Shapes.Off));
                Configuration.Logging = true;

                // A logger keeps the log it was given at creation: the one made while logging was
                // off still writes nowhere after logging is back on, while a new one writes to the
                // writer.
                createdWhileOff.Error("lost");
                new Logger(typeof(Shapes.Off)).Error("kept");

                Assert.DoesNotContain("lost", writer.ToString());
                Assert.Contains("kept", writer.ToString());
            }
            finally
            {
                Configuration.Logging = true;
                Configuration.DefaultLog = StdErrLog.Instance;
            }
        }

        [Fact]
        public void NullLogsAndFormattersFallBack()
        {
            try
            {
                // Assigning null to DefaultLog or to either default formatter restores a working
                // fallback instead: NoopLog for the log, the built-in layouts for the formatters.
                Configuration.DefaultLog = null;
                Assert.Same(NoopLog.Instance, Configuration.DefaultLog);

                Configuration.DefaultLogMessageFormatter = (msg, type, level) => "custom";
                Configuration.DefaultExceptionMessageFormatter = (ex, type, level) => "custom";
                Configuration.DefaultLogMessageFormatter = null;
                Configuration.DefaultExceptionMessageFormatter = null;
                Assert.Contains("|   |", Write(typeof(Shapes.Fallback), l => l.Info("m")));
                Assert.Contains("|***|", Write(typeof(Shapes.Fallback), l => l.Info(new Exception("x"))));

                Assert.Throws<ArgumentNullException>(() => Configuration.RegisterMessageFormatter<Shapes.Fallback>(null));
                Assert.Throws<ArgumentNullException>(() => Configuration.RegisterExceptionMessageFormatter("ProductKeyManager.Tests.Shapes", null));
            }
            finally
            {
                Configuration.DefaultLog = StdErrLog.Instance;
            }
        }

        [Fact]
        public void OutOfRangeLevelsAndSchedulesThrow()
        {
            // Undefined casts such as (LogLevel)5 and (LogLevel)(-1) are rejected at registration;
            // the builder likewise rejects undefined schedule and time basis values.
            Assert.Throws<ArgumentOutOfRangeException>(() => Configuration.RegisterLogLevel<Shapes.Fallback>((LogLevel)5));
            Assert.Throws<ArgumentOutOfRangeException>(() => Configuration.RegisterLogLevel("ProductKeyManager.Tests.Shapes", (LogLevel)(-1)));
            var builder = new RollingLog.Builder(Path.GetTempFileName());
            Assert.Throws<ArgumentOutOfRangeException>(() => builder.Schedule((RollingSchedule)2));
            Assert.Throws<ArgumentOutOfRangeException>(() => builder.TimeBasis((RollingTimeBasis)2));
        }
    }

    public class ZenvoVelLogTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "zenvovel-" + Guid.NewGuid().ToString("N"));

        public ZenvoVelLogTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        private class TestClock : IClock
        {
            /// <summary>
            /// Now and UtcNow are set separately, so a test can move one time basis without the
            /// other; Today follows Now.
            /// </summary>
            public DateTime Now { get; set; }
            public DateTime UtcNow { get; set; }
            public DateTime Today { get { return Now.Date; } }
        }

        [Fact]
        public void FileLogWithoutAppendCreatesOrTruncates()
        {
            string name = Path.Combine(folder, "file.log");
            // Append false truncates an existing file: the second log replaces "one" with "two",
            // whether opened by name or by FileInfo.
            using (var log = new FileLog(name, false)) log.WriteLine("one");
            Assert.Equal(new[] { "one" }, File.ReadAllLines(name));

            using (var log = new FileLog(new FileInfo(name), false)) log.WriteLine("two");
            Assert.Equal(new[] { "two" }, File.ReadAllLines(name));
        }

        [Fact]
        public void TextWriterLogClosesOnlyAWriterItOwnsAndThrowsOnceDisposed()
        {
            var borrowed = new StringWriter();
            var owned = new StringWriter();
            var borrowing = new TextWriterLog(borrowed);
            var owning = new TextWriterLog(owned, TextWriterLog.OwnWriter.Yes);

            // Disposing closes the writer only with OwnWriter.Yes; a second Dispose does not
            // throw, and writing through a disposed log throws even while its writer is still
            // open.
            borrowing.Dispose();
            owning.Dispose();
            owning.Dispose();

            borrowed.Write("still open");
            Assert.Throws<ObjectDisposedException>(() => owned.Write("closed"));
            Assert.Throws<ObjectDisposedException>(() => borrowing.WriteLine("late"));
        }

        [Fact]
        public void RollingLogRollsHourlyAfterTheBoundaryAndNamesThePreviousHour()
        {
            string name = Path.Combine(folder, "hourly.log");
            var clock = new TestClock { Now = new DateTime(2009, 1, 2, 10, 25, 0) };
            using (var log = new RollingLog.Builder(name).Schedule(RollingSchedule.Hourly).Clock(clock).Build())
            {
                log.WriteLine("a");
                // At exactly 11:00:00 the line still goes to the current file; only a write after
                // the boundary, at 11:00:05, rolls, and the archive's suffix names the hour it
                // covers, 10.
                clock.Now = new DateTime(2009, 1, 2, 11, 0, 0);
                log.WriteLine("edge");
                clock.Now = new DateTime(2009, 1, 2, 11, 0, 5);
                log.WriteLine("b");
            }

            Assert.Equal(new[] { "a", "edge" }, File.ReadAllLines(name + ".2009-01-02-10"));
            Assert.Equal(new[] { "b" }, File.ReadAllLines(name));
        }

        [Fact]
        public void RollingLogKeepsLoggingWhenTheArchiveNameIsTaken()
        {
            string name = Path.Combine(folder, "taken.log");
            // A file already holds the archive name, so the roll at 11:00:05 fails with
            // IOException; the log goes on writing to its current file and the old archive stays
            // as it was.
            File.WriteAllText(name + ".2009-01-02-10", "old");
            var clock = new TestClock { Now = new DateTime(2009, 1, 2, 10, 25, 0) };
            using (var log = new RollingLog.Builder(name).Clock(clock).Build())
            {
                log.WriteLine("a");
                clock.Now = new DateTime(2009, 1, 2, 11, 0, 5);
                Assert.Throws<IOException>(() => log.WriteLine("b"));
                log.WriteLine("c");
            }

            Assert.Equal(new[] { "a", "c" }, File.ReadAllLines(name));
            Assert.Equal("old", File.ReadAllText(name + ".2009-01-02-10"));
        }

        [Fact]
        public void RollingLogRollsDailyOnItsTimeBasis()
        {
            string name = Path.Combine(folder, "daily.log");
            // Now and UtcNow lie days apart; with the Utc basis only UtcNow counts, so crossing
            // UTC midnight rolls "a" into a file named for the previous UTC day although local Now
            // never moves.
            var clock = new TestClock { Now = new DateTime(2009, 1, 5, 12, 0, 0), UtcNow = new DateTime(2009, 1, 1, 23, 59, 0) };
            using (var log = new RollingLog.Builder(name).Schedule(RollingSchedule.Daily).TimeBasis(RollingTimeBasis.Utc).Clock(clock).Build())
            {
                log.WriteLine("a");
                clock.UtcNow = new DateTime(2009, 1, 2, 0, 0, 1);
                log.WriteLine("b");
            }

            Assert.Equal(new[] { "a" }, File.ReadAllLines(name + ".2009-01-01"));
            Assert.Equal(new[] { "b" }, File.ReadAllLines(name));
        }
    }
}
