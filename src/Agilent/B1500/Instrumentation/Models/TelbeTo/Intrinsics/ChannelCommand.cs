using System;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// Base class of the messages that address one channel of the instrument. The channel number
	/// within its frame (<see cref="Intrinsics.Channel.SlotNumber"/>) is the numeric suffix of the
	/// first header node, e.g. ":SOUR2:VOLT 1" for channel 2.
	/// </summary>
	public abstract class ChannelCommand : Command
	{
		private Channel channel;

		/// <summary>
		/// Initializes a new instance of the <see cref="ChannelCommand"/> class; the channel is set
		/// afterwards through <see cref="Channel"/>.
		/// </summary>
		protected ChannelCommand()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ChannelCommand"/> class for the specified channel.
		/// </summary>
		/// <param name="channel">The addressed channel.</param>
		protected ChannelCommand(Channel channel)
		{
			this.channel = channel;
		}

		/// <summary>
		/// Gets or sets the addressed channel.
		/// </summary>
		public Channel Channel
		{
			get
			{
				return this.channel;
			}
			set
			{
				this.channel = value;
			}
		}

		/// <summary>
		/// Gets the channel suffix of the header, the channel number within its frame.
		/// </summary>
		/// <exception cref="InvalidOperationException">No channel is set.</exception>
		protected string Suffix
		{
			get
			{
				if (this.channel == null)
				{
					throw new InvalidOperationException("The command has no channel.");
				}
				return Format(this.channel.SlotNumber);
			}
		}
	}
}
