/*
 * Holds a current-list sweep and a voltage-list sweep for one SMU and forwards Inspect,
 * ConfineSourceRange and SetUp to whichever one Effective selects, but only when that sweep is
 * enabled. Both sweeps always exist and are preset together, so switching Effective keeps the
 * other sweep's settings. The parameterless constructor and the IO properties serve XmlSerializer,
 * which skips Sweep. Clone copies both sweeps, so a clone shares no sweep with its source.
 */
using System;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
	/// <summary>
	/// Summary description for SecondaryIvListSweepSetup.
	/// </summary>
	public class SecondaryIvListSweepSetup: Setup, ISecondaryIvListSweepSetup
	{
		public enum SetupSwitch
		{
			ISweep,
			VSweep,
		}

		// ●メンバ変数
		SmuSecondaryIListSweepSetup iSweep;
		SmuSecondaryVListSweepSetup vSweep;

		/// <summary>
		/// Every constructor except the copy constructor starts it at ISweep.
		/// </summary>
		SetupSwitch effective;

		// ●コンストラクタ
		/// <summary>
		/// Creates both sweeps on a virtual SMU, for XmlSerializer.
		/// </summary>
		public SecondaryIvListSweepSetup() : this(new NullSetupContext(), SmuDescriptor.CreateVirtual())
		{
		}

		/// <summary>
		/// smuDscr is checked before both sweeps are built on the same SMU.
		/// </summary>
		public SecondaryIvListSweepSetup(ISetupContext context, SmuDescriptor smuDscr) : base(context)
		{
			Throw.ForNull(smuDscr);

			this.iSweep = new SmuSecondaryIListSweepSetup(context, smuDscr);
			this.vSweep = new SmuSecondaryVListSweepSetup(context, smuDscr);

			this.effective = SetupSwitch.ISweep;
		}

		/// <summary>
		/// Takes sweeps built by a caller, presets each with the context and binds it to smuDscr,
		/// so both refer to one SMU. Both sweeps are dereferenced at once, so a null one throws
		/// NullReferenceException.
		/// </summary>
		protected SecondaryIvListSweepSetup(ISetupContext context, SmuDescriptor smuDscr,
			SmuSecondaryIListSweepSetup iSweep, SmuSecondaryVListSweepSetup vSweep) : base(context)
		{
			this.iSweep = iSweep;
			this.iSweep.Preset(context);
			this.iSweep.SmuDscr = smuDscr;

			this.vSweep = vSweep;
			this.vSweep.Preset(context);
			this.vSweep.SmuDscr = smuDscr;

			this.effective = SetupSwitch.ISweep;
		}

		/// <summary>
		/// Clones both sweeps so the copy can be changed without affecting this instance.
		/// </summary>
		protected SecondaryIvListSweepSetup(SecondaryIvListSweepSetup x) : base(x)
		{
			this.iSweep = (SmuSecondaryIListSweepSetup)x.iSweep.Clone();
			this.vSweep = (SmuSecondaryVListSweepSetup)x.vSweep.Clone();

			this.effective = x.effective;
		}

		// ●プロパティ（インデクサ含む）
		ISmuSecondaryListSweepSetup ISecondaryIvListSweepSetup.Sweep
		{
			get { return this.Sweep; }
		}

		/// <summary>
		/// Skipped by XmlSerializer because it is only an alias of one of the two stored sweeps,
		/// which are written through the IO properties.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public SmuSecondaryListSweepSetup Sweep
		{
			get
			{ return this.GetEffectiveSweep(); }
			// Only accepts one of the two instances this object holds, matched by reference; any
			// other object, an equal clone included, throws ArgumentException.
			set
			{ this.SetEffectiveSweep(value); }
		}

		/// <summary>
		/// Changes which sweep is used without changing either sweep; a value outside the two
		/// members makes later calls throw InvalidOperationException.
		/// </summary>
		public SetupSwitch Effective
		{
			get{ return this.effective; }
			set{ this.effective = value; }
		}

		ISmuSecondaryIListSweepSetup ISecondaryIvListSweepSetup.ISweep
		{
			get{ return this.ISweep; }
		}

		/// <summary>
		/// The ISweepIO setter keeps a clone of what it is given, so use this getter, not the
		/// object passed in, when selecting it through Sweep.
		/// </summary>
		public SmuSecondaryIListSweepSetup ISweep
		{
			get { return this.iSweep; }
		}

		/// <summary>The current sweep for XmlSerializer; the setter stores a clone.</summary>
		public SmuSecondaryIListSweepSetup ISweepIO { get { return this.iSweep; } set { this.iSweep = (SmuSecondaryIListSweepSetup)Verify.NotNull(value).Clone(); } }

		ISmuSecondaryVListSweepSetup ISecondaryIvListSweepSetup.VSweep
		{
			get{ return this.VSweep; }
		}

		public SmuSecondaryVListSweepSetup VSweep
		{
			get { return this.vSweep; }
		}

		/// <summary>The voltage sweep for XmlSerializer; the setter stores a clone.</summary>
		public SmuSecondaryVListSweepSetup VSweepIO { get { return this.vSweep; } set { this.vSweep = (SmuSecondaryVListSweepSetup)Verify.NotNull(value).Clone(); } }

		// ●メソッド
		public override object Clone()
		{
			return new SecondaryIvListSweepSetup(this);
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
			// A disabled selected sweep is skipped without error.
			SmuSecondaryListSweepSetup sweep = GetEffectiveSweep();
			if (sweep.Enabled)
			{ sweep.Inspect(); }
		}

		public void ConfineSourceRange()
		{
			SmuSecondaryListSweepSetup sweep = GetEffectiveSweep();
			if (sweep.Enabled)
			{ sweep.ConfineSourceRange(); }
		}

		/// <summary>
		/// After the base preset, both sweeps are preset with this setup's context, not only the
		/// selected one.
		/// </summary>
		public override void Preset(ISetupContext context)
		{
			base.Preset(context);
			this.Preset();
		}

		public override void SetUp()
		{
			SmuSecondaryListSweepSetup sweep = GetEffectiveSweep();
			if (sweep.Enabled)
			{
				// The selected sweep is preset again with the current context right before SetUp,
				// so a context change since the last preset still takes effect.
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

		SmuSecondaryListSweepSetup GetEffectiveSweep()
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

		void SetEffectiveSweep(SmuSecondaryListSweepSetup x)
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
