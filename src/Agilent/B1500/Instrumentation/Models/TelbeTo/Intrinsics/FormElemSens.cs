namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The message ":FORMat:ELEMents:SENSe VOLTage,CURRent,TIME": each measured point is sent as voltage, current and time.
	/// </summary>
	public class FormElemSens : Command
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="FormElemSens"/> class.
		/// </summary>
		public FormElemSens()
		{
		}

		/// <summary>
		/// Gets the message text, e.g. ":FORM:ELEM:SENS VOLT,CURR,TIME".
		/// </summary>
		/// <returns>The message.</returns>
		public override string ToCommandString()
		{
			return ":FORM:ELEM:SENS VOLT,CURR,TIME";
		}
	}
}
