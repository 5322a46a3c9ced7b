namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
	using System;
	using IMatrixSetupContext = Agilent.B1500.Instrumentation.Models.DalroVik.Primitives.IMatrixSetupContext;
	using IntegTimeHs = Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.IntegTimeHs;

	/// <summary>
	/// The context used to resolve the effectiveness of a setup.
	/// </summary>
	public class SetupContext : ISetupContext, Spa.Primitives.ISetupContext, ICloneable
	{
		/// <summary>
		/// The maximum number of frames supported.
		/// </summary>
		public const int MAX_FRAMES = 4;

		/// <summary>
		/// The configuration reference is kept as given here, but the copy constructor clones it,
		/// so copies never share it with the original.
		/// </summary>
		private UnitConfiguration configuration;
		private IControlUnitIOCollection cuios;
		private IMatrixSetupContext matrix;
		private ChannelUnitPortCollection retention;

		private IntegTimeHs hsAdcSetting;
		private bool selectorSetting;

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="config">The configuration of the target instrument.</param>
		/// <param name="cuios">The control unit interface (hard link).</param>
		/// <param name="matrix">The matrix configuration.</param>
		public SetupContext (UnitConfiguration config, IControlUnitIOCollection cuios, IMatrixSetupContext matrix)
		{
			Verify.NotNull (config);

			configuration = config;

			// The collection is cloned so that later changes by the caller do not reach this
			// context; Cuio and the explicit Spa Cuio both read element 0 of this copy, so an
			// empty collection makes them fail.
			this.cuios = (IControlUnitIOCollection) Verify.NotNull (cuios).Clone ();
			// The matrix context is shared, not cloned, here and in the copy constructor, so every
			// copy sees the same matrix.
			this.matrix = Agilent.B1500.Instrumentation.Models.DalroVik.Primitives.Verify.NotNull (matrix);

			// Retention starts empty for each new context.
			retention = new ChannelUnitPortCollection ();

			// No Hi-Speed ADC setting until a caller assigns one.
			hsAdcSetting = null;
			selectorSetting = false;
		}

		/// <summary>
		/// Copy constructor.
		/// </summary>
		/// <param name="x">The original object.</param>
		protected SetupContext (SetupContext x)
		{
			// Configuration and control unit IO are cloned so the copy can be changed without
			// touching the original.
			configuration = (UnitConfiguration) x.configuration.Clone ();
			cuios = (IControlUnitIOCollection) x.cuios.Clone ();
			matrix = x.matrix;
			// A new collection over the original's items: adding or removing ports on the copy
			// leaves the original's list alone, though the items themselves are the same objects.
			retention = new ChannelUnitPortCollection (x.retention.ToArray ());

			// The Hi-Speed ADC setting is cloned, so a later commit on either context leaves the
			// other's alone; the selector setting is a value and is copied.
			hsAdcSetting = x.hsAdcSetting == null ? null : (IntegTimeHs) x.hsAdcSetting.Clone ();
			selectorSetting = x.selectorSetting;
		}

		/// <summary>
		/// Gets the configuration of the target instrument.
		/// </summary>
		public UnitConfiguration Configuration
		{
			get { return configuration; }
		}

		/// <summary>
		/// Gets the <see cref="Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.IControlUnitIOCollection">IControlUnitIOCollection</see> for the target instrument.
		/// </summary>
		public IControlUnitIOCollection Cuios
		{
			get { return cuios; }
		}

		/// <summary>
		/// Gets the <see cref="Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.IControlUnitIO">IControlUnitIO</see> for the target instrument.
		/// </summary>
		public IControlUnitIO Cuio
		{
			// Always the first unit of the cloned collection.
			get { return cuios [0]; }
		}

		/// <summary>
		/// Gets the <see cref="Agilent.B1500.Instrumentation.Models.Spa.Primitives.IControlUnitIO">Agilent.B1500.Instrumentation.Models.Spa.Primitives.IControlUnitIO</see> for the target instrument.
		/// </summary>
		Spa.Primitives.IControlUnitIO Spa.Primitives.ISetupContext.Cuio
		{
			get { return cuios [0]; }
		}

		/// <summary>
		/// Gets the <see cref="Agilent.B1500.Instrumentation.Models.DalroVik.Primitives.IMatrixSetupContext">IMatrixSetupContext</see> for the target instrument.
		/// </summary>
		public IMatrixSetupContext Matrix
		{
			get { return matrix; }
		}

		/// <summary>
		/// Gets the control unit channel port unit access monitor.
		/// </summary>
		public ChannelUnitPortCollection Retention
		{
			get { return retention; }
		}

		/// <summary>
		/// The Hi-Speed ADC setting; valid only when the module is an SMU.
		/// </summary>
		/// <remarks>This property is of internal-use.</remarks>
		/// <value>The Hi-Speed ADC setting.</value>
		/// <returns>The Hi-Speed ADC setting.</returns>
		public Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.IntegTimeHs HsAdcSetting
		{
			get { return hsAdcSetting; }
			set { hsAdcSetting = value; }
		}

		/// <summary>
		/// The high voltage (HV) SMU's selector state; valid only when the module is an HV SMU.
		/// </summary>
		/// <value>If <c>true</c> the low voltage coannection is selected; otherwise, the high voltage.</value>
		/// <returns>If <c>true</c> the low voltage coannection is selected; otherwise, the high voltage.</returns>
		/// <remarks>This property is of internal-use.</remarks>
		public bool SelectorSetting
		{
			get { return selectorSetting; }
			set { selectorSetting = value; }
		}

		#region ISetupContext メンバ

		/// <summary>
		/// Gets the <see cref="ResourceDescriptorSet"/> representing all resources reserved for a measurement, all channels.
		/// </summary>
		/// <returns>The collection of resource descriptors.</returns>
		/// <seealso cref="ResourceDescriptor"/>
		public Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface.ResourceDescriptorSet GetResourceDescriptors ()
		{
			// Resources come from the full map, while BuildProc works on the maskless map.
			return configuration.Map.GetResourceDescriptors ();
		}

		/// <summary>
		/// Builds the procedure of the maskless map of the configuration.
		/// </summary>
		public void BuildProc ()
		{
			configuration.MasklessMap.BuildProc ();
		}

		#endregion ISetupContext メンバ

		#region ICloneable メンバ

		/// <summary>
		/// Returns a copy of this SetupContext.
		/// </summary>
		/// <returns>A copy of this SetupContext.</returns>
		public object Clone()
		{
			// Clone goes through the copy constructor, so the sharing rules there (matrix shared,
			// rest copied) apply.
			return new SetupContext (this);
		}

		#endregion ICloneable メンバ
	}
}
