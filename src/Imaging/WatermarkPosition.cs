using System.Runtime.CompilerServices;

namespace Toolkit.Imaging
{
	/// <summary>
	/// 水印位置枚举
	/// </summary>
	public enum WatermarkPosition
	{
		/// <summary>
		/// 图片左上角
		/// </summary>
		TopLeftCorner = 1,
		/// <summary>
		/// 图片上方居中
		/// </summary>
		TopCenter,
		/// <summary>
		/// 图片右上角
		/// </summary>
		TopRightCorner,
		/// <summary>
		/// 图片左侧居中
		/// </summary>
		CenterLeft,
		/// <summary>
		/// 图片正中间
		/// </summary>
		Center,
		/// <summary>
		/// 图片右侧居中
		/// </summary>
		CenterRight,
		/// <summary>
		/// 图片左下角
		/// </summary>
		BottomLeftCorner,
		/// <summary>
		/// 图片下方居中
		/// </summary>
		BottomCenter,
		/// <summary>
		/// 图片右下角
		/// </summary>
		BottomRightCorner
	}
}
