using System;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The reply to <see cref="IdnQ"/>: the comma-separated identity of the instrument, one value per
	/// <see cref="Fields"/> member, e.g. "Keysight Technologies,B2902A,MY12345678,3.0.1234.5678".
	/// </summary>
	public class IdnQR
	{
		private readonly string[] values;

		private IdnQR(string[] values)
		{
			this.values = values;
		}

		/// <summary>
		/// Gets the firmware revision; null when the instrument did not tell it.
		/// </summary>
		public string Revision
		{
			get
			{
				return this.values[(int)Fields.Revision];
			}
		}

		/// <summary>
		/// Parses a reply read as comma-separated values. Missing or null values stay null, so an array
		/// of nulls stands for an instrument that did not answer.
		/// </summary>
		/// <param name="response">The values, in the order of <see cref="Fields"/>.</param>
		/// <returns>The parsed reply.</returns>
		/// <exception cref="ArgumentNullException"><paramref name="response"/> is null.</exception>
		public static IdnQR Parse(string[] response)
		{
			if (response == null)
			{
				throw new ArgumentNullException("response");
			}
			string[] values = new string[Enum.GetValues(typeof(Fields)).Length];
			for (int i = 0; i < values.Length && i < response.Length; i++)
			{
				values[i] = response[i] == null ? null : response[i].Trim();
			}
			return new IdnQR(values);
		}

		/// <summary>
		/// The fields of the identity, in reply order.
		/// </summary>
		public enum Fields
		{
			/// <summary>
			/// The manufacturer.
			/// </summary>
			Manufacturer,

			/// <summary>
			/// The model number, e.g. B2902A.
			/// </summary>
			Model,

			/// <summary>
			/// The serial number.
			/// </summary>
			SerialNumber,

			/// <summary>
			/// The firmware revision.
			/// </summary>
			Revision
		}
	}
}
