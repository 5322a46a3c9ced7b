using System;
using System.Globalization;

namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	/// <summary>
	/// Thrown when the instrument reports an error (an entry of its error queue) that no more
	/// specific setup exception stands for.
	/// </summary>
	public class GenericSetupException : SetupException
	{
		/// <summary>
		/// Initializes the exception with the instrument's error code and message.
		/// </summary>
		/// <param name="code">The instrument's error code; negative for a bus timeout.</param>
		/// <param name="message">The instrument's error message.</param>
		public GenericSetupException(int code, string message)
			: base(Compose(code, message))
		{
		}

		/// <summary>
		/// Initializes the exception with the instrument's error code and message and the
		/// exception that caused it.
		/// </summary>
		/// <param name="code">The instrument's error code; negative for a bus timeout.</param>
		/// <param name="message">The instrument's error message.</param>
		/// <param name="inner">The cause, e.g. the bus timeout.</param>
		public GenericSetupException(int code, string message, Exception inner)
			: base(Compose(code, message), inner)
		{
		}

		/// <summary>
		/// Composes the message, e.g. "Instrument error -222: Data out of range".
		/// </summary>
		private static string Compose(int code, string message)
		{
			return "Instrument error " + code.ToString(CultureInfo.InvariantCulture) + ": " + message;
		}
	}
}
