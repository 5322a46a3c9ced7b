using System;
using System.Globalization;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The reply to <see cref="SystLfrQ"/>: the power-line frequency, "50" or "60" (a sign or a decimal
	/// form such as "+5.0E+01" is accepted too).
	/// </summary>
	public class SystLfrQR
	{
		private readonly SystLfr.Frequencies frequency;

		private SystLfrQR(SystLfr.Frequencies frequency)
		{
			this.frequency = frequency;
		}

		/// <summary>
		/// Gets the power-line frequency.
		/// </summary>
		public SystLfr.Frequencies Frequency
		{
			get
			{
				return this.frequency;
			}
		}

		/// <summary>
		/// Parses a reply.
		/// </summary>
		/// <param name="response">The reply text.</param>
		/// <returns>The parsed reply.</returns>
		/// <exception cref="ArgumentNullException"><paramref name="response"/> is null.</exception>
		/// <exception cref="FormatException">The reply is neither 50 nor 60.</exception>
		public static SystLfrQR Parse(string response)
		{
			if (response == null)
			{
				throw new ArgumentNullException("response");
			}
			double hz = double.Parse(response.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture);
			if (hz == 50.0)
			{
				return new SystLfrQR(SystLfr.Frequencies.F50);
			}
			if (hz == 60.0)
			{
				return new SystLfrQR(SystLfr.Frequencies.F60);
			}
			throw new FormatException("Not a power-line frequency: " + response);
		}
	}
}
