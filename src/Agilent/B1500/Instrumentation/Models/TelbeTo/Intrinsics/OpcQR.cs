using System;
using System.Globalization;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The reply to <see cref="OpcQ"/>: "1", sent once every pending operation is complete.
	/// </summary>
	public class OpcQR
	{
		private OpcQR()
		{
		}

		/// <summary>
		/// Parses a reply.
		/// </summary>
		/// <param name="response">The reply text.</param>
		/// <returns>The parsed reply.</returns>
		/// <exception cref="ArgumentNullException"><paramref name="response"/> is null.</exception>
		/// <exception cref="FormatException">The reply is not 1.</exception>
		public static OpcQR Parse(string response)
		{
			if (response == null)
			{
				throw new ArgumentNullException("response");
			}
			if (int.Parse(response.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture) != 1)
			{
				throw new FormatException("Not an operation complete reply: " + response);
			}
			return new OpcQR();
		}
	}
}
