/*
 * Holds a current sweep and a voltage sweep for one SMU and forwards Inspect, ConfineSourceRange
 * and SetUp to the one Effective selects, but only when it is enabled. Both sweeps exist at all
 * times and are preset together, so switching keeps the other one's settings.
 * CollectCurrentCompliance reports a compliance only when the selected sweep is the voltage sweep.
 * The parameterless constructor and the IO properties serve XmlSerializer, and Clone copies both
 * sweeps.
 */
using System;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
	public class SecondaryIvSweepSetup: Setup, ISecondaryIvSweepSetup
	{
        // ●列挙型
        public enum SetupSwitch
		{
			ISweep,
			VSweep,
		}

		/// <summary>
		/// Both sweeps are created up front and kept, whichever one is selected.
		/// </summary>
		SmuSecondaryISweepSetup iSweep;
		SmuSecondaryVSweepSetup vSweep;

        // ●フィールド
        SetupSwitch effective;

        // ●コンストラクタ
        public SecondaryIvSweepSetup()
            : this(new NullSetupContext(), SmuDescriptor.CreateVirtual())
        {
        }

        /// <summary>
        /// Both sweeps are bound to the same SMU descriptor, and the current sweep is selected
        /// first.
        /// </summary>
        public SecondaryIvSweepSetup(ISetupContext context, SmuDescriptor smuDscr)
            : base(context)
		{
            Throw.ForNull(smuDscr);

            this.iSweep = new SmuSecondaryISweepSetup(context, smuDscr);
			this.vSweep = new SmuSecondaryVSweepSetup(context, smuDscr);

			this.effective = SetupSwitch.ISweep;
		}

		/// <summary>
		/// Takes sweeps built by a caller, checks all three arguments, then presets each sweep with
		/// the context and binds it to smuDscr so both refer to one SMU.
		/// </summary>
		protected SecondaryIvSweepSetup(ISetupContext context, SmuDescriptor smuDscr,
			SmuSecondaryISweepSetup iSweep, SmuSecondaryVSweepSetup vSweep) : base(context)
		{
            Throw.ForNullArgs(smuDscr, iSweep, vSweep);

            this.iSweep = iSweep;
			this.iSweep.Preset(context);
			this.iSweep.SmuDscr = smuDscr;

			this.vSweep = vSweep;
			this.vSweep.Preset(context);
			this.vSweep.SmuDscr = smuDscr;

			this.effective = SetupSwitch.ISweep;
		}

		/// <summary>
		/// Clones both sweeps so the copy shares no sweep with its source.
		/// </summary>
		protected SecondaryIvSweepSetup(SecondaryIvSweepSetup x) : base(x)
		{
			this.iSweep = (SmuSecondaryISweepSetup)x.iSweep.Clone();
			this.vSweep = (SmuSecondaryVSweepSetup)x.vSweep.Clone();

			this.effective = x.effective;
		}

		// ●プロパティ（インデクサ含む）
		ISmuSecondarySweepSetup ISecondaryIvSweepSetup.Sweep
		{
			get
			{ return this.Sweep; }
		}

		/// <summary>
		/// Skipped by XmlSerializer because it is only an alias of one of the stored sweeps, which
		/// are written through the IO properties.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public SmuSecondarySweepSetup Sweep
		{
			get { return this.GetEffectiveSweep(); }
			// Accepts only one of the two held instances, matched by reference; any other object
			// throws ArgumentException.
			set { this.SetEffectiveSweep(value); }
		}

		/// <summary>
		/// Switching keeps both sweeps unchanged; a value outside the enum makes later calls throw
		/// InvalidOperationException.
		/// </summary>
		public SetupSwitch Effective
		{
			get{ return this.effective; }
			set
			{
				this.effective = value;
			}
		}

		ISmuSecondaryISweepSetup ISecondaryIvSweepSetup.ISweep
		{
			get{ return this.ISweep; }
		}

		/// <summary>
		/// The ISweepIO setter keeps a clone, so the object handed to it is not the one held here.
		/// </summary>
		public SmuSecondaryISweepSetup ISweep
		{
			get{ return this.iSweep; }
		}

		/// <summary>The current sweep for XmlSerializer; the setter stores a clone.</summary>
		public virtual SmuSecondaryISweepSetup ISweepIO { get { return this.iSweep; } set { this.iSweep = (SmuSecondaryISweepSetup)Verify.NotNull(value).Clone(); } }

		ISmuSecondaryVSweepSetup ISecondaryIvSweepSetup.VSweep
		{
			get{ return this.VSweep; }
		}

		public SmuSecondaryVSweepSetup VSweep
		{
			get{ return this.vSweep; }
		}

		/// <summary>The voltage sweep for XmlSerializer; the setter stores a clone.</summary>
		public virtual SmuSecondaryVSweepSetup VSweepIO { get { return this.vSweep; } set { this.vSweep = (SmuSecondaryVSweepSetup)Verify.NotNull(value).Clone(); } }

		// ●メソッド
		public override object Clone()
		{
			return new SecondaryIvSweepSetup(this);
		}

		/// <summary>
		/// マシン状態を遷移をさせることなく、インスタンスの状態を強制的にリセットします。
		/// </summary>
		public void Disable()
		{
			// Turns off both sweeps, whichever one is selected.
			this.iSweep.Enabled = false;
			this.vSweep.Enabled = false;
		}

		/// <summary>
		/// マシン状態の遷移を試みずにインスペクションを実行します。
		/// </summary>
		public void Inspect()
		{
			SmuSecondarySweepSetup sweep = GetEffectiveSweep();
			if (sweep.Enabled)
			{ sweep.Inspect(); }
		}

		public void ConfineSourceRange()
		{
			SmuSecondarySweepSetup sweep = GetEffectiveSweep();
			if (sweep.Enabled)
			{ sweep.ConfineSourceRange(); }
		}

		public void CollectCurrentCompliance(CurrentComplianceTable table)
		{
			// The as-cast yields null when the current sweep is selected, so only an enabled
			// voltage sweep adds a row, keyed by the resolved SMU and holding its compliance
			// value.
			SmuSecondaryVSweepSetup sweep = GetEffectiveSweep() as SmuSecondaryVSweepSetup;
			if (sweep != null && sweep.Enabled)
			{ table.Add(this.SecureSmu(sweep.SmuDscr), sweep.Compliance.Value); }
		}

		public override void Preset(ISetupContext context)
		{
			// After the base preset, both sweeps are preset, not just the selected one.
			base.Preset(context);
			this.Preset();
		}

		public override void SetUp()
		{
			SmuSecondarySweepSetup sweep = GetEffectiveSweep();
			if (sweep.Enabled)
			{
				// The selected sweep is preset again with the current context right before SetUp,
				// so context changes made since construction still apply.
				sweep.Preset(this.Context);
				sweep.SetUp();
			}
		}

		// ■メソッド-非公開
		void Preset()
		{
			this.iSweep.Preset(this.Context);
			this.vSweep.Preset(this.Context);
		}

		SmuSecondarySweepSetup GetEffectiveSweep()
		{
			switch (this.effective)
			{
				case SetupSwitch.ISweep:
					return this.iSweep;
				case SetupSwitch.VSweep:
					return this.vSweep;
				default:
					// Only reached if Effective was given a value outside the enum's two members.
					throw new System.InvalidOperationException();
			}
		}

		void SetEffectiveSweep(SmuSecondarySweepSetup x)
		{
			if (object.ReferenceEquals(x, this.iSweep))
			{ this.effective = SetupSwitch.ISweep; }
			else if (object.ReferenceEquals(x, this.vSweep))
			{ this.effective = SetupSwitch.VSweep; }
			else
			{ throw new ArgumentException(); }
		}
	}
}
