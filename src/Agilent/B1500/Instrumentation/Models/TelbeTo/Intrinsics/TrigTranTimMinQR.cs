using System;
using System.Globalization;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The reply to <see cref="TrigTranTimMinQ"/>: the shortest transient timer period in seconds, e.g. "+1.0E-5".
	/// </summary>
	public class TrigTranTimMinQR
	{
		private readonly double minPeriod;

		private TrigTranTimMinQR(double minPeriod)
		{
			this.minPeriod = minPeriod;
		}

		/// <summary>
		/// Gets the shortest timer period in s.
		/// </summary>
		public double MinPeriod
		{
			get
			{
				return this.minPeriod;
			}
		}

		/// <summary>
		/// Parses a reply.
		/// </summary>
		/// <param name="response">The reply text.</param>
		/// <returns>The parsed reply.</returns>
		/// <exception cref="ArgumentNullException"><paramref name="response"/> is null.</exception>
		/// <exception cref="FormatException">The reply is not a number.</exception>
		public static TrigTranTimMinQR Parse(string response)
		{
			if (response == null)
			{
				throw new ArgumentNullException("response");
			}
			return new TrigTranTimMinQR(double.Parse(response.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture));
		}
	}
}
