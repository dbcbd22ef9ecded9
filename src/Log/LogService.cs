/*
 * Writes text entries and exceptions to log files, and reads or replaces plain text files, under a
 * Logs folder whose location depends on how the process is hosted. Most methods resolve that
 * folder themselves and create it if missing. They use the web application's mapped path through
 * HttpContext or HostingEnvironment, or a Logs folder next to this assembly, and fall back to the
 * assembly's own directory. LogText(string), LogException, LogInfo, LogAutoError and
 * LogText(string, LogType) build a file name from the current clock parts and hand it to
 * LogText(string, string), which resolves the folder and appends. Appended entries are a
 * "yyyy-MM-dd HH:mm:ss" line, the text and a blank line, except in the methods that write the text
 * alone.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Web;
using System.Web.Hosting;
using Newtonsoft.Json;


namespace Toolkit.Log
{
    /// <summary>
    /// All members are static and the class holds no fields, so every call works only from the
    /// clock, the hosting environment and the file system, and resolves the folder again.
    /// </summary>
    public class LogService

    {
        /// <summary>
        /// 记录Web应用异常
        /// 默认存储在 “Logs\\yyyy年MM月.log”
        /// </summary>
        /// <param name="logText"></param>
		[MethodImpl(MethodImplOptions.NoInlining)]
        public static void WebLogText(string logText)
        {
            string folder = "";
            // The folder is resolved in three tiers: the request's MapPath, then the hosting
            // environment's MapPath, then this assembly's directory.
            try
            {
                // HttpContext.Current is null outside a request, so this line throws
                // NullReferenceException and the hosting-environment tier runs instead.
                folder = HttpContext.Current.Server.MapPath("~/Logs/");
            }
            catch (Exception)
            {
                try
                {
                    folder = System.Web.Hosting.HostingEnvironment.MapPath("~/Logs/");
                    // Outside a hosted application MapPath gives null, and the fallback takes over.
                    if (folder == null)
                    {
                        throw new InvalidOperationException("No hosted application");
                    }
                }
                catch (Exception)
                {
                    // Last tier: the file name is cut off at the last separator, so an assembly at
                    // ...\bin\x.dll gives ...\bin, with no Logs subfolder and no trailing
                    // separator.
                    folder = Assembly.GetExecutingAssembly().Location;
                    folder = folder.Substring(0, folder.LastIndexOf(Path.DirectorySeparatorChar));
                }
            }


            // The folder is created on demand; if it already exists nothing changes.
            if (!Directory.Exists(folder))
            {
                Directory.CreateDirectory(folder);
            }
            // The name is the year, "年", the month and "月.log", with no zero padding, so month 3
            // gives "Y年3月.log" and month 11 gives "Y年11月.log"; one file collects a whole month.
            string fileName = DateTime.Now.Year.ToString() + "年" + DateTime.Now.Month.ToString() + "月.log";
            // AppendAllText creates the file when it is absent. Failures here are not caught and
            // reach the caller.
            File.AppendAllText(Path.Combine(folder, fileName), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + Environment.NewLine + logText + Environment.NewLine + Environment.NewLine);
        }
        /// <summary>
        /// 替换:记录应用异常
        /// 默认存储在 “Logs\\yyyy年MM月log”
        /// </summary>
        /// <param name="logText">日志文件内容</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
        public static void AppLogText(string logText)
        {
            string folder = "";
            // Unlike WebLogText, the first tier is a Logs folder beside this assembly, and the web
            // path is tried only if building that path throws.
            try
            {
                // GetDirectoryName drops the file name, and the literal backslashes give a path
                // like ...\bin\Logs\ with a trailing separator.
                folder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\Logs\\";
            }
            catch (Exception)
            {
                try
                {
                    folder = System.Web.Hosting.HostingEnvironment.MapPath("~/Logs/");
                }
                catch (Exception)
                {
                    folder = Assembly.GetExecutingAssembly().Location;
                    // This split uses a literal backslash rather than Path.DirectorySeparatorChar,
                    // so this tier expects Windows-style paths.
                    folder = folder.Substring(0, folder.LastIndexOf('\\'));
                }
            }


            if (!Directory.Exists(folder))
            {
                Directory.CreateDirectory(folder);
            }
            // The name carries the year, month, day and hour, so a new file starts each hour;
            // month 3, day 5 and hour 14 give "Y年3年5年14月.log".
            string fileName = DateTime.Now.Year.ToString() + "年" + DateTime.Now.Month.ToString() + "年" + DateTime.Now.Day.ToString() + "年" + DateTime.Now.Hour.ToString() + "月.log";
            File.AppendAllText(Path.Combine(folder, fileName), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + Environment.NewLine + logText + Environment.NewLine + Environment.NewLine);
        }
    
        /// <summary>
        /// 记录应用异常
        /// 存储在 “Logs\\logFileName”
        /// </summary>
        /// <param name="logText"></param>
        /// <param name="logFileName">日志文件名</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
        public static void AppLogText(string logText,string logFileName)
        {
            string folder = "";
            // Uses the same folder resolution as the one-argument AppLogText. logFileName is
            // combined as given, so it must carry its own extension.
            try
            {
                folder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\Logs\\";
            }
            catch (Exception)
            {
                try
                {
                    folder = System.Web.Hosting.HostingEnvironment.MapPath("~/Logs/");
                }
                catch (Exception)
                {
                    folder = Assembly.GetExecutingAssembly().Location;
                    folder = folder.Substring(0, folder.LastIndexOf('\\'));
                }
            }


            if (!Directory.Exists(folder))
            {
                Directory.CreateDirectory(folder);
            }
            
            // A rooted logFileName makes Path.Combine ignore the folder and write at that path
            // instead.
            File.AppendAllText(Path.Combine(folder, logFileName), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + Environment.NewLine + logText + Environment.NewLine + Environment.NewLine);
        }
        /// <summary>
        /// 记录应用异常
        /// 按日记录
        /// </summary>
        /// <param name="logText"></param>
		[MethodImpl(MethodImplOptions.NoInlining)]
        public static void LogText(string logText)
        {
            // Writes to a file that changes each day, through LogText(string, LogType).
            LogText(logText, LogType.DayLog);
        }
        /// <summary>
        /// 记录异常,按月记录
        /// </summary>
        /// <param name="ex"></param>
		[MethodImpl(MethodImplOptions.NoInlining)]
        public static void LogException(Exception ex)
        {
            // Exception.ToString includes the type, message, inner exceptions and stack trace, so
            // the whole trace is written. A null ex throws NullReferenceException here.
            LogText(ex.ToString(), LogType.MonthLog);
        }
        /// <summary>
        /// 替换:记录应用信息错误
        /// 默认存储在 “Logs\\常规日志yyyy年MM月.log”
        /// </summary>
        /// <param name="logText"></param>
		[MethodImpl(MethodImplOptions.NoInlining)]
        public static void LogInfo(string logText)
        {
            // The prefix "常规日志" is followed by the year, month and day, so entries split by day.
            // The write goes through LogText(string, string), which swallows write failures.
            string fileName = "常规日志" + DateTime.Now.Year.ToString() + "年" + DateTime.Now.Month.ToString() + "年" + DateTime.Now.Day.ToString() + "月.log";
            LogText(logText, fileName);
        }
        /// <summary>
        /// 替换:记录每小时报错
        /// 默认存储在 “Logs\\每小时报错...”
        /// </summary>
        /// <param name="logText"></param>
		[MethodImpl(MethodImplOptions.NoInlining)]
        public static void LogAutoError(string logText)
        {
            // Built like LogInfo but with the prefix "每小时报错" and the hour added, so there is one
            // file per hour.
            string fileName = "每小时报错" + DateTime.Now.Year.ToString() + "年" + DateTime.Now.Month.ToString() + "年" + DateTime.Now.Day.ToString() + "年" + DateTime.Now.Hour.ToString() + "月.log";
            LogText(logText, fileName);
        }
        /// <summary>
        /// 根据日志类型记录应用异常
        /// </summary>
        /// <param name="logText"></param>
        /// <param name="logType">记录日志文档类型</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
        public static void LogText(string logText, LogType logType)
        {
            // The initial value equals the default case, so the name is set even for a value that
            // no case matches.
            string fileName = DateTime.Now.Year.ToString() + "年" + DateTime.Now.Month.ToString() + "月.log";
            switch (logType)
            {
                case LogType.YearLog:
                    fileName = DateTime.Now.Year.ToString() + "月.log";
                    break;
                case LogType.MonthLog:
                    fileName = DateTime.Now.Year.ToString() + "年" + DateTime.Now.Month.ToString() + "月.log";
                    break;
                // Day names follow the HourLog pattern without the hour.
                case LogType.DayLog:
                    fileName = DateTime.Now.Year.ToString() + "年" + DateTime.Now.Month.ToString() + "年" + DateTime.Now.Day.ToString() + "月.log";
                    break;
                case LogType.HourLog:
                    fileName = DateTime.Now.Year.ToString() + "年" + DateTime.Now.Month.ToString() + "年" + DateTime.Now.Day.ToString() + "年" + DateTime.Now.Hour.ToString() + "月.log";
                    break;
                // MiniLog adds the minute, giving one file per minute.
                case LogType.MiniLog:
                    fileName = DateTime.Now.Year.ToString() + "年" + DateTime.Now.Month.ToString() + "年" + DateTime.Now.Day.ToString() + "年" + DateTime.Now.Hour.ToString() + "年" + DateTime.Now.Minute.ToString() + "月.log";
                    break;
                default:
                    fileName = DateTime.Now.Year.ToString() + "年" + DateTime.Now.Month.ToString() + "月.log";
                    break;
            }
            // Only the bare file name is chosen here; the overload resolves the folder.
            LogText(logText, fileName);
        }
        /// <summary>
        /// 记录应用异常,传入记录文件名fileName
        /// </summary>
        /// <param name="logText"></param>
        /// <param name="fileFullNameWithExtention">日志文件名(含扩展名)</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
        public static void LogText(string logText, string fileFullNameWithExtention)
        {
            // Tier one: if the app domain base directory equals this assembly's directory and no
            // hosted path exists, the Logs folder beside the assembly is used; if a hosted app
            // maps "~/Logs/", that path is used; otherwise the folder stays empty. Any exception
            // in this tier is swallowed.
            string folder = "";

            try
            {
                string currentDirectory = Environment.CurrentDirectory;
                string currentDomainDirectory = AppDomain.CurrentDomain.BaseDirectory;
                string assemblyDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                string mapPath = HostingEnvironment.MapPath("~/Logs/");
                // BaseDirectory and GetDirectoryName's result are compared as plain strings, so
                // they must match exactly, including any trailing separator, for this branch to
                // run. When they differ and mapPath is blank, the folder stays empty and tier two
                // decides.
                if (currentDomainDirectory == assemblyDirectory && string.IsNullOrWhiteSpace(mapPath))
                {
                    // This is the case of a process with no web hosting: Logs beside the assembly.
                    folder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\Logs\\";
                }
                else
                {
                    if (!string.IsNullOrWhiteSpace(mapPath))
                    {
                        // This is the case of a hosted web application: the app's mapped ~/Logs/
                        // folder.
                        folder = HostingEnvironment.MapPath("~/Logs/");
                    }
                }

            }
            catch (Exception)
            {

            }
            // Tier two: an empty folder falls back to the Logs folder beside the assembly. The
            // hosting path is tried only if computing that throws, and after it the assembly
            // directory itself.
            try
            {
                if (string.IsNullOrWhiteSpace(folder))
                {
                    folder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\Logs\\";
                }
            }
            catch (Exception)
            {
                try
                {
                    // Reached only when tier two's own assembly-path call throws.
                    folder = System.Web.Hosting.HostingEnvironment.MapPath("~/Logs/");
                }
                catch (Exception)
                {
                    // Gives the assembly's directory with no Logs subfolder and no trailing
                    // separator.
                    folder = Assembly.GetExecutingAssembly().Location;
                    folder = folder.Substring(0, folder.LastIndexOf('\\'));
                }
            }


            // The folder must exist before the append; a failure to create it is not caught here.
            if (!Directory.Exists(folder))
            {
                Directory.CreateDirectory(folder);
            }
            // The write is wrapped, so a failed append, for example from a locked file or an
            // invalid name, is dropped silently: the caller gets neither an error nor an entry.
            try
            {
                File.AppendAllText(Path.Combine(folder, fileFullNameWithExtention), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + Environment.NewLine + logText + Environment.NewLine + Environment.NewLine);
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// 获得程序跟路径“Logs/”
        /// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetRootFolder()
        {
            // Resolves and creates the folder exactly as LogText(string, string) does, then
            // returns it. The Logs-beside-assembly branch ends in a backslash but the last
            // fallback has none, so names should be joined to the result with Path.Combine.
            string folder = "";

            try
            {
                string currentDirectory = Environment.CurrentDirectory;
                string currentDomainDirectory = AppDomain.CurrentDomain.BaseDirectory;
                string assemblyDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                string mapPath = HostingEnvironment.MapPath("~/Logs/");
                if (currentDomainDirectory == assemblyDirectory && string.IsNullOrWhiteSpace(mapPath))
                {
                    folder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\Logs\\";
                }
                else
                {
                    if (!string.IsNullOrWhiteSpace(mapPath))
                    {
                        folder = HostingEnvironment.MapPath("~/Logs/");
                    }
                }

            }
            catch (Exception)
            {

            }
            try
            {
                if (string.IsNullOrWhiteSpace(folder))
                {
                    folder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\Logs\\";
                }
            }
            catch (Exception)
            {
                try
                {
                    folder = System.Web.Hosting.HostingEnvironment.MapPath("~/Logs/");
                }
                catch (Exception)
                {
                    folder = Assembly.GetExecutingAssembly().Location;
                    folder = folder.Substring(0, folder.LastIndexOf('\\'));
                }
            }


            if (!Directory.Exists(folder))
            {
                Directory.CreateDirectory(folder);
            }
            return folder;
        }
		/// <summary>
		/// Debug-only variant of the three-argument LogTxtText that writes into a "Debug" subfolder
		/// of the resolved Logs folder.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
        public static void LogDebugTxtText(string logText, string txtFileName)
        {
            // Writes only when the DebugFlag app setting, trimmed and lower-cased, equals "true".
            // " TRUE " qualifies; a missing key or "1" does not.
            if (System.Configuration.ConfigurationManager.AppSettings["DebugFlag"] != null
                && System.Configuration.ConfigurationManager.AppSettings["DebugFlag"].Trim().ToLower() == "true")
            {
                // Passing "Debug" as the middle argument selects the three-argument overload, so
                // the entry lands in Logs\Debug\txtFileName.txt.
                LogTxtText(logText, "Debug", txtFileName);
            }
        }
        /// <summary>
        /// 将txt记录应用文本信息
        /// 长存储在 "Logs/txtFileName.Log"
        /// </summary>
        /// <param name="logText"></param>
        /// <param name="txtFileName">文件名</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
        public static void LogTxtText(string logText, string txtFileName)
        {
            // The entry is first echoed to the console, with the timestamp placed directly before
            // the text and no separator. The folder is then resolved and created as in
            // LogText(string, string).
            string folder = "";
            Console.WriteLine(string.Format("{0}{1}", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), logText));
            try
            {
                string currentDirectory = Environment.CurrentDirectory;
                string currentDomainDirectory = AppDomain.CurrentDomain.BaseDirectory;
                string assemblyDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                string mapPath = HostingEnvironment.MapPath("~/Logs/");
                if (currentDomainDirectory == assemblyDirectory && string.IsNullOrWhiteSpace(mapPath))
                {
                    folder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\Logs\\";
                }
                else
                {
                    if (!string.IsNullOrWhiteSpace(mapPath))
                    {
                        folder = HostingEnvironment.MapPath("~/Logs/");
                    }
                }

            }
            catch (Exception)
            {

            }
            try
            {
                if (string.IsNullOrWhiteSpace(folder))
                {
                    folder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\Logs\\";
                }
            }
            catch (Exception)
            {
                try
                {
                    folder = System.Web.Hosting.HostingEnvironment.MapPath("~/Logs/");
                }
                catch (Exception)
                {
                    folder = Assembly.GetExecutingAssembly().Location;
                    folder = folder.Substring(0, folder.LastIndexOf('\\'));
                }
            }


            if (!Directory.Exists(folder))
            {
                Directory.CreateDirectory(folder);
            }
            try
            {
                // Names containing "yychanger" in any letter case go to an "output" subfolder,
                // which is appended with + and never created. If that subfolder is missing, the
                // append throws and the catch writes to the base folder instead.
                string flag = folder;
                if (txtFileName.ToLower().Contains("yychanger"))
                {
                    flag += "output\\";
                }
                // ".txt" is always added, so "run" becomes "run.txt" and "run.txt" becomes
                // "run.txt.txt".
                File.AppendAllText(Path.Combine(flag, txtFileName + ".txt"), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + Environment.NewLine + logText + Environment.NewLine + Environment.NewLine);
            }
            catch (Exception)
            {
                // This fallback is not guarded, so its failure reaches the caller. A null
                // txtFileName fails at ToLower above and lands here with the name ".txt", because
                // null plus ".txt" is ".txt".
                File.AppendAllText(Path.Combine(folder, txtFileName + ".txt"), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + Environment.NewLine + logText + Environment.NewLine + Environment.NewLine);
            }
        }
		/// <summary>
		/// Uses the same folder resolution, console echo and "yychanger" routing as the
		/// two-argument LogTxtText, and the console echo still carries the timestamp. The main
		/// write stores only the text, so lines can be built up without timestamps.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
        public static void LogTxtTextWithNoTimeFlag(string logText, string txtFileName)
        {
            string folder = "";
            Console.WriteLine(string.Format("{0}{1}", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), logText));
            try
            {
                string currentDirectory = Environment.CurrentDirectory;
                string currentDomainDirectory = AppDomain.CurrentDomain.BaseDirectory;
                string assemblyDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                string mapPath = HostingEnvironment.MapPath("~/Logs/");
                if (currentDomainDirectory == assemblyDirectory && string.IsNullOrWhiteSpace(mapPath))
                {
                    folder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\Logs\\";
                }
                else
                {
                    if (!string.IsNullOrWhiteSpace(mapPath))
                    {
                        folder = HostingEnvironment.MapPath("~/Logs/");
                    }
                }

            }
            catch (Exception)
            {

            }
            try
            {
                if (string.IsNullOrWhiteSpace(folder))
                {
                    folder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\Logs\\";
                }
            }
            catch (Exception)
            {
                try
                {
                    folder = System.Web.Hosting.HostingEnvironment.MapPath("~/Logs/");
                }
                catch (Exception)
                {
                    folder = Assembly.GetExecutingAssembly().Location;
                    folder = folder.Substring(0, folder.LastIndexOf('\\'));
                }
            }


            if (!Directory.Exists(folder))
            {
                Directory.CreateDirectory(folder);
            }
            try
            {
                string flag = folder;
                if (txtFileName.ToLower().Contains("yychanger"))
                {
                    flag += "output\\";
                }
                // Only the text and a single NewLine are appended, with no timestamp and no blank
                // line.
                File.AppendAllText(Path.Combine(flag, txtFileName + ".txt"), logText + Environment.NewLine);
            }
            catch (Exception)
            {
                // The fallback write uses the timestamped entry format of LogTxtText.
                File.AppendAllText(Path.Combine(folder, txtFileName + ".txt"), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + Environment.NewLine + logText + Environment.NewLine + Environment.NewLine);
            }
        }
		/// <summary>
		/// Overwrites a text file with logText instead of appending. A non-blank forder is used as
		/// given and is neither checked nor created; otherwise the Logs folder is resolved and
		/// created as in the other methods.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
        public static void ReplaceTxtText(string logText, string txtFileName
            , string forder = ""
            )
        {
            string folder = "";
            if (!string.IsNullOrWhiteSpace(forder))
            {
                folder = forder;
            }
            else
            {
                try
                {
                    string currentDirectory = Environment.CurrentDirectory;
                    string currentDomainDirectory = AppDomain.CurrentDomain.BaseDirectory;
                    string assemblyDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                    string mapPath = HostingEnvironment.MapPath("~/Logs/");
                    if (currentDomainDirectory == assemblyDirectory && string.IsNullOrWhiteSpace(mapPath))
                    {
                        folder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\Logs\\";
                    }
                    else
                    {
                        if (!string.IsNullOrWhiteSpace(mapPath))
                        {
                            folder = HostingEnvironment.MapPath("~/Logs/");
                        }
                    }

                }
                catch (Exception)
                {

                }
                try
                {
                    if (string.IsNullOrWhiteSpace(folder))
                    {
                        folder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\Logs\\";
                    }
                }
                catch (Exception)
                {
                    try
                    {
                        folder = System.Web.Hosting.HostingEnvironment.MapPath("~/Logs/");
                    }
                    catch (Exception)
                    {
                        folder = Assembly.GetExecutingAssembly().Location;
                        folder = folder.Substring(0, folder.LastIndexOf('\\'));
                    }
                }


                if (!Directory.Exists(folder))
                {
                    // Only the resolved folder is created here. If a caller-supplied forder does
                    // not exist, the write throws, the fallback targets the same missing folder,
                    // and that exception reaches the caller.
                    Directory.CreateDirectory(folder);
                }
            }
            try
            {
                // Applies the same "yychanger" routing as LogTxtText.
                string flag = folder;
                if (txtFileName.ToLower().Contains("yychanger"))
                {
                    flag += "output\\";
                }
                string d = Path.Combine(flag, txtFileName + ".txt");
                // A name containing a backslash is taken as a relative path with its own
                // extension, so "sub\a.csv" goes to folder\sub\a.csv while "a" goes to
                // folder\a.txt.
                if (txtFileName.Contains(@"\"))
                {
                    d = Path.Combine(flag, txtFileName);
                }
                // WriteAllText replaces the whole file. The fallback below replaces the file in the
                // base folder instead, and always adds ".txt".
                File.WriteAllText(d, logText);
            }
            catch (Exception)
            {
                File.WriteAllText(Path.Combine(folder, txtFileName + ".txt"), logText);
            }
        }

        /// <summary>
        /// Reads a whole file at any path with Encoding.Default. A missing file or any read error
        /// gives an empty string rather than an exception.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetText(string path)
        {
            string ss = "";
            try
            {
                // File.Exists returns false for null or empty paths, so those also give "".
                if (!System.IO.File.Exists(path))
                {
                    return "";
                }
                // A StreamReader built with an encoding still detects a byte order mark, so files
                // starting with one are decoded by that mark.
                System.IO.StreamReader sr = new System.IO.StreamReader(path, Encoding.Default);
                ss = sr.ReadToEnd();
                sr.Close();
            }
            catch (Exception)
            {
            }
            return ss;
        }
		/// <summary>
		/// Reads back a file by the same folder resolution, "yychanger" routing and backslash rule
		/// as ReplaceTxtText, so the same txtFileName finds the same file.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetTxtText(string txtFileName, string folder="", Encoding encoding=null)
        {
            // A null encoding falls back to Encoding.Default.
            if (encoding == null)
            {
                encoding = Encoding.Default;
            }
            string resultStr = "";
            string folderFlag = "";
            // A non-blank folder is used as given. Resolving the default folder creates it, even
            // though this method only reads.
            if (!string.IsNullOrWhiteSpace(folder))
            {
                folderFlag = folder;
            }
            else
            {
                try
                {
                    string currentDirectory = Environment.CurrentDirectory;
                    string currentDomainDirectory = AppDomain.CurrentDomain.BaseDirectory;
                    string assemblyDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                    string mapPath = HostingEnvironment.MapPath("~/Logs/");
                    if (currentDomainDirectory == assemblyDirectory && string.IsNullOrWhiteSpace(mapPath))
                    {
                        folderFlag = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\Logs\\";
                    }
                    else
                    {
                        if (!string.IsNullOrWhiteSpace(mapPath))
                        {
                            folderFlag = HostingEnvironment.MapPath("~/Logs/");
                        }
                    }

                }
                catch (Exception)
                {

                }
                try
                {
                    if (string.IsNullOrWhiteSpace(folderFlag))
                    {
                        folderFlag = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\Logs\\";
                    }
                }
                catch (Exception)
                {
                    try
                    {
                        folderFlag = System.Web.Hosting.HostingEnvironment.MapPath("~/Logs/");
                    }
                    catch (Exception)
                    {
                        folderFlag = Assembly.GetExecutingAssembly().Location;
                        folderFlag = folderFlag.Substring(0, folderFlag.LastIndexOf('\\'));
                    }
                }


                if (!Directory.Exists(folderFlag))
                {
                    Directory.CreateDirectory(folderFlag);
                }
            }
            // Any failure, including a missing file, is swallowed and yields "".
            try
            {
                string flag = folderFlag;
                if (txtFileName.ToLower().Contains("yychanger"))
                {
                    flag += "output\\";
                }
                string d2 = Path.Combine(flag, txtFileName + ".txt");
                if (txtFileName.Contains(@"\"))
                {
                    d2 = Path.Combine(flag, txtFileName);
                }
                // Reads the whole file into memory with the chosen encoding.
                StreamReader sr = new StreamReader(d2, encoding);
                resultStr = sr.ReadToEnd();
                sr.Close();
            }
            catch (Exception)
            {
            }
            return resultStr;
        }
		/// <summary>
		/// Appends a timestamped entry to txtFileName.txt inside a subfolder, named by folder,
		/// under the resolved Logs folder; the subfolder is created as needed.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
        public static void LogTxtText(string logText, string folder, string txtFileName)
        {
            string folderFlag = "";
            try
            {
                string currentDirectory = Environment.CurrentDirectory;
                string currentDomainDirectory = AppDomain.CurrentDomain.BaseDirectory;
                string assemblyDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                string mapPath = HostingEnvironment.MapPath("~/Logs/");
                if (currentDomainDirectory == assemblyDirectory && string.IsNullOrWhiteSpace(mapPath))
                {
                    folderFlag = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\Logs\\";
                }
                else
                {
                    if (!string.IsNullOrWhiteSpace(mapPath))
                    {
                        folderFlag = HostingEnvironment.MapPath("~/Logs/");
                    }
                }

            }
            catch (Exception)
            {

            }
            try
            {
                if (string.IsNullOrWhiteSpace(folderFlag))
                {
                    folderFlag = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\Logs\\";
                }
            }
            catch (Exception)
            {
                try
                {
                    folderFlag = System.Web.Hosting.HostingEnvironment.MapPath("~/Logs/");
                }
                catch (Exception)
                {
                    folderFlag = Assembly.GetExecutingAssembly().Location;
                    folderFlag = folderFlag.Substring(0, folderFlag.LastIndexOf('\\'));
                }
            }

            // Path.Combine joins the subfolder, so "Debug" gives Logs\Debug. A rooted folder
            // argument replaces the Logs path entirely, and an empty one leaves it unchanged.
            folderFlag = Path.Combine(folderFlag, folder);
            if (!Directory.Exists(folderFlag))
            {
                Directory.CreateDirectory(folderFlag);
            }
            try
            {
                string flag = folderFlag;
                if (txtFileName.ToLower().Contains("yychanger"))
                {
                    // The combined folder has no trailing separator, so "output" is combined too.
                    flag = Path.Combine(flag, "output\\");
                }
                File.AppendAllText(Path.Combine(flag, txtFileName + ".txt"), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + Environment.NewLine + logText + Environment.NewLine + Environment.NewLine);
            }
            catch (Exception)
            {
                // The fallback writes to the subfolder itself and is not guarded.
                File.AppendAllText(Path.Combine(folderFlag, txtFileName + ".txt"), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + Environment.NewLine + logText + Environment.NewLine + Environment.NewLine);
            }
        }

		/// <summary>
		/// Appends the text with one line break and no timestamp, and does not echo to the console.
		/// Both the main write and the fallback use this bare format.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
        public static void LogTxtTextWithoutTime(string logText, string txtFileName)
        {
            string folder = "";

            try
            {
                string currentDirectory = Environment.CurrentDirectory;
                string currentDomainDirectory = AppDomain.CurrentDomain.BaseDirectory;
                string assemblyDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                string mapPath = HostingEnvironment.MapPath("~/Logs/");
                if (currentDomainDirectory == assemblyDirectory && string.IsNullOrWhiteSpace(mapPath))
                {
                    folder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\Logs\\";
                }
                else
                {
                    if (!string.IsNullOrWhiteSpace(mapPath))
                    {
                        folder = HostingEnvironment.MapPath("~/Logs/");
                    }
                }

            }
            catch (Exception)
            {

            }
            try
            {
                if (string.IsNullOrWhiteSpace(folder))
                {
                    folder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\Logs\\";
                }
            }
            catch (Exception)
            {
                try
                {
                    folder = System.Web.Hosting.HostingEnvironment.MapPath("~/Logs/");
                }
                catch (Exception)
                {
                    folder = Assembly.GetExecutingAssembly().Location;
                    folder = folder.Substring(0, folder.LastIndexOf('\\'));
                }
            }


            if (!Directory.Exists(folder))
            {
                Directory.CreateDirectory(folder);
            }
            try
            {
                string flag = folder;
                if (txtFileName.ToLower().Contains("yychanger"))
                {
                    flag += "output\\";
                }
                File.AppendAllText(Path.Combine(flag, txtFileName + ".txt"), logText + Environment.NewLine);
            }
            catch (Exception)
            {
                File.AppendAllText(Path.Combine(folder, txtFileName + ".txt"), logText + Environment.NewLine);
            }
        }
		/// <summary>
		/// Gated on the same DebugFlag setting as LogDebugTxtText, but writes to a "DebugFlag"
		/// subfolder. Unlike the txt writers it has no "yychanger" routing and no fallback write,
		/// so failures reach the caller.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
        public static void LogDebug(string logText, string txtFileName)
        {
            if (System.Configuration.ConfigurationManager.AppSettings["DebugFlag"] != null && System.Configuration.ConfigurationManager.AppSettings["DebugFlag"].Trim().ToLower() == "true")
            {
                #region
                string folder = "";

                try
                {
                    string currentDirectory = Environment.CurrentDirectory;
                    string currentDomainDirectory = AppDomain.CurrentDomain.BaseDirectory;
                    string assemblyDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                    string mapPath = HostingEnvironment.MapPath("~/Logs/");
                    if (currentDomainDirectory == assemblyDirectory && string.IsNullOrWhiteSpace(mapPath))
                    {
                        folder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\Logs\\";
                    }
                    else
                    {
                        if (!string.IsNullOrWhiteSpace(mapPath))
                        {
                            folder = HostingEnvironment.MapPath("~/Logs/");
                        }
                    }

                }
                catch (Exception)
                {

                }
                try
                {
                    if (string.IsNullOrWhiteSpace(folder))
                    {
                        folder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\Logs\\";
                    }
                }
                catch (Exception)
                {
                    try
                    {
                        folder = System.Web.Hosting.HostingEnvironment.MapPath("~/Logs/");
                    }
                    catch (Exception)
                    {
                        folder = Assembly.GetExecutingAssembly().Location;
                        folder = folder.Substring(0, folder.LastIndexOf('\\'));
                    }
                }
                // The subfolder is joined after resolution, so every debug file goes to DebugFlag
                // under whichever base folder was chosen.
                folder = Path.Combine(folder, "DebugFlag");

                if (!Directory.Exists(folder))
                {
                    Directory.CreateDirectory(folder);
                }

                // Angle brackets, which are not valid in Windows file names, are replaced with
                // their full-width forms, so "a<b>" becomes "a《b》". Other invalid file-name
                // characters are left as they are.
                if (txtFileName.Contains("<") || txtFileName.Contains(">"))
                {
                    txtFileName = txtFileName.Replace("<", "《").Replace(">", "》");
                }
                // ".txt" is added to the cleaned name, and the entry uses the timestamp, text and
                // blank-line format.
                File.AppendAllText(Path.Combine(folder, txtFileName + ".txt"), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + Environment.NewLine + logText + Environment.NewLine + Environment.NewLine);

                #endregion
            }
        }
    }
}
