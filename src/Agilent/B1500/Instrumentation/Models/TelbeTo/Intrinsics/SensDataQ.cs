namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The query ":SENSe[c]:DATA? CURRent,&lt;count&gt;": asks for the next measured points of the channel. The reply is a
	/// binary block of voltage, current and time per point in the format set by <see cref="FormElemSens"/>,
	/// <see cref="FormData"/> and <see cref="FormBordSwap"/>.
	/// </summary>
	public class SensDataQ : ChannelCommand
	{
		private int count;

		/// <summary>
		/// Initializes a new instance of the <see cref="SensDataQ"/> class.
		/// </summary>
		public SensDataQ()
		{
		}

		/// <summary>
		/// Gets or sets the number of points to read.
		/// </summary>
		public int Count
		{
			get
			{
				return this.count;
			}
			set
			{
				this.count = value;
			}
		}

		/// <summary>
		/// Gets the message text, e.g. ":SENS1:DATA? CURR,&lt;value&gt;".
		/// </summary>
		/// <returns>The message.</returns>
		public override string ToCommandString()
		{
			return ":SENS" + this.Suffix + ":DATA? CURR," + Format(this.count);
		}

		/// <summary>
		/// Gets the mnemonic, the header without its query mark, e.g. ":SENS1:DATA". The reply is a binary
		/// data block rather than a text answer, so code that answers text queries by their mnemonic
		/// (those containing '?') does not take this data transfer for one of them.
		/// </summary>
		/// <returns>The mnemonic.</returns>
		public override string PeekMnemonic()
		{
			return ":SENS" + this.Suffix + ":DATA";
		}
	}
}
