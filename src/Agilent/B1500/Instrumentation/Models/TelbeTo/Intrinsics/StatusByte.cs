namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The status byte of the instrument, as read by a serial poll or passed with a service request.
	/// </summary>
	public class StatusByte
	{
		/// <summary>
		/// The message available bit (MAV), bit 4.
		/// </summary>
		private const int MessageAvailableBit = 1 << 4;

		/// <summary>
		/// The event status summary bit (ESB), bit 5.
		/// </summary>
		private const int EventStatusBit = 1 << 5;

		private readonly int value;

		/// <summary>
		/// Initializes a new instance of the <see cref="StatusByte"/> class.
		/// </summary>
		/// <param name="value">The status byte value.</param>
		public StatusByte(int value)
		{
			this.value = value;
		}

		/// <summary>
		/// Gets whether a reply waits in the output buffer (MAV, bit 4).
		/// </summary>
		public bool OutputBuffer
		{
			get
			{
				return (this.value & MessageAvailableBit) != 0;
			}
		}

		/// <summary>
		/// Gets whether an event enabled by *ESE occurred (ESB, bit 5).
		/// </summary>
		public bool EventStatus
		{
			get
			{
				return (this.value & EventStatusBit) != 0;
			}
		}
	}
}
