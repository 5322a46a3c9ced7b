using System;
using System.Xml.Serialization;

using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;


namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
	using ServiceInterface;


	/// <summary>
	/// Represents the monitor set-up of an SMU channel that records either its current or its
	/// voltage; Effective picks which of the two monitors the delegating members act on.
	/// </summary>
	[XmlRoot("SmuIvMonitorSetup", Namespace = "Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives")]
	public class SmuIvMonitorSetup : ChannelUnitMonitorSetup
	{
		SmuIMonitorSetup iMonitor;
		SmuVMonitorSetup vMonitor;
		SetupSwitch effective;


		/// <summary>
		/// Selects the monitor that records the channel's data.
		/// </summary>
		[XmlType(Namespace = "Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.SmuIvMonitorSetup")]
		public enum SetupSwitch
		{
			/// <summary>The current monitor is effective.</summary>
			IMonitor = 0,
			/// <summary>The voltage monitor is effective.</summary>
			VMonitor = 1,
		}


		#region Constructors

		/// <summary>
		/// Creates a set-up for a virtual SMU in a null context, as XmlSerializer needs.
		/// </summary>
		public SmuIvMonitorSetup ()
			: this (new NullSetupContext (), SmuDescriptor.CreateVirtual ())
		{
		}

		/// <summary>
		/// Creates a set-up of the SMU the descriptor names; the current monitor starts effective.
		/// </summary>
		public SmuIvMonitorSetup (ISetupContext context, SmuDescriptor smuDscr)
			: base (context)
		{
			Verify.NotNull (smuDscr);

			this.iMonitor = new SmuIMonitorSetup (context, smuDscr);
			this.vMonitor = new SmuVMonitorSetup (context, smuDscr);

			this.effective = SetupSwitch.IMonitor;
		}

		/// <summary>
		/// Copy constructor: both monitors are cloned, so the copy never shares them.
		/// </summary>
		protected SmuIvMonitorSetup (SmuIvMonitorSetup x)
			: base (x)
		{
			this.iMonitor = (SmuIMonitorSetup) x.iMonitor.Clone ();
			this.vMonitor = (SmuVMonitorSetup) x.vMonitor.Clone ();

			this.effective = x.effective;
		}
		#endregion


		#region Properties

		/// <summary>
		/// Which monitor records the data and is set up.
		/// </summary>
		[XmlElement (typeof (SetupSwitch))]
		public SetupSwitch Effective
		{
			get { return this.effective; }
			set { this.effective = value; }
		}

		/// <summary>
		/// The current monitor.
		/// </summary>
		[XmlIgnore]
		public SmuIMonitorSetup IMonitor
		{
			get { return this.iMonitor; }
		}

		/// <summary>
		/// The current monitor as XmlSerializer reads and writes it; a clone is stored.
		/// </summary>
		public virtual SmuIMonitorSetup IMonitorIO
		{
			get { return this.iMonitor; }
			set { this.iMonitor = (SmuIMonitorSetup) Verify.NotNull (value).Clone (); }
		}

		/// <summary>
		/// The voltage monitor.
		/// </summary>
		[XmlIgnore]
		public SmuVMonitorSetup VMonitor
		{
			get { return this.vMonitor; }
		}

		/// <summary>
		/// The voltage monitor as XmlSerializer reads and writes it; a clone is stored.
		/// </summary>
		public virtual SmuVMonitorSetup VMonitorIO
		{
			get { return this.vMonitor; }
			set { this.vMonitor = (SmuVMonitorSetup) Verify.NotNull (value).Clone (); }
		}
		#endregion


		#region overrides ChannelUnitMonitorSetup

		/// <summary>
		/// Returns the effective monitor's decoder, or null when its datum is not selected.
		/// </summary>
		public override ChannelDataDecoder SelectDatum (DatumDescriptorSet data)
		{
			return GetEffectiveMonitor ().SelectDatum (data);
		}

		/// <summary>
		/// Presets both monitors with the context as well.
		/// </summary>
		public override void Preset (ISetupContext context)
		{
			base.Preset (context);
			Preset ();
		}

		/// <summary>
		/// Writes the measurement ranging of the effective monitor.
		/// </summary>
		public override void SetUp ()
		{
			SmuMonitorSetup monitor = GetEffectiveMonitor ();
			// The monitor is re-preset so it writes through this object's current context.
			monitor.Preset (Context);
			monitor.SetUp ();
		}

		/// <summary>
		/// Writes the ranging of a pulse-ready copy of the effective monitor (auto ranging); the
		/// stored ranging is left as it is.
		/// </summary>
		public void SetUpForPulsed ()
		{
			SmuMonitorSetup monitor = GetEffectiveMonitor ().CloneForPulsed ();
			monitor.Preset (Context);
			monitor.SetUp ();
		}

		/// <summary>
		/// Creates a copy that shares no monitor with this one.
		/// </summary>
		public override object Clone ()
		{
			return new SmuIvMonitorSetup (this);
		}

		/// <summary>
		/// The SMU of the effective monitor.
		/// </summary>
		protected override ChannelUnit GetChannelUnit ()
		{
			return GetEffectiveMonitor ().Smu;
		}

		/// <summary>
		/// The descriptor of the effective monitor's SMU.
		/// </summary>
		protected override ResourceDescriptor GetResDscr ()
		{
			return GetEffectiveMonitor ().SmuDscr;
		}
		#endregion


		#region Private methods

		void Preset ()
		{
			this.iMonitor.Preset (Context);
			this.vMonitor.Preset (Context);
		}

		SmuMonitorSetup GetEffectiveMonitor ()
		{
			switch (this.effective) {
				case SetupSwitch.IMonitor:
					return this.iMonitor;

				case SetupSwitch.VMonitor:
					return this.vMonitor;

				default:
					// Reached only if the switch holds a value outside the enum.
					throw new InvalidOperationException ();
			}
		}
		#endregion
	}
}
