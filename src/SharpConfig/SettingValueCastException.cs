/*
 * Internal exception for a failed string-to-type conversion; the message names the raw value and
 * the target type, and the original conversion error is kept as the inner exception.
 */
using System;

namespace SharpConfig
{
	/// <summary>
	/// The exception that is thrown when a setting cannot be cast from a string to another type.
	/// </summary>
	[Serializable]
	internal sealed class SettingValueCastException : Exception
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SettingValueCastException"/> class.
		/// </summary>
		/// <param name="stringValue">The string value that could not be cast.</param>
		/// <param name="destType">The type that the string value could not be cast to.</param>
		/// <param name="innerException">The exception that is the cause of the current exception.</param>
		public SettingValueCastException(string stringValue, Type destType, Exception innerException)
			: base(CreateMessage(stringValue, destType), innerException)
		{
		}

		/// <summary>
		/// Static so it can run inside the base-constructor call, before the instance exists.
		/// </summary>
		static string CreateMessage(string stringValue, Type destType)
		{
			// For example, "abc" and Int32 give "Failed to convert value 'abc' to type
			// System.Int32.".
			return String.Format("Failed to convert value '{0}' to type {1}.", stringValue, destType.FullName);
		}
	}
}
