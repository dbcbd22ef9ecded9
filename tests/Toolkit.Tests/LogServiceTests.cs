/*
 * Writes through each LogService entry point and reads the files back from the Logs folder beside
 * the assembly, checking where each kind of entry lands. Each message carries a fresh GUID, so a
 * match can only come from this run even though log files are appended to across runs.
 */
using System;
using System.IO;
using Toolkit.Log;
using Xunit;

namespace Toolkit.Tests
{
    public class LogServiceTests
    {
        /// <summary>
        /// Backslashes become slashes so the relative names used below, such as DebugFlag/name.txt,
        /// join the same way on every platform.
        /// </summary>
        private static readonly string Folder = LogService.GetRootFolder().Replace('\\', '/');

        /// <summary>
        /// A missing file reads as empty, so a misplaced entry fails the Contains check instead of
        /// throwing.
        /// </summary>
        private static string Read(string name)
        {
            var path = Path.Combine(Folder, name);
            return File.Exists(path) ? File.ReadAllText(path) : "";
        }

        private static string Stamp(string what)
        {
            // The "N" format gives 32 hex digits without hyphens.
            return what + "-" + Guid.NewGuid().ToString("N");
        }

        [Fact]
        public void Root_folder_is_logs_beside_the_assembly()
        {
            Assert.True(Directory.Exists(Folder));
            Assert.Equal("Logs", new DirectoryInfo(Folder).Name);
            Assert.Equal(Path.GetDirectoryName(typeof(LogService).Assembly.Location), new DirectoryInfo(Folder).Parent.FullName);
        }

        [Fact]
        public void LogText_names_its_file_by_type()
        {
            var now = DateTime.Now;
            string y = now.Year.ToString(), m = now.Month.ToString(), d = now.Day.ToString(), h = now.Hour.ToString();
            // File names are built from the current date parts. Each finer log type adds the next
            // part, joined by 年, and every name ends in 月.log.
            var cases = new[]
            {
                Tuple.Create(LogType.YearLog, y + "月.log"),
                Tuple.Create(LogType.MonthLog, y + "年" + m + "月.log"),
                Tuple.Create(LogType.DayLog, y + "年" + m + "年" + d + "月.log"),
                Tuple.Create(LogType.HourLog, y + "年" + m + "年" + d + "年" + h + "月.log"),
                Tuple.Create(LogType.MiniLog, y + "年" + m + "年" + d + "年" + h + "年" + DateTime.Now.Minute + "月.log"),
            };
            foreach (var c in cases)
            {
                var text = Stamp(c.Item1.ToString());
                LogService.LogText(text, c.Item1);
                Assert.Contains(text, Read(c.Item2));
            }
            var day = Stamp("day");
            // With no type given, the entry goes to the day file.
            LogService.LogText(day);
            Assert.Contains(day, Read(cases[2].Item2));
            var exception = new InvalidOperationException(Stamp("boom"));
            // Exceptions go to the month file, written with their message.
            LogService.LogException(exception);
            Assert.Contains(exception.Message, Read(cases[1].Item2));
            var named = Stamp("named");
            LogService.LogText(named, "named.log");
            // A named file gets a timestamp line, the text and a blank line for each entry.
            Assert.Matches(@"\d{4}-\d\d-\d\d \d\d:\d\d:\d\d\r?\n" + named + @"\r?\n\r?\n", Read("named.log"));
            var info = Stamp("info");
            LogService.LogInfo(info);
            // Info entries use a day-named file with their own prefix.
            Assert.Contains(info, Read("常规日志" + y + "年" + m + "年" + d + "月.log"));
            var auto = Stamp("auto");
            // Auto errors go to the hour file name with a prefix in front.
            LogService.LogAutoError(auto);
            Assert.Contains(auto, Read("每小时报错" + cases[3].Item2));
            var app = Stamp("app");
            // App entries default to the hour file.
            LogService.AppLogText(app);
            Assert.Contains(app, Read(cases[3].Item2));
            var appNamed = Stamp("app-named");
            LogService.AppLogText(appNamed, "app.log");
            Assert.Contains(appNamed, Read("app.log"));
            // Outside a web request the month file goes beside the assembly.
            var web = Stamp("web");
            LogService.WebLogText(web);
            Assert.Contains(web, File.ReadAllText(Path.Combine(Path.GetDirectoryName(typeof(LogService).Assembly.Location), cases[1].Item2)));
        }

        [Fact]
        public void Txt_logs_write_with_and_without_time_and_read_back()
        {
            var name = Stamp("txt");
            LogService.LogTxtText("first", name);
            // The name gets .txt and the file lives in the root folder. Each entry is a time line,
            // the text and a blank line.
            Assert.Matches(@"^\d{4}-\d\d-\d\d \d\d:\d\d:\d\d\r?\nfirst\r?\n\r?\n$", LogService.GetTxtText(name));
            var plain = Stamp("plain");
            LogService.LogTxtTextWithoutTime("one", plain);
            // Both plain writers add just the text and a newline, with no time line.
            LogService.LogTxtTextWithNoTimeFlag("two", plain);
            Assert.Equal("one" + Environment.NewLine + "two" + Environment.NewLine, LogService.GetTxtText(plain));
            // Reading a missing file gives an empty string.
            Assert.Equal("", LogService.GetText(Path.Combine(Folder, "missing.txt")));
            Assert.Equal("one" + Environment.NewLine + "two" + Environment.NewLine, LogService.GetText(Path.Combine(Folder, plain + ".txt")));
        }

        [Fact]
        public void Debug_logs_write_only_when_DebugFlag_is_true()
        {
            var name = Stamp("debug");
            try
            {
                // With the setting absent, neither debug writer writes anything.
                Support.SetAppSetting("DebugFlag", null);
                LogService.LogDebug("off", name);
                LogService.LogDebugTxtText("off", name);
                Assert.Equal("", Read("DebugFlag/" + name + ".txt"));
                Assert.Equal("", Read("Debug/" + name + ".txt"));
                // The padded value shows that the flag is trimmed before it is read as true.
                Support.SetAppSetting("DebugFlag", " True ");
                LogService.LogDebug("on", name);
                LogService.LogDebugTxtText("on", name);
                // LogDebug writes under Logs/DebugFlag, LogDebugTxtText under Logs/Debug.
                Assert.Contains("on", Read("DebugFlag/" + name + ".txt"));
                Assert.Contains("on", Read("Debug/" + name + ".txt"));
                // Entries made while the flag was off never reach the file.
                Assert.DoesNotContain("off", Read("Debug/" + name + ".txt"));
            }
            finally
            {
                Support.SetAppSetting("DebugFlag", null);
            }
        }
    }
}
