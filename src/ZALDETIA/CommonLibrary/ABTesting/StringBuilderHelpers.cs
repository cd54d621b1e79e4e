/*
 * Extension that appends a value, putting the delimiter first only when the builder already holds
 * text.
 */
using System.Text;

namespace ZALDETIA.CommonLibrary.ABTesting
{
	static class StringBuilderHelpers
	{
		public static StringBuilder AppendDelimited(this StringBuilder builder, string delimiter, string value)
		{
			if (builder.Length > 0) builder.Append(delimiter);
			return builder.Append(value);
		}
	}
}
