namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// Base of the messages ":SENSe[c]:CURRent:RANGe:AUTO:MODE NORMal|RESolution|SPEed", the rule of the automatic current measurement ranging.
	/// </summary>
	public abstract class SensCurrRangAutoMode : ChannelCommand
	{
		private readonly string mode;

		/// <summary>
		/// Initializes a new instance of the <see cref="SensCurrRangAutoMode"/> class.
		/// </summary>
		/// <param name="mode">The mode parameter: NORM, RES or SPE.</param>
		protected SensCurrRangAutoMode(string mode)
		{
			this.mode = mode;
		}

		/// <summary>
		/// Gets the message text, e.g. ":SENS1:CURR:RANG:AUTO:MODE &lt;n&gt;".
		/// </summary>
		/// <returns>The message.</returns>
		public override string ToCommandString()
		{
			return ":SENS" + this.Suffix + ":CURR:RANG:AUTO:MODE " + this.mode;
		}
	}
}
