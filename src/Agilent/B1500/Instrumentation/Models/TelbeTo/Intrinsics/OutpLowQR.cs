using System;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The reply to <see cref="OutpLowQ"/>: "GRO" when the channel's low terminal is grounded, "FLO" when it floats.
	/// </summary>
	public class OutpLowQR
	{
		private readonly bool grounded;

		private OutpLowQR(bool grounded)
		{
			this.grounded = grounded;
		}

		/// <summary>
		/// Gets whether the low terminal is grounded.
		/// </summary>
		public bool Grounded
		{
			get
			{
				return this.grounded;
			}
		}

		/// <summary>
		/// Parses a reply; the long forms GROund and FLOat are accepted too, in any case. Any other
		/// reply, such as the "0" the offline session answers to every query, is the reset state, grounded.
		/// </summary>
		/// <param name="response">The reply text.</param>
		/// <returns>The parsed reply.</returns>
		/// <exception cref="ArgumentNullException"><paramref name="response"/> is null.</exception>
		public static OutpLowQR Parse(string response)
		{
			if (response == null)
			{
				throw new ArgumentNullException("response");
			}
			string value = response.Trim().ToUpperInvariant();
			if (value == "GRO" || value == "GROUND")
			{
				return new OutpLowQR(true);
			}
			if (value == "FLO" || value == "FLOAT")
			{
				return new OutpLowQR(false);
			}
			return new OutpLowQR(true);
		}
	}
}
