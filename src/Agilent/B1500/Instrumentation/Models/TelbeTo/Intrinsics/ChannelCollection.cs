using System;
using System.Collections;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// A read-only, ordered list of channels, e.g. the channel list of <see cref="Init"/> and <see cref="Abor"/>.
	/// </summary>
	public class ChannelCollection : ReadOnlyCollectionBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ChannelCollection"/> class.
		/// </summary>
		/// <param name="channels">The channels, in order; none of them null.</param>
		public ChannelCollection(Channel[] channels)
		{
			if (channels == null)
			{
				throw new ArgumentNullException("channels");
			}
			foreach (Channel channel in channels)
			{
				if (channel == null)
				{
					throw new ArgumentNullException("channels");
				}
				this.InnerList.Add(channel);
			}
		}

		/// <summary>
		/// Gets the channel at the specified position.
		/// </summary>
		/// <param name="index">The zero-based position.</param>
		public Channel this[int index]
		{
			get
			{
				return (Channel)this.InnerList[index];
			}
		}
	}
}
