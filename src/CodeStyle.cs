/*
 * Lists style kinds whose integer values are set explicitly, not in order.
 */
using System.Resources;

namespace F2SHARP
{
	public enum CodeStyle
	{
		/// <summary>
		/// Implicitly zero, so it is the default value of a CodeStyle.
		/// </summary>
		Undefined,
		GlobalComment = 9,
		Comment = 8,
	}
}
