using System.Runtime.CompilerServices;

namespace Toolkit.Files
{
	/// <summary>
	/// 文件位置枚举
	/// </summary>
	public enum FileLocation
	{
		/// <summary>
		/// 根据调用的方法综合判断
		/// </summary>
		Default,
		/// <summary>
		/// 动态保存的文件
		/// </summary>
		Dynamic,
		/// <summary>
		/// 深圳的文件
		/// </summary>
		Shenzhen,
		/// <summary>
		/// 香港的文件
		/// </summary>
		HongKong
	}
}
