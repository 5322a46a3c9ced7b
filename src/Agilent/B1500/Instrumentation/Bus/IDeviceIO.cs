using System;

namespace Agilent.B1500.Instrumentation.Bus
{
	/// <summary>
	/// A message-based I/O session with one instrument on a bus (GPIB, USB, LAN).
	/// </summary>
	public interface IDeviceIO
	{
		/// <summary>
		/// Gets or sets the I/O timeout, in milliseconds.
		/// </summary>
		int Timeout { get; set; }

		/// <summary>
		/// Gets or sets the separator of the elements of a list reply, e.g. ",".
		/// </summary>
		string ListSeparator { get; set; }

		/// <summary>
		/// Sends one message to the instrument.
		/// </summary>
		/// <param name="message">The message, without terminator.</param>
		void Write(string message);

		/// <summary>
		/// Reads one reply as a string, without its terminator.
		/// </summary>
		/// <returns>The reply.</returns>
		string ReadAsString();

		/// <summary>
		/// Reads one reply as an integer.
		/// </summary>
		/// <returns>The reply.</returns>
		int ReadAsInt();

		/// <summary>
		/// Reads one reply as a list, split at <see cref="ListSeparator"/>.
		/// </summary>
		/// <returns>The elements of the reply.</returns>
		string[] ReadListAsStringArray();

		/// <summary>
		/// Reads the specified number of bytes.
		/// </summary>
		/// <param name="count">The number of bytes to read.</param>
		/// <returns>The bytes read.</returns>
		byte[] ReadAsByteArray(int count);

		/// <summary>
		/// Reads the status byte of the instrument by a serial poll.
		/// </summary>
		/// <returns>The status byte.</returns>
		byte ReadStatusByte();

		/// <summary>
		/// Occurs when the instrument requests service (SRQ).
		/// </summary>
		event SrqEventHandler SrqAsserted;

		/// <summary>
		/// Sends a device clear to the instrument.
		/// </summary>
		void Clear();

		/// <summary>
		/// Closes the session.
		/// </summary>
		void Close();

		/// <summary>
		/// Throws the timeout exception of this session, reporting the current <see cref="Timeout"/>.
		/// </summary>
		/// <exception cref="ServiceInterface.TimeoutException">Always.</exception>
		void ThrowTimeoutException();
	}
}
