using System;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Agilent.B1500.DataModels;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
	/// <summary>
	/// Synchronous voltage sweep of a primary voltage sweep; it reads and writes the synchronous
	/// side of the primary's voltage sweep intrinsic, which the primary binds it to.
	/// </summary>
	public class SmuSynchronousVSweepSetup : SmuSynchronousSweepSetup
	{
		#region Representation

		private SmuVSweepIntrinsic intrinsic;

		/// <summary>
		/// Creates a disabled, unbound synchronous sweep, for XmlSerializer.
		/// </summary>
		public SmuSynchronousVSweepSetup() :
			this(new NullSetupContext())
		{
		}

		/// <summary>
		/// Creates a disabled synchronous sweep; the primary binds it to its intrinsic.
		/// </summary>
		public SmuSynchronousVSweepSetup(ISetupContext context) :
			base(context)
		{
			this.intrinsic = null;
		}

		/// <summary>
		/// Copy constructor: the intrinsic is shared until the owning primary binds the copy to
		/// its own cloned intrinsic.
		/// </summary>
		protected SmuSynchronousVSweepSetup(SmuSynchronousVSweepSetup x) :
			base(x)
		{
			this.intrinsic = x.intrinsic;
		}

		#endregion

		#region SmuSynchronousSweepSetup implementation

		/// <summary>
		/// The name of the voltage datum of the synchronous SMU.
		/// </summary>
		public override string DatumName
		{
			get
			{
				return SmuDscr.VName;
			}
		}

		/// <summary>
		/// The voltage added to Ratio times the primary voltage.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public override IQualifiedDouble Offset
		{
			get
			{
				return GetSync().Offset;
			}
			set
			{
				GetSync().Offset = value;
			}
		}

		/// <summary>
		/// The factor applied to the primary voltage.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public override IQualifiedDouble Ratio
		{
			get
			{
				return GetSync().Ratio;
			}
			set
			{
				GetSync().Ratio = value;
			}
		}

		/// <summary>
		/// The first voltage, derived from the primary start.
		/// </summary>
		public override IQualifiedDouble Start
		{
			get
			{
				return GetSync().Start;
			}
		}

		/// <summary>
		/// The last voltage, derived from the primary stop.
		/// </summary>
		public override IQualifiedDouble Stop
		{
			get
			{
				return GetSync().Stop;
			}
		}

		/// <summary>
		/// The current compliance of the synchronous SMU.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public override IQualifiedDouble Compliance
		{
			get
			{
				return GetSync().Compliance;
			}
			set
			{
				GetSync().Compliance = value;
			}
		}

		/// <summary>
		/// The voltage datum is added before the current datum; a name already present throws.
		/// </summary>
		public override void CollectData(DatumDescriptorSet collection)
		{
			Throw.ForNull(collection);

			QualifiedDoubleRange vRange = new QualifiedDoubleRange();
			vRange.MinValue.Value = this.Start.Value;
			vRange.MaxValue.Value = this.Stop.Value;

			DatumDescriptor vSrc = new DatumDescriptor(this.DatumName, null, PhysicalUnit.Voltage, vRange);

			if (collection.IndexOf(vSrc) >= 0)
			{
				throw new DuplicateDataNameException(vSrc.Name);
			}

			collection.Add(vSrc);

			// The compliance current is symmetric about zero.
			QualifiedDoubleRange iRange = new QualifiedDoubleRange();
			double limit = Math.Abs(this.Compliance.Value);
			iRange.MinValue.Value = -1.0 * limit;
			iRange.MaxValue.Value = limit;

			DatumDescriptor iCmp = new DatumDescriptor(this.SmuDscr.IName, null, PhysicalUnit.Current, iRange);

			if (collection.IndexOf(iCmp) >= 0)
			{
				throw new DuplicateDataNameException(iCmp.Name);
			}

			collection.Add(iCmp);
		}

		/// <summary>
		/// Returns a generator of the synchronous voltages, point by point with the primary, or
		/// null when the selection does not contain this channel's voltage datum.
		/// </summary>
		public override SmuSourceDataGenerator SelectDatum(DatumDescriptorSet selection)
		{
			Throw.ForNull(selection);

			int index = selection.IndexOf(new DatumDescriptor(this.DatumName));

			if (index < 0)
			{
				return null;
			}

			ISmuSyncVSweepIntrinsic sync = GetSync();
			SweepMode mode = this.intrinsic.Mode;

			// With fewer than two points the output is a constant at the start value.
			if (this.intrinsic.Step < 2)
			{
				return new SmuVBiasDataGenerator(selection[index], this.intrinsic.SyncTraits, sync.Ranging, sync.Start.Value);
			}

			return new SmuVSweepDataGenerator(
				selection[index],
				this.intrinsic.SyncTraits,
				sync.Ranging,
				mode is LogSweepMode,
				mode is LinearDoubleSweepMode || mode is LogDoubleSweepMode,
				sync.Start.Value,
				sync.Stop.Value,
				this.intrinsic.Step);
		}

		#endregion

		#region Setup implementation

		/// <summary>
		/// The synchronous commands are written with the primary's; this marks the synchronous
		/// SMU's port as high voltage when either end exceeds 42 V.
		/// </summary>
		public override void SetUp()
		{
			this.UpdateHighVoltagePort(
				new ChannelUnitPort(this.intrinsic.SyncSmu),
				Math.Abs(this.Start.Value) > HIGH_VOLTAGE || Math.Abs(this.Stop.Value) > HIGH_VOLTAGE);
		}

		/// <summary>
		/// Creates a copy bound to the same intrinsic.
		/// </summary>
		public override object Clone()
		{
			return new SmuSynchronousVSweepSetup(this);
		}

		#endregion

		#region Internals

		/// <summary>
		/// Binds the setup to the primary's (new) intrinsic and hands it the synchronous SMU.
		/// </summary>
		internal void Bind(SmuVSweepIntrinsic intrinsic)
		{
			this.intrinsic = Verify.NotNull(intrinsic);
			UpdateSyncSmu();
		}

		/// <summary>
		/// Confines the source range of the synchronous SMU to its larger end.
		/// </summary>
		internal void ConfineSourceRange()
		{
			ISmuSyncVSweepIntrinsic sync = GetSync();
			this.intrinsic.SyncSmu.ConfineVsRange(sync.Ranging, Math.Max(Math.Abs(sync.Start.Value), Math.Abs(sync.Stop.Value)));
		}

		/// <summary>
		/// Stores the SMU in the intrinsic as its synchronous SMU.
		/// </summary>
		protected override void SetSyncSmu(Smu smu)
		{
			// Unbound (as XmlSerializer builds it) there is no intrinsic yet; Bind sets the SMU.
			if (this.intrinsic != null) this.intrinsic.SyncSmu = smu;
		}

		private ISmuSyncVSweepIntrinsic GetSync()
		{
			return this.intrinsic;
		}

		#endregion
	}
}
