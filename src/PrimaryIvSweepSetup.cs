using System;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
	/// <summary>
	/// Holds a current and a voltage primary staircase sweep on one SMU, with one marked
	/// effective, and the stop condition of the sweep.
	/// </summary>
	public class PrimaryIvSweepSetup : Setup, IPrimaryIvSweepSetup
	{
		/// <summary>
		/// Selects the sweep that is written.
		/// </summary>
		[System.Xml.Serialization.XmlType(Namespace = "Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.PrimaryIvSweepSetup")]
		public enum SetupSwitch
		{
			ISweep,
			VSweep,
		}

		SmuPrimaryISweepSetup iSweep;
		SmuPrimaryVSweepSetup vSweep;
		SetupSwitch effective;
		SweepCondition sweepCondition;

		/// <summary>
		/// Creates both sweeps on a virtual SMU, for XmlSerializer.
		/// </summary>
		public PrimaryIvSweepSetup()
			: this(new NullSetupContext(), SmuDescriptor.CreateVirtual())
		{
		}

		/// <summary>
		/// Creates both sweeps on the SMU the descriptor names; the current sweep starts
		/// effective and the sweep has no stop condition.
		/// </summary>
		public PrimaryIvSweepSetup(ISetupContext context, SmuDescriptor smuDscr)
			: base(context)
		{
			// Both sweeps share this descriptor, so it must not be null.
			Throw.ForNull(smuDscr);

			this.iSweep = new SmuPrimaryISweepSetup(context, smuDscr);
			this.vSweep = new SmuPrimaryVSweepSetup(context, smuDscr);

			this.effective = SetupSwitch.ISweep;
			this.sweepCondition = new SweepCondition();
		}

		/// <summary>
		/// Deep copy, so clones share neither sweep nor stop condition with the original.
		/// </summary>
		protected PrimaryIvSweepSetup(PrimaryIvSweepSetup x) : base(x)
		{
			this.iSweep = (SmuPrimaryISweepSetup)x.iSweep.Clone();
			this.vSweep = (SmuPrimaryVSweepSetup)x.vSweep.Clone();

			this.effective = x.effective;
			this.sweepCondition = (SweepCondition)x.sweepCondition.Clone();
		}

		#region Properties

		/// <summary>
		/// The effective sweep.
		/// </summary>
		public SmuPrimarySweepSetup Sweep
		{
			get { return GetEffectiveSweep(); }
		}

		/// <summary>
		/// Which sweep is written.
		/// </summary>
		public SetupSwitch Effective
		{
			get { return this.effective; }
			set { this.effective = value; }
		}

		/// <summary>
		/// The condition that stops the sweep early; with power compliance, no condition reads as
		/// stopping on any abnormal state.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public IDescriptor StopCondition
		{
			get { return this.sweepCondition.GetCondition(GetEffectiveSweep().PowerCompliant); }
			set { this.sweepCondition.SetCondition(value); }
		}

		/// <summary>The stop condition by name, the form XmlSerializer keeps.</summary>
		public string StopConditionIO { get { return this.StopCondition.Name; } set { this.StopCondition = SweepCondition.FindStopCondition(value); } }

		/// <summary>The current sweep for XmlSerializer; the setter stores a clone.</summary>
		public SmuPrimaryISweepSetup ISweepIO { get { return this.iSweep; } set { this.iSweep = (SmuPrimaryISweepSetup)Verify.NotNull(value).Clone(); } }

		/// <summary>The voltage sweep for XmlSerializer; the setter stores a clone.</summary>
		public SmuPrimaryVSweepSetup VSweepIO { get { return this.vSweep; } set { this.vSweep = (SmuPrimaryVSweepSetup)Verify.NotNull(value).Clone(); } }

		#endregion

		#region Methods

		/// <summary>
		/// Creates a deep copy.
		/// </summary>
		public override object Clone()
		{
			return new PrimaryIvSweepSetup(this);
		}

		/// <summary>
		/// Checks the effective sweep without writing anything.
		/// </summary>
		public void Inspect()
		{
			GetEffectiveSweep().Inspect();
		}

		/// <summary>
		/// Confines the source range of the effective sweep.
		/// </summary>
		public void ConfineSourceRange()
		{
			GetEffectiveSweep().ConfineSourceRange();
		}

		/// <summary>
		/// Records the current compliance of each voltage-sourcing SMU: the SMU of a voltage sweep
		/// and its enabled synchronous SMU. A current sweep adds no entry.
		/// </summary>
		public void CollectCurrentCompliance(CurrentComplianceTable table)
		{
			SmuPrimaryVSweepSetup sweep = GetEffectiveSweep() as SmuPrimaryVSweepSetup;
			if (sweep == null)
			{ return; }

			table.Add(this.SecureSmu(sweep.SmuDscr), sweep.Compliance.Value);

			SmuSynchronousSweepSetup sync = sweep.Synchronous;
			if (sync.Enabled)
			{ table.Add(this.SecureSmu(sync.SmuDscr), sync.Compliance.Value); }
		}

		/// <summary>
		/// Presets both sweeps with the context as well.
		/// </summary>
		public override void Preset(ISetupContext context)
		{
			base.Preset(context);
			this.Preset();
		}

		/// <summary>
		/// Writes the effective sweep, then the stop condition of the SMUs.
		/// </summary>
		public override void SetUp()
		{
			SmuPrimarySweepSetup sweep = GetEffectiveSweep();
			// Presets with the current context right before setup so context changes are applied.
			sweep.Preset(this.Context);
			sweep.SetUp();

			this.sweepCondition.SetUp(this.Context, sweep.PowerCompliant);
		}

		#endregion

		void Preset()
		{
			this.iSweep.Preset(this.Context);
			this.vSweep.Preset(this.Context);
		}

		SmuPrimarySweepSetup GetEffectiveSweep()
		{
			switch (this.effective)
			{
				case SetupSwitch.ISweep:
					return this.iSweep;
				case SetupSwitch.VSweep:
					return this.vSweep;
				default:
					// Reached only when an undefined enum value was cast into Effective.
					throw new InvalidOperationException();
			}
		}
	}
}
