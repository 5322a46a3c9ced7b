namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The message ":SYSTem:TIME:TIMer:COUNt:RESet:AUTO ON": the time stamp restarts from zero with every initiate.
	/// </summary>
	public class SystTimeTimResetAutoOn : Command
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SystTimeTimResetAutoOn"/> class.
		/// </summary>
		public SystTimeTimResetAutoOn()
		{
		}

		/// <summary>
		/// Gets the message text, e.g. ":SYST:TIME:TIM:COUN:RES:AUTO ON".
		/// </summary>
		/// <returns>The message.</returns>
		public override string ToCommandString()
		{
			return ":SYST:TIME:TIM:COUN:RES:AUTO ON";
		}
	}
}
