using System.Runtime.CompilerServices;

namespace Toolkit.Files
{
	/// <summary>
	/// 文件类型枚举
	/// </summary>
	public enum FileType
	{
		/// <summary>
		/// 默认类型
		/// </summary>
		Default,
		/// <summary>
		/// 应用程序缓存文件
		/// </summary>
		Cache
	}
}
