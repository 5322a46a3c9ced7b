using Dat = Agilent.B1500.DataModels;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// Represents the logarithmic sweep modes: the ratio between two sweep points is constant.
	/// </summary>
	/// <threadsafety static="true" instance="true"/>
	public class LogSweepMode : SweepMode
	{
		/// <summary>
		/// Represents the logarithmic single sweep (code 2).
		/// </summary>
		public static readonly LogSweepMode Single;
		/// <summary>
		/// Represents the logarithmic double sweep (code 4), a <see cref="LogDoubleSweepMode"/>.
		/// </summary>
		public static readonly LogSweepMode Double;

		static LogSweepMode()
		{
			Single = new LogSweepMode(2, SweepMode.SingleLocus);
			Double = new LogDoubleSweepMode();
		}

		/// <summary>
		/// Initializes a new instance of the LogSweepMode class.
		/// </summary>
		/// <param name="code">The code of the mode.</param>
		/// <param name="locus">The locus of the mode.</param>
		protected LogSweepMode(int code, Dat.IDescriptor locus)
			: base(code, locus)
		{
		}
	}
}
