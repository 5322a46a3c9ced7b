using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;


namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
	using Primitives = Agilent.B1500.Instrumentation.Models.Spa.Primitives;


	/// <summary>
	/// Ordered list of the SMU list sweep set-ups of a primary list sweep; only SMU descriptors
	/// produce entries.
	/// </summary>
	public class SmuIvListSweepSetupSequence
		: SetupSequence, Primitives.ServiceInterface.ISmuIvListSweepSetupSequence
	{
		/// <summary>
		/// Creates an empty sequence.
		/// </summary>
		public SmuIvListSweepSetupSequence ()
		{
		}

		/// <summary>
		/// Creates a sequence holding the given set-ups (not cloned).
		/// </summary>
		public SmuIvListSweepSetupSequence (SmuIvListSweepSetup[] setups)
			: base (setups)
		{
		}

		/// <summary>
		/// Copy constructor; the set-ups are cloned by the base.
		/// </summary>
		public SmuIvListSweepSetupSequence (SmuIvListSweepSetupSequence x)
			: base (x)
		{
		}


		/// <summary>
		/// The set-up at the index.
		/// </summary>
		public new SmuIvListSweepSetup this[int index]
		{
			get { return (SmuIvListSweepSetup) base[index]; }
		}


		/// <summary>
		/// The set-ups in order, as a new array.
		/// </summary>
		public SmuIvListSweepSetup[] ToArray ()
		{
			return (SmuIvListSweepSetup[]) ToArray (typeof (SmuIvListSweepSetup));
		}


		#region ICloneable

		/// <summary>
		/// Creates a copy holding clones of the set-ups.
		/// </summary>
		public override object Clone ()
		{
			return new SmuIvListSweepSetupSequence (this);
		}
		#endregion


		/// <summary>
		/// Creates the set-up of the SMU the descriptor names and appends it; a non-SMU descriptor
		/// gives null and leaves the sequence unchanged.
		/// </summary>
		public SmuIvListSweepSetup Add (IResourceDescriptor resDscr)
		{
			Throw.ForNull (resDscr);

			SmuIvListSweepSetup setup = Create (Context, resDscr);
			if (setup != null) {
				base.Add (setup);
			}

			return setup;
		}


		/// <summary>
		/// Subclasses override this to build a different setup type; returning null means the
		/// descriptor is rejected.
		/// </summary>
		protected virtual SmuIvListSweepSetup Create (ISetupContext context, IResourceDescriptor resDscr)
		{
			ServiceInterface.SmuDescriptor smuDscr = resDscr as ServiceInterface.SmuDescriptor;

			return (smuDscr != null) ? new SmuIvListSweepSetup (context, smuDscr) : null;
		}
	}
}
