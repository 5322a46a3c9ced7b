namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
	using Agilent.B1500.DataModels;
	using Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;
	using Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.ServiceInterface;
	using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
	using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
	using QualifiedDoubleWithAlias = Agilent.B1500.DataModels.QualifiedDoubleWithAlias;

	/// <summary>
	/// Represents a single channel's current or voltage SMU-source type of-the-subject-range configuration in a simulator.
	/// </summary>
	public abstract class SmuBiasSetup : Setup, ISmuBiasSetup
	{
		/// <summary>
		/// Never null: set through Verify.NotNull in both the constructor and the SmuDscr setter.
		/// </summary>
		private SmuDescriptor smuDscr;

		/// <summary>
		/// Enables a complex interaction explained in <see cref="PulsedMasking"/>.
		/// </summary>
		protected bool maskingComplianceSide;

		/// <summary>
		/// An anchor function in a StepSweepBlendModel to determine an SMU's stepping index state from the EasyExpert's sweep setup.
		/// </summary>
		protected ChannelDataGenerator.IndexQuery stepIndexQuery;

		/// <summary>
		/// Gets or sets the flag to indicate the SMU has an ongoing pulsed setup.
		/// </summary>
		public abstract bool Pulsed { get; set; }

		/// <summary>
		/// Gets or sets the flag to indicate the SMU has an ongoing pulsed sampling setup.
		/// </summary>
		public abstract bool MultiChannelPulsed { get; set; }

		/// <summary>
		/// Gets or sets if the SMU has an ongoing sampling setup.
		/// </summary>
		public abstract bool Sampling { get; set; }

		/// <summary>
		/// Gets the datum in this <see cref="Offer"/> to be sourced out on the SMU.
		/// </summary>
		/// <value>The name of the datum selected.</value>
		public abstract string DatumName { get; }

		/// <summary>
		/// Gets the property name that the current source value corresponds to.
		/// </summary>
		/// <value>The property name in String.</value>
		public abstract string IName { get; }

		/// <summary>
		/// Gets the property name that the voltage source value corresponds to.
		/// </summary>
		/// <value>The property name in String.</value>
		public abstract string VName { get; }

		/// <summary>
		/// Gets the mode of the source that the SMU simulates.
		/// </summary>
		/// <value>The source mode.</value>
		public abstract IDescriptor SourceMode { get; }

		/// <summary>
		/// Gets or sets the value and resolution of the base current or voltage.
		/// </summary>
		/// <value>The base value expressed as a <see cref="DataModels.IQualifiedDouble">IQualifiedDouble</see>.</value>
		/// <returns>The base value the SMU returns.</returns>
		[System.Xml.Serialization.XmlIgnore]
		public abstract IQualifiedDouble Base { get; set; }

		/// <summary>
		/// Gets the source value that this SMU returns.
		/// </summary>
		/// <value>The result value as a qualified double.</value>
		/// <returns>The result value the SMU returns.</returns>
		[System.Xml.Serialization.XmlIgnore]
		public abstract IQualifiedDouble Source { get; set; }

		/// <summary>
		/// Gets the compliance value that this SMU returns.
		/// </summary>
		/// <value>The result value as a qualified double.</value>
		/// <returns>The result value the SMU returns.</returns>
		[System.Xml.Serialization.XmlIgnore]
		public abstract IQualifiedDouble Compliance { get; set; }

		/// <summary>
		/// Determines if the subject datum is either of the current or the voltage source.
		/// </summary>
		/// <param name="collection">A collection to store MeasEx result datum that this SMU simulates.</param>
		/// <remarks>
		/// Implementers should be aware that a same SMU type datum, e.g., a current or a voltage source datum can overlap. That is, a datum passed to this method is not necessary to be of this particular SMU.
		/// </remarks>
		public abstract void CollectData (DatumDescriptorSet collection);

		/// <summary>
		/// If the argument uniquely selects a datum, return a handle; otherwise, return null.
		/// </summary>
		/// <param name="selection">A selection context of the datum to be handled; plural datums can be selected.</param>
		/// <returns>If the argument uniquely selects a datum, a ChannelDataGenerator; otherwise, null</returns>
		/// <seealso cref="ChannelDataGenerator">ChannelDataGenerator Class</seealso>
		public abstract SmuSourceDataGenerator SelectDatum (DatumDescriptorSet selection);

		/// <summary>
		/// Examines the validity of the datum.
		/// </summary>
		public abstract void Inspect ();

		/// <summary>
		/// Starts instrument setup via service functions.
		/// </summary>
		/// <param name="outputOrder">The order of the maskless assigned channel</param>
		/// <returns>The resulting output order.</returns>
		public abstract int SetUp (int outputOrder);

		/// <summary>
		/// Wraps up a powered end of an application.
		/// </summary>
		public abstract void WrapUp ();

		/// <summary>
		/// Wraps up a powered end of an application.
		/// </summary>
		/// <param name="outputOrder">The order of the maskless assigned channel.</param>
		public abstract int WrapUp (int outputOrder);

		/// <summary>
		/// Gets resource from the unit configuration.
		/// </summary>
		/// <returns>A parameter attribute as an Smu.</returns>
		protected abstract Smu GetSmu ();

		/// <summary>
		/// Sets the resource of the SMU.
		/// </summary>
		/// <param name="smu">The new parameter attribute for the instance.</param>
		protected abstract void SetSmu (Smu smu);

		/// <summary>
		/// Intializes new instance of the SmuBiasSetup class.
		/// </summary>
		public SmuBiasSetup ()
			: this (new NullSetupContext (), SmuDescriptor.CreateVirtual ())
		{
		}

		/// <summary>
		/// Intializes new instance of the SmuBiasSetup class.
		/// </summary>
		/// <param name="context">A setting context as the SMU's companion.</param>
		/// <param name="smuDscr">A descriptor affording smu object to take sharability at profiling.</param>
		public SmuBiasSetup (ISetupContext context, SmuDescriptor smuDscr)
			: base (context)
		{
			// The descriptor must be non-null; the parameterless constructor supplies a virtual
			// one with a null context.
			this.smuDscr = Verify.NotNull (smuDscr);

			maskingComplianceSide = false;
			stepIndexQuery = null;
		}

		/// <summary>
		/// Copy constructor.
		/// </summary>
		/// <param name="x">The original object.</param>
		protected SmuBiasSetup (SmuBiasSetup x)
			: base (x)
		{
			// The descriptor is cloned so the copy can be given a different SMU without affecting
			// the original.
			smuDscr = x.smuDscr.Clone ();
			maskingComplianceSide = x.maskingComplianceSide;

			// The step index callback is not copied; a copy must have SetStepIndexQuery called
			// again.
			stepIndexQuery = null;
		}

		/// <summary>
		/// Gets or sets the datum's maskinged side information.
		/// </summary>
		/// <value>The new maskinged side information as a Boolean.</value>
		public bool MaskingComplianceSide
		{
			get { return maskingComplianceSide; }

			set { maskingComplianceSide = value; }
		}

		/// <summary>
		/// Gets or sets the resource's view as a <see cref="SmuDescriptor"/> type object.
		/// </summary>
		public SmuDescriptor SmuDscr
		{
			get
			{
				return smuDscr;
			}

			set
			{
				// The descriptor field is assigned before SecureSmu runs, so it keeps the new
				// value even if SecureSmu or SetSmu then throw.
				SetSmu (SecureSmu (smuDscr = Verify.NotNull (value)));
			}
		}

		/// <summary>
		/// Gets the resource's view as a <see cref="Smu"/> type object.
		/// </summary>
		public Smu Smu
		{
			get
			{
				return GetSmu ();
			}
		}

		/// <summary>
		/// Narrows the setting specification using <see cref="Smu.Traits"/> <see cref="SmuTraits.RangingMode"/> property before the execution of <see cref="Preset(ISetupContext)"/>.
		/// </summary>
		public virtual void ConfineSourceRange ()
		{
		}

		/// <summary>
		/// Sets a callback method attached by a source-block datum.
		/// </summary>
		public void SetStepIndexQuery (ChannelDataGenerator.IndexQuery query)
		{
			stepIndexQuery = query;
		}

		/// <summary>
		/// Initializes from the context.
		/// </summary>
		/// <param name="context">The context of this setup.</param>
		public override void Preset (ISetupContext context)
		{
			// The base preset runs first so the context is in place before the SMU is secured from
			// the descriptor.
			base.Preset (context);
			Preset ();
		}

		/// <summary>
		/// Gets the <see cref="SmuDescriptor"/> view as the subject.
		/// </summary>
		/// <returns>the descriptor of the this instance's property</returns>
		protected SmuDescriptor GetSmuDscr ()
		{
			return smuDscr;
		}

		/// <summary>
		/// Creates an invalid Double.NaN-valued double and hands it to its caller.
		/// </summary>
		/// <returns>an invalid Double.Nan-valued double</returns>
		protected static QualifiedDouble CreateInvalidBaseValue ()
		{
			// NaN with a zero resolution, shown as "----" and marked invalid.
			return new QualifiedDoubleWithAlias (
					double.NaN, int.MaxValue, 0.0, new InvalidValidityQualifier (), "----");
		}

		private void Preset ()
		{
			// Resolves the SMU from the current descriptor and hands it to the subclass.
			SetSmu (SecureSmu (smuDscr));
		}
	}
}
