namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The message ":FORMat[:DATA] REAL,64": measured data are sent as 8-byte IEEE 754 binary numbers (see <see cref="DataFmtIEEE754"/>).
	/// </summary>
	public class FormData : Command
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="FormData"/> class.
		/// </summary>
		public FormData()
		{
		}

		/// <summary>
		/// Gets the message text, e.g. ":FORM:DATA REAL,64".
		/// </summary>
		/// <returns>The message.</returns>
		public override string ToCommandString()
		{
			return ":FORM:DATA REAL,64";
		}
	}
}
