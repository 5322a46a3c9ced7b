namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// Base of the messages ":SENSe[c]:VOLTage:RANGe:AUTO:MODE NORMal|RESolution|SPEed", the rule of the automatic voltage measurement ranging.
	/// </summary>
	public abstract class SensVoltRangAutoMode : ChannelCommand
	{
		private readonly string mode;

		/// <summary>
		/// Initializes a new instance of the <see cref="SensVoltRangAutoMode"/> class.
		/// </summary>
		/// <param name="mode">The mode parameter: NORM, RES or SPE.</param>
		protected SensVoltRangAutoMode(string mode)
		{
			this.mode = mode;
		}

		/// <summary>
		/// Gets the message text, e.g. ":SENS1:VOLT:RANG:AUTO:MODE &lt;n&gt;".
		/// </summary>
		/// <returns>The message.</returns>
		public override string ToCommandString()
		{
			return ":SENS" + this.Suffix + ":VOLT:RANG:AUTO:MODE " + this.mode;
		}
	}
}
