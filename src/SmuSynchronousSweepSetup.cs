using System;

using Agilent.B1500.DataModels;

using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;

using Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
	/// <summary>
	/// Base for the synchronous sweep of a primary sweep: a second SMU that sweeps in lockstep
	/// with the primary, its values being Offset plus Ratio times the primary values. The values
	/// live in the primary's sweep intrinsic; this setup keeps the synchronous SMU and whether it
	/// takes part, and hands the intrinsic the SMU to drive (a virtual SMU, which has no
	/// channel, while disabled).
	/// </summary>
	public abstract class SmuSynchronousSweepSetup : Setup, ISmuSynchronousSweepSetup
	{
		#region Abstract members

		/// <summary>The name of the source datum of the synchronous SMU.</summary>
		public abstract String DatumName { get; }

		/// <summary>The value added to Ratio times the primary value.</summary>
		[System.Xml.Serialization.XmlIgnore]
		public abstract IQualifiedDouble Offset { get; set; }

		/// <summary>The factor applied to the primary value.</summary>
		[System.Xml.Serialization.XmlIgnore]
		public abstract IQualifiedDouble Ratio { get; set; }

		/// <summary>The first source value, derived from the primary start.</summary>
		public abstract IQualifiedDouble Start { get; }

		/// <summary>The last source value, derived from the primary stop.</summary>
		public abstract IQualifiedDouble Stop { get; }

		/// <summary>The compliance of the synchronous SMU.</summary>
		[System.Xml.Serialization.XmlIgnore]
		public abstract IQualifiedDouble Compliance { get; set; }

		/// <summary>Adds the source and compliance data of the synchronous SMU.</summary>
		public abstract void CollectData(DatumDescriptorSet collection);

		/// <summary>Returns the source-value generator of the synchronous SMU, or null when its
		/// datum is not selected.</summary>
		public abstract SmuSourceDataGenerator SelectDatum(DatumDescriptorSet selection);

		/// <summary>Stores the SMU in the intrinsic as its synchronous SMU.</summary>
		protected abstract void SetSyncSmu(Smu smu);

		#endregion

		#region Constructors

		/// <summary>
		/// A new synchronous sweep is disabled, on a virtual SMU.
		/// </summary>
		protected SmuSynchronousSweepSetup(ISetupContext context)
			: base(context)
		{
			this.enabled = false;
			this.smuDscr = SmuDescriptor.CreateVirtual();
		}

		/// <summary>
		/// Copy constructor.
		/// </summary>
		protected SmuSynchronousSweepSetup(SmuSynchronousSweepSetup x)
			: base(x)
		{
			this.enabled = x.enabled;
			this.smuDscr = x.smuDscr.Clone();
		}

		#endregion

		#region Properties

		/// <summary>
		/// Whether the synchronous SMU sweeps; switching it hands the intrinsic the SMU at once.
		/// </summary>
		public bool Enabled
		{
			get
			{
				return this.enabled;
			}
			set
			{
				this.enabled = value;
				UpdateSyncSmu();
			}
		}

		/// <summary>
		/// The synchronous SMU.
		/// </summary>
		public SmuDescriptor SmuDscr
		{
			get
			{
				return this.smuDscr;
			}
			set
			{
				this.smuDscr = Verify.NotNull(value);
				UpdateSyncSmu();
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Re-resolves the synchronous SMU in the context.
		/// </summary>
		public override void Preset(ISetupContext context)
		{
			base.Preset(context);
			UpdateSyncSmu();
		}

		/// <summary>
		/// Hands the intrinsic the SMU to drive: the synchronous SMU while enabled, else a virtual
		/// SMU, whose null channel keeps the intrinsic from commanding a synchronous channel.
		/// </summary>
		protected void UpdateSyncSmu()
		{
			SetSyncSmu(this.enabled ? SecureSmu(this.smuDscr) : new VirtualSmu());
		}

		#endregion

		private bool enabled;
		private SmuDescriptor smuDscr;
	}
}
