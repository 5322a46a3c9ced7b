using System;
using System.Text;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// Base of the messages that take a channel list parameter, e.g. ":INIT (@1,2)". The list holds the
	/// channel numbers within the frame (<see cref="Channel.SlotNumber"/>) of the channels given.
	/// </summary>
	public abstract class ChannelListCommand : Command
	{
		private readonly ChannelCollection channels;

		/// <summary>
		/// Initializes a new instance of the <see cref="ChannelListCommand"/> class.
		/// </summary>
		/// <param name="channels">The channels, all of one frame; at least one.</param>
		/// <exception cref="ArgumentNullException"><paramref name="channels"/> is null.</exception>
		/// <exception cref="ArgumentException"><paramref name="channels"/> is empty.</exception>
		protected ChannelListCommand(ChannelCollection channels)
		{
			if (channels == null)
			{
				throw new ArgumentNullException("channels");
			}
			if (channels.Count == 0)
			{
				throw new ArgumentException("The channel list is empty.", "channels");
			}
			this.channels = channels;
		}

		/// <summary>
		/// Gets the channel list parameter.
		/// </summary>
		/// <returns>The list, e.g. "(@1,2)".</returns>
		protected string FormatChannels()
		{
			StringBuilder text = new StringBuilder("(@");
			for (int i = 0; i < this.channels.Count; i++)
			{
				if (i > 0)
				{
					text.Append(',');
				}
				text.Append(Format(this.channels[i].SlotNumber));
			}
			return text.Append(')').ToString();
		}
	}
}
