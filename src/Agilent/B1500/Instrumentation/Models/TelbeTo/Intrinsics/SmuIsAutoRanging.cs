namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// Represents full automatic current source ranging; its only instance is <see cref="SmuIsRanging.IsAuto"/>.
	/// </summary>
	/// <remarks>
	/// With this ranging the resolution of a source value follows the range automatic ranging picks for it.
	/// </remarks>
	/// <threadsafety static="true" instance="true"/>
	public sealed class SmuIsAutoRanging : SmuIsRanging
	{
		/// <summary>
		/// Initializes the instance <see cref="SmuIsRanging.IsAuto"/>.
		/// </summary>
		/// <param name="name">The name of the ranging.</param>
		/// <param name="integralValue">The code of the ranging.</param>
		internal SmuIsAutoRanging(string name, int integralValue)
			: base(name, integralValue)
		{
		}
	}
}
