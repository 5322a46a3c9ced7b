namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The common query "*OPC?": answers 1 once every pending operation is complete; <see cref="OpcQR"/> reads the reply.
	/// </summary>
	public class OpcQ : Command
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="OpcQ"/> class.
		/// </summary>
		public OpcQ()
		{
		}

		/// <summary>
		/// Gets the message text, e.g. "*OPC?".
		/// </summary>
		/// <returns>The message.</returns>
		public override string ToCommandString()
		{
			return "*OPC?";
		}
	}
}
