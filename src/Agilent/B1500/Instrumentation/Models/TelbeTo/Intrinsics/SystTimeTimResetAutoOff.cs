namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The message ":SYSTem:TIME:TIMer:COUNt:RESet:AUTO OFF": the time stamp keeps running across initiates.
	/// </summary>
	public class SystTimeTimResetAutoOff : Command
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SystTimeTimResetAutoOff"/> class.
		/// </summary>
		public SystTimeTimResetAutoOff()
		{
		}

		/// <summary>
		/// Gets the message text, e.g. ":SYST:TIME:TIM:COUN:RES:AUTO OFF".
		/// </summary>
		/// <returns>The message.</returns>
		public override string ToCommandString()
		{
			return ":SYST:TIME:TIM:COUN:RES:AUTO OFF";
		}
	}
}
