using System;

namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	/// <summary>
	/// Thrown when an operation needs a connected instrument but runs off line, against the
	/// simulated control unit I/O.
	/// </summary>
	public class OfflineOperationException : InvalidOperationException
	{
		/// <summary>
		/// Initializes the exception.
		/// </summary>
		public OfflineOperationException()
			: base("This operation needs a connected instrument; it is not available off line.")
		{
		}
	}
}
