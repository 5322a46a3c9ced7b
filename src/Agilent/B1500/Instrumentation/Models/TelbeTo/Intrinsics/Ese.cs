namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The common command "*ESE &lt;n&gt;": sets the standard event status enable register, i.e. which events
	/// set the event status summary bit of the status byte. The bits are set through <see cref="Enabling"/>.
	/// </summary>
	public class Ese : Command
	{
		private readonly EnableBits enabling;

		/// <summary>
		/// Initializes a new instance of the <see cref="Ese"/> class with no bit enabled.
		/// </summary>
		public Ese()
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
		/// Gets the message text, e.g. "*ESE 60".
		/// </summary>
		/// <returns>The message.</returns>
		public override string ToCommandString()
		{
			return "*ESE " + Format(this.enabling.Value);
		}

		/// <summary>
		/// The bits of the standard event status enable register.
		/// </summary>
		public sealed class EnableBits
		{
			private bool queryError;
			private bool deviceError;
			private bool executionError;
			private bool commandError;

			internal EnableBits()
			{
			}

			/// <summary>
			/// Gets or sets whether query errors (bit 2) are summarised.
			/// </summary>
			public bool QueryError
			{
				get
				{
					return this.queryError;
				}
				set
				{
					this.queryError = value;
				}
			}

			/// <summary>
			/// Gets or sets whether device-dependent errors (bit 3) are summarised.
			/// </summary>
			public bool DeviceError
			{
				get
				{
					return this.deviceError;
				}
				set
				{
					this.deviceError = value;
				}
			}

			/// <summary>
			/// Gets or sets whether execution errors (bit 4) are summarised.
			/// </summary>
			public bool ExecutionError
			{
				get
				{
					return this.executionError;
				}
				set
				{
					this.executionError = value;
				}
			}

			/// <summary>
			/// Gets or sets whether command errors (bit 5) are summarised.
			/// </summary>
			public bool CommandError
			{
				get
				{
					return this.commandError;
				}
				set
				{
					this.commandError = value;
				}
			}

			/// <summary>
			/// Gets the register value.
			/// </summary>
			internal int Value
			{
				get
				{
					return (this.queryError ? 1 << 2 : 0)
						| (this.deviceError ? 1 << 3 : 0)
						| (this.executionError ? 1 << 4 : 0)
						| (this.commandError ? 1 << 5 : 0);
				}
			}
		}
	}
}
