/*
 * Indexes ChannelUnitPort objects by Channel in a Hashtable, so each channel holds at most one
 * port. Add refuses a channel already present, while the indexer setter silently replaces it.
 */
using System;
using System.Collections;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
	//==========================
	// ChannelUnitPortMap
	//==========================
	public class ChannelUnitPortMap
	{
		private Hashtable map;

		//--------------------
		// ChannelUnitPortMap
		//--------------------
		public ChannelUnitPortMap()
		{
			map = new Hashtable();
		}

		public int Count
		{
			get { return map.Count; }
		}
		//---------
		// this
		//---------
		public ChannelUnitPort this[Channel channel]
		{
			// Yields null when no port is stored for the channel, because Hashtable's indexer
			// returns null for a missing key.
			get { return (ChannelUnitPort)map[channel]; }
			set
			{
				// The key is the channel argument, which need not equal value.Channel.
				Throw.ForNullArgs(channel, value);
				map[channel] = value;
			}
		}

		//---------------
		// Add
		//---------------
		public void Add(ChannelUnitPort port)
		{
			Throw.ForNull(port);
			// A port whose channel is already mapped throws ArgumentException instead of
			// overwriting.
			if (map.ContainsKey(port.Channel))
			{
				throw new ArgumentException();
			}
			map.Add(port.Channel, port);
		}

		//--------
		// Clear
		//--------
		public void Clear()
		{
			map.Clear();
		}

		//---------
		// ToArray
		//---------
		public ChannelUnitPort[] ToArray()
		{
			// The array order follows the Hashtable's enumeration, not the order of insertion.
			ChannelUnitPort[] ports = new ChannelUnitPort[map.Values.Count];
			map.Values.CopyTo(ports, 0);
			return ports;
		}
	}
}
