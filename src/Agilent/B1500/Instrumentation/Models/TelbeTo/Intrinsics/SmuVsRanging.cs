using Dat = Agilent.B1500.DataModels;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// Represents a voltage source ranging of an SMU: how the source range is chosen for a source value.
	/// </summary>
	/// <remarks>
	/// <see cref="VsAuto"/> (a <see cref="SmuVsAutoRanging"/>) picks the smallest range that holds the value;
	/// a limited automatic ranging such as <see cref="Vs2VLimitedAuto"/> picks the smallest range that holds
	/// the value and is not below its own range. The traits of an SMU (<c>SmuTraits.GetVsRange</c>) resolve a
	/// ranging and a value into an <see cref="SmuVsRange"/>.
	/// <see cref="IntegralValue"/> is the ranging's code: 0 for automatic ranging, else the range in units of
	/// 100 mV (2 for 200 mV up to 2000 for 200 V). The measurement ranging fixed on the same range has the
	/// negated code (see <see cref="SmuVmRanging"/>).
	/// Every ranging is a singleton and compares by reference.
	/// </remarks>
	/// <threadsafety static="true" instance="true"/>
	public class SmuVsRanging : Dat.Descriptor
	{
		/// <summary>
		/// Represents full automatic ranging.
		/// </summary>
		public static readonly SmuVsRanging VsAuto = new SmuVsAutoRanging("AUTO", 0);
		/// <summary>
		/// Represents automatic ranging from the 200 mV range up.
		/// </summary>
		public static readonly SmuVsRanging Vs200mVLimitedAuto = new SmuVsRanging("200mV LIMITED AUTO", 2);
		/// <summary>
		/// Represents automatic ranging from the 2 V range up.
		/// </summary>
		public static readonly SmuVsRanging Vs2VLimitedAuto = new SmuVsRanging("2V LIMITED AUTO", 20);
		/// <summary>
		/// Represents automatic ranging from the 20 V range up.
		/// </summary>
		public static readonly SmuVsRanging Vs20VLimitedAuto = new SmuVsRanging("20V LIMITED AUTO", 200);
		/// <summary>
		/// Represents automatic ranging from the 200 V range up.
		/// </summary>
		public static readonly SmuVsRanging Vs200VLimitedAuto = new SmuVsRanging("200V LIMITED AUTO", 2000);

		/// <summary>
		/// The code of the ranging.
		/// </summary>
		private readonly int integralValue;

		/// <summary>
		/// Initializes a new instance of the SmuVsRanging class.
		/// </summary>
		/// <param name="name">The name of the ranging.</param>
		/// <param name="integralValue">The code of the ranging.</param>
		internal SmuVsRanging(string name, int integralValue)
			: base(name)
		{
			this.integralValue = integralValue;
		}

		/// <summary>
		/// Gets the code of the ranging: 0 for automatic ranging, else the lowest range in units of 100 mV.
		/// </summary>
		public int IntegralValue
		{
			get
			{
				return this.integralValue;
			}
		}
	}
}
