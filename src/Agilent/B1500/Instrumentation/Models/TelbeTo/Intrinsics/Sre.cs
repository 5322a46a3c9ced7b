namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The common command "*SRE &lt;n&gt;": sets the service request enable register, i.e. which summary bits
	/// of the status byte raise a service request. The bits are set through <see cref="Enabling"/>.
	/// </summary>
	public class Sre : Command
	{
		private readonly EnableBits enabling;

		/// <summary>
		/// Initializes a new instance of the <see cref="Sre"/> class with no bit enabled.
		/// </summary>
		public Sre()
		{
			this.enabling = new EnableBits();
		}

		/// <summary>
		/// Gets the bits to be enabled.
		/// </summary>
		public EnableBits Enabling
		{
			get
			{
				return this.enabling;
			}
		}

		/// <summary>
		/// Gets the message text, e.g. "*SRE 32".
		/// </summary>
		/// <returns>The message.</returns>
		public override string ToCommandString()
		{
			return "*SRE " + Format(this.enabling.Value);
		}

		/// <summary>
		/// The bits of the service request enable register.
		/// </summary>
		public sealed class EnableBits
		{
			/// <summary>
			/// The event status summary bit (ESB), bit 5.
			/// </summary>
			private const int EventStatusBit = 1 << 5;

			private bool eventStatus;

			internal EnableBits()
			{
			}

			/// <summary>
			/// Gets or sets whether the event status summary (bit 5) raises a service request.
			/// </summary>
			public bool EventStatus
			{
				get
				{
					return this.eventStatus;
				}
				set
				{
					this.eventStatus = value;
				}
			}

			/// <summary>
			/// Gets the register value.
			/// </summary>
			internal int Value
			{
				get
				{
					return this.eventStatus ? EventStatusBit : 0;
				}
			}
		}
	}
}
