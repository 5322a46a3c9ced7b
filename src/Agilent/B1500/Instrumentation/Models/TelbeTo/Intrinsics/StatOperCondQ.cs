namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The query ":STATus:OPERation:CONDition?": asks the operation condition register; its answer also tells that the
	/// commands before it were processed.
	/// </summary>
	public class StatOperCondQ : Command
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="StatOperCondQ"/> class.
		/// </summary>
		public StatOperCondQ()
		{
		}

		/// <summary>
		/// Gets the message text, e.g. ":STAT:OPER:COND?".
		/// </summary>
		/// <returns>The message.</returns>
		public override string ToCommandString()
		{
			return ":STAT:OPER:COND?";
		}
	}
}
