using System;
using System.Xml.Serialization;

using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;


namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
	using ServiceInterface;


	/// <summary>
	/// Represents the pulse timing set-up of one SMU channel in a multi-channel pulsed
	/// measurement, pulsing either current or voltage; Effective picks which of the two pulse
	/// set-ups the delegating members act on.
	/// </summary>
	[XmlRoot("SmuIvPulseChannelSetup", Namespace = "Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives")]
	public class SmuIvPulseChannelSetup : Setup, ISmuIvPulseChannelSetup
	{
		SmuIPulseChannelSetup iPulse;
		SmuVPulseChannelSetup vPulse;
		SetupSwitch effective;


		/// <summary>
		/// Selects the pulse set-up that is written.
		/// </summary>
		[XmlType(Namespace = "Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.SmuIvPulseChannelSetup")]
		public enum SetupSwitch
		{
			/// <summary>The current pulse is effective.</summary>
			IPulse = 0,
			/// <summary>The voltage pulse is effective.</summary>
			VPulse = 1,
		}


		#region Constructors

		/// <summary>
		/// Creates a set-up for a virtual SMU in a null context, as XmlSerializer needs.
		/// </summary>
		public SmuIvPulseChannelSetup ()
			: this (new NullSetupContext (), SmuDescriptor.CreateVirtual ())
		{
		}

		/// <summary>
		/// Creates a set-up of the SMU the descriptor names; the current pulse starts effective.
		/// </summary>
		public SmuIvPulseChannelSetup (ISetupContext context, SmuDescriptor smuDscr)
			: base (context)
		{
			Verify.NotNull (smuDscr);

			this.iPulse = new SmuIPulseChannelSetup (context, smuDscr);
			this.vPulse = new SmuVPulseChannelSetup (context, smuDscr);

			this.effective = SetupSwitch.IPulse;
		}

		/// <summary>
		/// Copy constructor: both pulse set-ups are cloned, so the copy never shares them (and
		/// the clones are not associated with any pulse source).
		/// </summary>
		protected SmuIvPulseChannelSetup (SmuIvPulseChannelSetup x)
			: base (x)
		{
			this.iPulse = (SmuIPulseChannelSetup) x.iPulse.Clone ();
			this.vPulse = (SmuVPulseChannelSetup) x.vPulse.Clone ();

			this.effective = x.effective;
		}
		#endregion


		#region Properties

		/// <summary>
		/// The descriptor of the effective pulse set-up's SMU.
		/// </summary>
		[XmlIgnore]
		public ResourceDescriptor ResDscr
		{
			get { return GetEffectivePulse ().SmuDscr; }
		}

		/// <summary>
		/// Which pulse set-up is written.
		/// </summary>
		[XmlElement (typeof (SetupSwitch))]
		public SetupSwitch Effective
		{
			get { return this.effective; }
			set { this.effective = value; }
		}

		/// <summary>
		/// The effective pulse set-up (delay, width and pulse base of the channel).
		/// </summary>
		[XmlIgnore]
		public SmuPulseChannelSetup Pulse
		{
			get { return GetEffectivePulse (); }
		}

		/// <summary>
		/// The current pulse set-up as XmlSerializer reads and writes it; a clone is stored.
		/// </summary>
		public virtual SmuIPulseChannelSetup IPulseIO
		{
			get { return this.iPulse; }
			set { this.iPulse = (SmuIPulseChannelSetup) Verify.NotNull (value).Clone (); }
		}

		/// <summary>
		/// The voltage pulse set-up as XmlSerializer reads and writes it; a clone is stored.
		/// </summary>
		public virtual SmuVPulseChannelSetup VPulseIO
		{
			get { return this.vPulse; }
			set { this.vPulse = (SmuVPulseChannelSetup) Verify.NotNull (value).Clone (); }
		}
		#endregion


		#region overrides Setup

		/// <summary>
		/// Presets both pulse set-ups with the context as well.
		/// </summary>
		public override void Preset (ISetupContext context)
		{
			base.Preset (context);
			this.iPulse.Preset (Context);
			this.vPulse.Preset (Context);
		}

		/// <summary>
		/// Checks and queues the pulse delay and width of the effective pulse set-up for a
		/// multi-channel pulse.
		/// </summary>
		public override void SetUp ()
		{
			SmuPulseChannelSetup pulse = GetEffectivePulse ();
			// The pulse set-up is re-preset so it writes through this object's current context.
			pulse.Preset (Context);
			pulse.SetUp ();
		}

		/// <summary>
		/// Same as SetUp, for a single pulsed channel: only the width is checked.
		/// </summary>
		public void SetUpForSingle ()
		{
			SmuPulseChannelSetup pulse = GetEffectivePulse ();
			pulse.Preset (Context);
			pulse.SetUpForSingle ();
		}

		/// <summary>
		/// Creates a copy that shares no pulse set-up with this one.
		/// </summary>
		public override object Clone ()
		{
			return new SmuIvPulseChannelSetup (this);
		}
		#endregion


		SmuPulseChannelSetup GetEffectivePulse ()
		{
			switch (this.effective) {
				case SetupSwitch.IPulse:
					return this.iPulse;

				case SetupSwitch.VPulse:
					return this.vPulse;

				default:
					// Reached only if the switch holds a value outside the enum.
					throw new InvalidOperationException ();
			}
		}
	}
}
