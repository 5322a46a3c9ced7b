using System;

using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;


namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
	using ServiceInterface;


	/// <summary>
	/// Represents the list sweep set-up of one SMU of a primary list sweep, sweeping either
	/// current or voltage; Effective picks which of the two list sweeps the delegating members
	/// act on.
	/// </summary>
	public class SmuIvListSweepSetup : Setup
	{
		SmuIListSweepSetup iSweep;
		SmuVListSweepSetup vSweep;
		SetupSwitch effective;


		/// <summary>
		/// Selects the list sweep that is written.
		/// </summary>
		[System.Xml.Serialization.XmlType (Namespace = "Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.SmuIvListSweepSetup")]
		public enum SetupSwitch
		{
			/// <summary>The current list sweep is effective.</summary>
			ISweep = 0,
			/// <summary>The voltage list sweep is effective.</summary>
			VSweep = 1,
		}


		#region Constructors

		/// <summary>
		/// Creates both list sweeps on a virtual SMU, for XmlSerializer.
		/// </summary>
		public SmuIvListSweepSetup ()
			: this (new NullSetupContext (), SmuDescriptor.CreateVirtual ())
		{
		}

		/// <summary>
		/// Creates a set-up of the SMU the descriptor names; the current list sweep starts
		/// effective.
		/// </summary>
		public SmuIvListSweepSetup (ISetupContext context, SmuDescriptor smuDscr)
			: base (context)
		{
			Verify.NotNull (smuDscr);

			this.iSweep = new SmuIListSweepSetup (context, smuDscr);
			this.vSweep = new SmuVListSweepSetup (context, smuDscr);

			this.effective = SetupSwitch.ISweep;
		}

		/// <summary>
		/// Copy constructor: both list sweeps are cloned, so the copy never shares them.
		/// </summary>
		protected SmuIvListSweepSetup (SmuIvListSweepSetup x)
			: base (x)
		{
			this.iSweep = (SmuIListSweepSetup) x.iSweep.Clone ();
			this.vSweep = (SmuVListSweepSetup) x.vSweep.Clone ();

			this.effective = x.effective;
		}
		#endregion


		#region Properties

		/// <summary>
		/// Which list sweep is written.
		/// </summary>
		public SetupSwitch Effective
		{
			get { return this.effective; }
			set { this.effective = value; }
		}

		/// <summary>
		/// The effective list sweep (its sources, compliances and pulse form).
		/// </summary>
		public SmuListSweepSetup Sweep
		{
			get { return GetEffectiveSweep (); }
		}

		/// <summary>
		/// The current list sweep for XmlSerializer; the setter stores a clone.
		/// </summary>
		public SmuIListSweepSetup ISweepIO
		{
			get { return this.iSweep; }
			set { this.iSweep = (SmuIListSweepSetup) Verify.NotNull (value).Clone (); }
		}

		/// <summary>
		/// The voltage list sweep for XmlSerializer; the setter stores a clone.
		/// </summary>
		public SmuVListSweepSetup VSweepIO
		{
			get { return this.vSweep; }
			set { this.vSweep = (SmuVListSweepSetup) Verify.NotNull (value).Clone (); }
		}

		/// <summary>
		/// The SMU of the effective list sweep.
		/// </summary>
		public ChannelUnit ChannelUnit
		{
			get { return GetEffectiveSweep ().Smu; }
		}

		/// <summary>
		/// The number of list points of the effective sweep.
		/// </summary>
		public int Count
		{
			get { return GetEffectiveSweep ().Count; }
		}

		/// <summary>
		/// True when the effective sweep is the pulsed source of the list sweep.
		/// </summary>
		public bool PulseSourced
		{
			get { return GetEffectiveSweep ().PulseSourced; }
		}

		/// <summary>
		/// True when the effective sweep has a power compliance.
		/// </summary>
		public bool PowerCompliant
		{
			get { return GetEffectiveSweep ().PowerCompliant; }
		}
		#endregion


		#region Methods

		/// <summary>
		/// Checks the effective list sweep against its SMU.
		/// </summary>
		public void Inspect ()
		{
			GetEffectiveSweep ().Inspect ();
		}

		/// <summary>
		/// Confines the source range of the SMU to the effective list.
		/// </summary>
		public void ConfineSourceRange ()
		{
			GetEffectiveSweep ().ConfineSourceRange ();
		}

		/// <summary>
		/// Adds the source datum and the compliance datum of the effective list sweep.
		/// </summary>
		public void CollectData (DatumDescriptorSet collection)
		{
			GetEffectiveSweep ().CollectData (collection);
		}

		/// <summary>
		/// Returns the source-value generator of the effective list sweep, or null when its datum
		/// is not selected.
		/// </summary>
		public SmuSourceDataGenerator SelectDatum (DatumDescriptorSet selection, int sampleCountPerStep)
		{
			return GetEffectiveSweep ().SelectDatum (selection, sampleCountPerStep);
		}

		/// <summary>
		/// Returns the commands that output the given list point on the leading channel.
		/// </summary>
		public ICommand[][] Step (int outputIndex)
		{
			return GetEffectiveSweep ().Step (outputIndex);
		}

		/// <summary>
		/// Returns the commands that output the given list point with the given output order.
		/// </summary>
		public ICommand[][] Step (int outputIndex, int outputOrder)
		{
			return GetEffectiveSweep ().Step (outputIndex, outputOrder);
		}
		#endregion


		#region overrides Setup

		/// <summary>
		/// Presets both list sweeps with the context as well.
		/// </summary>
		public override void Preset (ISetupContext context)
		{
			base.Preset (context);
			this.iSweep.Preset (Context);
			this.vSweep.Preset (Context);
		}

		/// <summary>
		/// Writes the list sweep of the effective sweep to its SMU.
		/// </summary>
		public override void SetUp ()
		{
			SmuListSweepSetup sweep = GetEffectiveSweep ();
			// The sweep is re-preset so it writes through this object's current context.
			sweep.Preset (Context);
			sweep.SetUp ();
		}

		/// <summary>
		/// Creates a copy that shares no list sweep with this one.
		/// </summary>
		public override object Clone ()
		{
			return new SmuIvListSweepSetup (this);
		}
		#endregion


		SmuListSweepSetup GetEffectiveSweep ()
		{
			switch (this.effective) {
				case SetupSwitch.ISweep:
					return this.iSweep;

				case SetupSwitch.VSweep:
					return this.vSweep;

				default:
					// Reached only if the switch holds a value outside the enum.
					throw new InvalidOperationException ();
			}
		}
	}
}
