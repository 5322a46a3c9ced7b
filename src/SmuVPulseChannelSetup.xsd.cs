namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
	using ISmuVPulseChannelSetup = Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface.ISmuVPulseChannelSetup;
	using ISmuPulseChannelSetup = Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface.ISmuPulseChannelSetup;
	using SmuDescriptor = Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.ServiceInterface.SmuDescriptor;
	using Qd = DataModels.IQualifiedDouble;
	
	/// <summary>PV (Voltage Pulse) Channel Setup</summary>
	[System.Xml.Serialization.XmlRootAttribute("SmuVPulseChannelSetup", Namespace = "Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives")]
	public class SmuVPulseChannelSetup : SmuPulseChannelSetup, ISmuVPulseChannelSetup
	{
		// non-public member:
		ISmuVPulseIntrinsic vPulse;

		/// <summary>Intializes an instance with a null-context</summary>
		public SmuVPulseChannelSetup()
			: this(new NullSetupContext(), SmuDescriptor.CreateVirtual())
		{
		}

		/// <summary>Intializes an instance with an initial value <see cref="SmuDescriptor" /></summary>
		/// <param name="context"><see cref="ISetupContext" /></param>
		/// <param name="smuDscr"><see cref="SmuDescriptor" /></param>
		public SmuVPulseChannelSetup(ISetupContext context, SmuDescriptor smuDscr)
			: base(context, smuDscr)
		{
			// No pulse bias is linked yet; the base reads as an unset 0 V and writes are dropped
			// until Associate is called.
			this.vPulse = null;
		}
		/// <summary>Copy constructor</summary>
		/// <param name="x">Base actor</param>
		protected SmuVPulseChannelSetup(SmuVPulseChannelSetup x)
			: base(x)
		{
			// The link is not copied, so a clone must be associated again before its pulse base
			// can be set.
			this.vPulse = null;
		}

		/// <summary>Gets typical pulse base voltages</summary>
		/// <returns>Typical source voltages of the SMU</returns>
		[System.Xml.Serialization.XmlIgnore]
		public override Qd[] PulseBases
		{
			get
			{
				return GetSmu().Traits.GetTypicalVSources();
			}
		}

		// methods (overrides):
		/// <returns>Deep-copied instance</returns>
		public override object Clone()
		{
			return new SmuVPulseChannelSetup(this);
		}

		/// <summary>Associates the <see cref="ISmuVPulseIntrinsic" />, tentatively</summary>
		/// <param name="vPulse"><see cref="ISmuVPulseIntrinsic" /></param>
		///< exception cref="ArgumentNullException">When required parameter is null</exception>
		public void Associate(ISmuVPulseIntrinsic vPulse)
		{
			Throw.ForNull(vPulse);
			// The link is shared, not copied, so base changes made here change the linked pulse
			// bias directly.
			this.vPulse = vPulse;
		}

		/// <summary>Gets the pulse base voltage</summary>
		/// <returns>Pulse base voltage as a <see cref="DataModels.IQualifiedDouble" /></returns>
		protected override Qd GetPulseBase()
		{
			// Without a linked pulse bias the base reads as 0 V with zero resolution and the last
			// flag false.
			return this.vPulse == null? SetupIntrinsic.CreateQualifiedDouble(0.0, 0.0, false): vPulse.PulseBase;
		}

		/// <summary>Sets the pulse base voltage</summary>
		/// <param name="value">Pulse base voltage</param>
		protected override void SetPulseBase(Qd value)
		{
			// Without a linked pulse bias the value is silently discarded.
			if (this.vPulse != null)
			{
				this.vPulse.PulseBase = value;
			}
		}
	}
}
