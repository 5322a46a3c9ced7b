using System;

namespace Agilent.B1500.Instrumentation.Bus.ServiceInterface
{
	/// <summary>
	/// The exception thrown when a bus operation does not complete within its timeout.
	/// </summary>
	public class TimeoutException : System.TimeoutException
	{
		/// <summary>
		/// Initializes a new instance for a timeout of the specified length.
		/// </summary>
		/// <param name="timeout">The timeout that elapsed, in milliseconds.</param>
		public TimeoutException(int timeout)
			: base(string.Format(System.Globalization.CultureInfo.InvariantCulture,
				"The I/O operation did not complete within {0} ms.", timeout))
		{
		}
	}
}
