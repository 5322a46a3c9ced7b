using System;

namespace Agilent.B1500.Instrumentation.Models.Generic.Intrinsics
{
	/// <summary>
	/// A command that is sent to an instrument as one ASCII message.
	/// </summary>
	public interface IAsciiCommand
	{
		/// <summary>
		/// Gets the message text, as it is written to the instrument.
		/// </summary>
		/// <returns>The message.</returns>
		string ToCommandString();

		/// <summary>
		/// Gets the mnemonic (the header) of the message, without its parameters.
		/// </summary>
		/// <returns>The mnemonic.</returns>
		string PeekMnemonic();
	}
}
