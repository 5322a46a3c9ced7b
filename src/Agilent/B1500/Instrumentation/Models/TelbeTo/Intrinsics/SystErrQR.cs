using System;
using System.Globalization;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The reply to <see cref="SystErrQ"/>: an error code and its message, e.g. <c>-113,"Undefined header"</c>.
	/// Code 0 means that the error queue is empty (<c>0,No Error.</c> or <c>+0,"No error"</c>).
	/// </summary>
	public class SystErrQR
	{
		private readonly int code;
		private readonly string message;

		private SystErrQR(int code, string message)
		{
			this.code = code;
			this.message = message;
		}

		/// <summary>
		/// Gets the error code; 0 for no error.
		/// </summary>
		public int Code
		{
			get
			{
				return this.code;
			}
		}

		/// <summary>
		/// Gets the error message, without its quotes.
		/// </summary>
		public string Message
		{
			get
			{
				return this.message;
			}
		}

		/// <summary>
		/// Parses a reply read as comma-separated values; commas inside the message are kept.
		/// </summary>
		/// <param name="response">The values: the code, then the message (possibly split at its commas).</param>
		/// <returns>The parsed reply.</returns>
		/// <exception cref="ArgumentNullException"><paramref name="response"/> is null.</exception>
		/// <exception cref="FormatException">The reply is empty or its code is not an integer.</exception>
		public static SystErrQR Parse(string[] response)
		{
			if (response == null)
			{
				throw new ArgumentNullException("response");
			}
			if (response.Length == 0 || response[0] == null)
			{
				throw new FormatException("The error reply is empty.");
			}
			int code = int.Parse(response[0].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture);
			string message = string.Join(",", response, 1, response.Length - 1).Trim();
			if (message.Length >= 2 && message[0] == '"' && message[message.Length - 1] == '"')
			{
				message = message.Substring(1, message.Length - 2);
			}
			return new SystErrQR(code, message);
		}
	}
}
