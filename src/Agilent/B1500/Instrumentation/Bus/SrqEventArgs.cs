using System;

namespace Agilent.B1500.Instrumentation.Bus
{
	/// <summary>
	/// Holds the status byte that came with a service request.
	/// </summary>
	public class SrqEventArgs : EventArgs
	{
		private readonly byte statusByte;

		/// <summary>
		/// Initializes a new instance of the SrqEventArgs class.
		/// </summary>
		/// <param name="statusByte">The status byte of the instrument.</param>
		public SrqEventArgs(byte statusByte)
		{
			this.statusByte = statusByte;
		}

		/// <summary>
		/// Gets the status byte of the instrument.
		/// </summary>
		public byte StatusByte
		{
			get { return this.statusByte; }
		}
	}
}
