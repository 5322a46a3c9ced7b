using System;
using System.Globalization;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The reply to <see cref="OutpQ"/>: "1" when the channel's output is on, "0" when it is off.
	/// </summary>
	public class OutpQR
	{
		private readonly bool state;

		private OutpQR(bool state)
		{
			this.state = state;
		}

		/// <summary>
		/// Gets whether the output is on.
		/// </summary>
		public bool State
		{
			get
			{
				return this.state;
			}
		}

		/// <summary>
		/// Parses a reply.
		/// </summary>
		/// <param name="response">The reply text.</param>
		/// <returns>The parsed reply.</returns>
		/// <exception cref="ArgumentNullException"><paramref name="response"/> is null.</exception>
		/// <exception cref="FormatException">The reply is not an integer.</exception>
		public static OutpQR Parse(string response)
		{
			if (response == null)
			{
				throw new ArgumentNullException("response");
			}
			return new OutpQR(int.Parse(response.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture) != 0);
		}
	}
}
