using System;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The reply to <see cref="OptQ"/>: the comma-separated list of installed options.
	/// </summary>
	public class OptQR
	{
		private readonly string[] options;

		private OptQR(string[] options)
		{
			this.options = options;
		}

		/// <summary>
		/// Gets the installed options, in reply order, without blanks or quotes.
		/// </summary>
		public string[] Options
		{
			get
			{
				return (string[])this.options.Clone();
			}
		}

		/// <summary>
		/// Parses a reply.
		/// </summary>
		/// <param name="response">The reply text.</param>
		/// <returns>The parsed reply.</returns>
		/// <exception cref="ArgumentNullException"><paramref name="response"/> is null.</exception>
		public static OptQR Parse(string response)
		{
			if (response == null)
			{
				throw new ArgumentNullException("response");
			}
			string[] options = response.Split(',');
			for (int i = 0; i < options.Length; i++)
			{
				options[i] = options[i].Trim().Trim('"');
			}
			return new OptQR(options);
		}
	}
}
