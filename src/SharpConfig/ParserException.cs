using System;

namespace SharpConfig
{
	/// <summary>
	/// The exception that is thrown when a configuration fails to parse.
	/// </summary>
	[Serializable]
	public sealed class ParserException : Exception
	{
		internal ParserException(string message, int line)
			: base(string.Format("Line {0}: {1}", line, message))
		{
		}
	}
}
