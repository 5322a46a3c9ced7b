/*
 * Holds an ordered list of per-channel monitor setups and creates new entries from resource
 * descriptors through a provider set. Entries are found by instance or by resource descriptor, and
 * they are moved and removed through the base sequence. GetMonitoredChannels reports, in list
 * order, the channels of enabled entries that are not NullSmu placeholders. Clones share the
 * provider set of the source.
 */
namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
	using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
	using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
	using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;
	using Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;

	using System.Collections;

	public class MonitorSetupSequence : SetupSequence, IMonitorSetupSequence
	{
		#region monitor setup management members
		IChannelUnitMonitorSetup IMonitorSetupSequence.this[int index]
		{
			get {return this[index];}
		}
		
		public ChannelUnitMonitorSetup this[int index]
		{
			get {return (ChannelUnitMonitorSetup)base[index];}
		}

		public override object Clone()
		{
			return new MonitorSetupSequence(this);
		}

		/// <summary>
		/// Matches a setup whose resource descriptor equals the key; Setup objects of other types
		/// never match.
		/// </summary>
		public class ResourceEquality : IPredicate
		{
			private readonly IResourceDescriptor key;

			public ResourceEquality(IResourceDescriptor key)
			{
				this.key = key;
			}

			public bool Test(Setup x)
			{
				ChannelUnitMonitorSetup setup = x as ChannelUnitMonitorSetup;
				return (setup != null) && ((setup).ResDscr.Equals(this.key));
			}
		}

		public int IndexOf(IChannelUnitMonitorSetup setup)
		{
			// An interface argument that is not a Setup reaches the base as null.
			return base.IndexOf(setup as Setup);
		}

		public int IndexOf(IResourceDescriptor resDscr)
		{
			return base.IndexOf(new ResourceEquality(resDscr));
		}

		public ChannelUnitMonitorSetup Insert(int index, IResourceDescriptor resDscr)
		{
			Throw.ForNull(resDscr);
			ChannelUnitMonitorSetup result = this.providers.Create(this.Context, resDscr);
			// When no provider creates a setup, nothing is inserted and null is returned.
			if (result != null)
			{
				base.Insert(index, result);
			}
			return result;
		}

		public ChannelUnitMonitorSetup Add(IResourceDescriptor resDscr)
		{
			Throw.ForNull(resDscr);
			ChannelUnitMonitorSetup result = this.providers.Create(this.Context, resDscr);
			if (result != null)
			{
				base.Add(result);
			}
			return result;
		}

		public void AddRange(IResourceDescriptorSet resDscrs)
		{
			Throw.ForNull(resDscrs);
			// Every descriptor must yield a setup. If any one fails, the method returns before
			// adding, so the sequence is left unchanged.
			ChannelUnitMonitorSetup[] setups = new ChannelUnitMonitorSetup[resDscrs.Count];
			int i = 0;
			for (i = 0; i < setups.Length; i++)
			{
				setups[i] = this.providers.Create(this.Context, resDscrs[i]);
				if (setups[i] == null)
				{
					return;
				}
			}
			base.AddRange(setups);
		}

		public int Move(IChannelUnitMonitorSetup setup, int step)
		{
			return base.Move(setup as Setup, step);
		}

		public void Remove(IChannelUnitMonitorSetup setup)
		{
			base.Remove(setup as Setup);
		}

		public ChannelUnitMonitorSetup[] ToArray()
		{
			return (ChannelUnitMonitorSetup[])base.ToArray(typeof(ChannelUnitMonitorSetup));
		}
		#endregion

		#region monitor setup management members
		public ChannelCollection GetMonitoredChannels()
		{
			ArrayList result = new ArrayList();
			for (int i = 0; i < this.Count; i++)
			{
				ChannelUnitMonitorSetup setup = this[i];
				// NullSmu placeholders and disabled entries are left out; for example, entries
				// enabled, disabled, enabled give two channels.
				if ((!(setup.ChannelUnit is NullSmu)) && (setup.Enabled))
				{
					result.Add(setup.ChannelUnit.Channel);
				}
			}

			return new ChannelCollection(result.ToArray(typeof(Channel)) as Channel[]);
		}
		#endregion

		public MonitorSetupSequence() : this(new ChannelUnitMonitorSetupProviderSet())
		{
		}

		public MonitorSetupSequence(ChannelUnitMonitorSetup[] setups) : this(setups, new ChannelUnitMonitorSetupProviderSet())
		{
		}

		protected MonitorSetupSequence(ChannelUnitMonitorSetupProviderSet providers)
		{
			Throw.ForNull(providers);
			this.providers = providers;
		}

		protected MonitorSetupSequence(ChannelUnitMonitorSetup[] setups, ChannelUnitMonitorSetupProviderSet providers) : base(setups)
		{
			Throw.ForNull(providers);
			this.providers = providers;
		}

		protected MonitorSetupSequence(MonitorSetupSequence x) : base(x)
		{
			// The provider set is shared with the source, not copied.
			this.providers = x.providers;
		}

		/// <summary>
		/// Factory for the setups created by Insert, Add and AddRange; the non-copy constructors
		/// reject null for it.
		/// </summary>
		private ChannelUnitMonitorSetupProviderSet providers;
	}
}
