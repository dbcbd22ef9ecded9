using System.Runtime.CompilerServices;

namespace Toolkit.Log
{
	/// <summary>
	/// 日志类型枚举
	/// </summary>
	public enum LogType
	{
		/// <summary>
		/// 年日志
		/// </summary>
		YearLog,
		/// <summary>
		/// 月日志
		/// </summary>
		MonthLog,
		/// <summary>
		/// 天日志
		/// </summary>
		DayLog,
		/// <summary>
		/// 小时日志
		/// </summary>
		HourLog,
		/// <summary>
		/// 分钟日志
		/// </summary>
		MiniLog
	}
}
