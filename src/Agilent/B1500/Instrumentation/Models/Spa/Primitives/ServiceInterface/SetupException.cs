using System;
using System.Globalization;
using System.Text;

using Agilent.B1500.DataModels;

namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	/// <summary>
	/// Base of the exceptions a setup raises when it refuses a parameter or the instrument reports
	/// an error; catching it catches every setup failure.
	/// </summary>
	public abstract class SetupException : Exception
	{
		#region Constructors
		/// <summary>
		/// Initializes the exception with its message.
		/// </summary>
		/// <param name="message">Text that describes the error.</param>
		protected SetupException(string message)
			: base(message)
		{
		}

		/// <summary>
		/// Initializes the exception with its message and the exception that caused it.
		/// </summary>
		/// <param name="message">Text that describes the error.</param>
		/// <param name="inner">The cause.</param>
		protected SetupException(string message, Exception inner)
			: base(message, inner)
		{
		}
		#endregion

		#region Message helpers
		/// <summary>
		/// Formats a number for a message, culture-independent and without needless digits
		/// (e.g. 210, 0.105, 1E-05).
		/// </summary>
		/// <param name="value">The number.</param>
		/// <returns>Its text.</returns>
		protected static string Format(double value)
		{
			return value.ToString("G", CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Formats one setting for a message.
		/// </summary>
		/// <param name="option">The setting; may be null.</param>
		/// <returns>The setting's name, or "(null)".</returns>
		protected static string FormatOption(IDescriptor option)
		{
			return option == null ? "(null)" : option.Name;
		}

		/// <summary>
		/// Formats the allowed settings for a message, separated by commas.
		/// </summary>
		/// <param name="options">The settings; may be null.</param>
		/// <returns>The settings' names, e.g. "ON, OFF".</returns>
		protected static string FormatOptions(IDescriptorSet options)
		{
			if (options == null)
			{
				return "(none)";
			}

			StringBuilder text = new StringBuilder();
			for (int i = 0; i < options.Count; i++)
			{
				if (i > 0)
				{
					text.Append(", ");
				}
				text.Append(FormatOption(options[i]));
			}
			return text.ToString();
		}
		#endregion
	}
}
