using System.Globalization;
using IAsciiCommand = Agilent.B1500.Instrumentation.Models.Generic.Intrinsics.IAsciiCommand;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// Base class of the instrument's SCPI messages. A message is its header (e.g. ":SOUR1:VOLT"),
	/// optionally followed by a space and its parameters; numbers are written with the invariant
	/// culture so that the text never depends on the host's locale.
	/// </summary>
	public abstract class Command : ICommand, IAsciiCommand
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="Command"/> class.
		/// </summary>
		protected Command()
		{
		}

		/// <summary>
		/// Gets the message text, as it is written to the instrument.
		/// </summary>
		/// <returns>The message, e.g. ":SOUR1:VOLT 0.5".</returns>
		public abstract string ToCommandString();

		/// <summary>
		/// Gets the header of the message: the text before its first space (a query keeps its '?').
		/// </summary>
		/// <returns>The header, e.g. ":INIT" or ":SYST:ERR?".</returns>
		public virtual string PeekMnemonic()
		{
			string text = this.ToCommandString();
			int space = text.IndexOf(' ');
			return space < 0 ? text : text.Substring(0, space);
		}

		/// <summary>
		/// Returns the message text.
		/// </summary>
		/// <returns>The same as <see cref="ToCommandString"/>.</returns>
		public override string ToString()
		{
			return this.ToCommandString();
		}

		/// <summary>
		/// Formats a real parameter so that it reads back to the same value, independent of culture.
		/// </summary>
		/// <param name="value">The value.</param>
		/// <returns>The value as text, e.g. "0.5" or "1E-05".</returns>
		protected static string Format(double value)
		{
			return value.ToString("R", CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Formats an integral parameter independent of culture.
		/// </summary>
		/// <param name="value">The value.</param>
		/// <returns>The value as text.</returns>
		protected static string Format(int value)
		{
			return value.ToString(CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Formats a list of real parameters as comma-separated values, independent of culture.
		/// </summary>
		/// <param name="values">The values.</param>
		/// <returns>The values as text, e.g. "0,0.5,1".</returns>
		/// <exception cref="System.ArgumentNullException"><paramref name="values"/> is null.</exception>
		protected static string FormatList(double[] values)
		{
			if (values == null)
			{
				throw new System.ArgumentNullException("values");
			}
			string[] texts = new string[values.Length];
			for (int i = 0; i < values.Length; i++)
			{
				texts[i] = Format(values[i]);
			}
			return string.Join(",", texts);
		}
	}
}
