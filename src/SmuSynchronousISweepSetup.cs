using System;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Agilent.B1500.DataModels;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
	/// <summary>
	/// Synchronous current sweep of a primary current sweep; it reads and writes the synchronous
	/// side of the primary's current sweep intrinsic, which the primary binds it to.
	/// </summary>
	public class SmuSynchronousISweepSetup : SmuSynchronousSweepSetup
	{
		#region Representation

		private SmuISweepIntrinsic intrinsic;

		/// <summary>
		/// Creates a disabled, unbound synchronous sweep, for XmlSerializer.
		/// </summary>
		public SmuSynchronousISweepSetup() :
			this(new NullSetupContext())
		{
		}

		/// <summary>
		/// Creates a disabled synchronous sweep; the primary binds it to its intrinsic.
		/// </summary>
		public SmuSynchronousISweepSetup(ISetupContext context) :
			base(context)
		{
			this.intrinsic = null;
		}

		/// <summary>
		/// Copy constructor: the intrinsic is shared until the owning primary binds the copy to
		/// its own cloned intrinsic.
		/// </summary>
		protected SmuSynchronousISweepSetup(SmuSynchronousISweepSetup x) :
			base(x)
		{
			this.intrinsic = x.intrinsic;
		}

		#endregion

		#region SmuSynchronousSweepSetup implementation

		/// <summary>
		/// The name of the current datum of the synchronous SMU.
		/// </summary>
		public override string DatumName
		{
			get
			{
				return SmuDscr.IName;
			}
		}

		/// <summary>
		/// The current added to Ratio times the primary current.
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
		/// The factor applied to the primary current.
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
		/// The first current, derived from the primary start.
		/// </summary>
		public override IQualifiedDouble Start
		{
			get
			{
				return GetSync().Start;
			}
		}

		/// <summary>
		/// The last current, derived from the primary stop.
		/// </summary>
		public override IQualifiedDouble Stop
		{
			get
			{
				return GetSync().Stop;
			}
		}

		/// <summary>
		/// The voltage compliance of the synchronous SMU.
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
		/// The current datum is added before the voltage datum; a name already present throws.
		/// </summary>
		public override void CollectData(DatumDescriptorSet collection)
		{
			Throw.ForNull(collection);

			QualifiedDoubleRange iRange = new QualifiedDoubleRange();
			iRange.MinValue.Value = this.Start.Value;
			iRange.MaxValue.Value = this.Stop.Value;

			DatumDescriptor iSrc = new DatumDescriptor(this.DatumName, null, PhysicalUnit.Current, iRange);

			if (collection.IndexOf(iSrc) >= 0)
			{
				throw new DuplicateDataNameException(iSrc.Name);
			}

			collection.Add(iSrc);

			// The compliance voltage is symmetric about zero.
			QualifiedDoubleRange vRange = new QualifiedDoubleRange();
			double limit = Math.Abs(this.Compliance.Value);
			vRange.MinValue.Value = -1.0 * limit;
			vRange.MaxValue.Value = limit;

			DatumDescriptor vCmp = new DatumDescriptor(this.SmuDscr.VName, null, PhysicalUnit.Voltage, vRange);

			if (collection.IndexOf(vCmp) >= 0)
			{
				throw new DuplicateDataNameException(vCmp.Name);
			}

			collection.Add(vCmp);
		}

		/// <summary>
		/// Returns a generator of the synchronous currents, point by point with the primary, or
		/// null when the selection does not contain this channel's current datum.
		/// </summary>
		public override SmuSourceDataGenerator SelectDatum(DatumDescriptorSet selection)
		{
			Throw.ForNull(selection);

			int index = selection.IndexOf(new DatumDescriptor(this.DatumName));

			if (index < 0)
			{
				return null;
			}

			ISmuSyncISweepIntrinsic sync = GetSync();
			SweepMode mode = this.intrinsic.Mode;

			// With fewer than two points the output is a constant at the start value.
			if (this.intrinsic.Step < 2)
			{
				return new SmuIBiasDataGenerator(selection[index], this.intrinsic.SyncTraits, sync.Ranging, sync.Start.Value);
			}

			return new SmuISweepDataGenerator(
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
		/// SMU's port as high voltage when its voltage compliance exceeds 42 V.
		/// </summary>
		public override void SetUp()
		{
			this.UpdateHighVoltagePort(
				new ChannelUnitPort(this.intrinsic.SyncSmu),
				Math.Abs(this.Compliance.Value) > HIGH_VOLTAGE);
		}

		/// <summary>
		/// Creates a copy bound to the same intrinsic.
		/// </summary>
		public override object Clone()
		{
			return new SmuSynchronousISweepSetup(this);
		}

		#endregion

		#region Internals

		/// <summary>
		/// Binds the setup to the primary's (new) intrinsic and hands it the synchronous SMU.
		/// </summary>
		internal void Bind(SmuISweepIntrinsic intrinsic)
		{
			this.intrinsic = Verify.NotNull(intrinsic);
			UpdateSyncSmu();
		}

		/// <summary>
		/// Stores the SMU in the intrinsic as its synchronous SMU.
		/// </summary>
		protected override void SetSyncSmu(Smu smu)
		{
			// Unbound (as XmlSerializer builds it) there is no intrinsic yet; Bind sets the SMU.
			if (this.intrinsic != null) this.intrinsic.SyncSmu = smu;
		}

		private ISmuSyncISweepIntrinsic GetSync()
		{
			return this.intrinsic;
		}

		#endregion
	}
}
