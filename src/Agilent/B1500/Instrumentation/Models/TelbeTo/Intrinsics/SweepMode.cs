using System;

using Dat = Agilent.B1500.DataModels;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// Represents the mode of a staircase sweep: its scale (linear or logarithmic) together with its locus
	/// (single: start to stop; double: start to stop and back to start).
	/// </summary>
	/// <remarks>
	/// The four modes are the singletons <see cref="LinearSweepMode.Single"/>, <see cref="LinearSweepMode.Double"/>,
	/// <see cref="LogSweepMode.Single"/> and <see cref="LogSweepMode.Double"/>; the scale is told by the type
	/// (<see cref="LinearSweepMode"/> or <see cref="LogSweepMode"/>), a double sweep by
	/// <see cref="LinearDoubleSweepMode"/> or <see cref="LogDoubleSweepMode"/>.
	/// Each mode has an integer <see cref="Code"/> (1 linear single, 2 logarithmic single, 3 linear double,
	/// 4 logarithmic double) under which setups store it; <see cref="Decode"/> turns it back into the mode.
	/// </remarks>
	/// <threadsafety static="true" instance="true"/>
	public abstract class SweepMode
	{
		/// <summary>
		/// Represents the locus of a sweep that runs once from start to stop.
		/// </summary>
		public static readonly Dat.IDescriptor SingleLocus;
		/// <summary>
		/// Represents the locus of a sweep that runs from start to stop and back to start.
		/// </summary>
		public static readonly Dat.IDescriptor DoubleLocus;
		/// <summary>
		/// Represents the set of the loci: <see cref="SingleLocus"/> and <see cref="DoubleLocus"/>.
		/// </summary>
		public static readonly Dat.IDescriptorSet Loci;
		/// <summary>
		/// Represents the linear scale of a sweep.
		/// </summary>
		public static readonly Dat.IDescriptor LinearScale;

		/// <summary>
		/// The code of the mode, see <see cref="Code"/>.
		/// </summary>
		private readonly int code;
		/// <summary>
		/// One of <see cref="SingleLocus"/> and <see cref="DoubleLocus"/>.
		/// </summary>
		private readonly Dat.IDescriptor locus;

		static SweepMode()
		{
			// The descriptors do not depend on the derived classes, so the derived classes can build their
			// singletons from them in any initialization order.
			Dat.DescriptorSet loci = new Dat.DescriptorSet();
			loci.Add(SingleLocus = new Dat.Descriptor("SINGLE"));
			loci.Add(DoubleLocus = new Dat.Descriptor("DOUBLE"));
			Loci = loci;
			LinearScale = new Dat.Descriptor("LINEAR");
		}

		/// <summary>
		/// Initializes a new instance of the SweepMode class.
		/// </summary>
		/// <param name="code">The code of the mode.</param>
		/// <param name="locus">The locus of the mode, <see cref="SingleLocus"/> or <see cref="DoubleLocus"/>.</param>
		protected SweepMode(int code, Dat.IDescriptor locus)
		{
			this.code = code;
			this.locus = locus;
		}

		/// <summary>
		/// Gets the linear single sweep mode, the same object as <see cref="LinearSweepMode.Single"/>.
		/// </summary>
		public static SweepMode LinearSingle
		{
			get
			{
				// A property rather than a field: a field would copy LinearSweepMode.Single while the
				// derived class may still be initializing, and could catch null.
				return LinearSweepMode.Single;
			}
		}

		/// <summary>
		/// Gets the code of the mode: 1 linear single, 2 logarithmic single, 3 linear double, 4 logarithmic double.
		/// </summary>
		public int Code
		{
			get
			{
				return this.code;
			}
		}

		/// <summary>
		/// Gets the locus of the mode, <see cref="SingleLocus"/> or <see cref="DoubleLocus"/>.
		/// </summary>
		public Dat.IDescriptor Locus
		{
			get
			{
				return this.locus;
			}
		}

		/// <summary>
		/// Gets the number of samples the mode takes per sweep step: 1 for a single sweep, 2 for a double sweep.
		/// </summary>
		public int SampleCountCoeff
		{
			get
			{
				return this.locus == DoubleLocus ? 2 : 1;
			}
		}

		/// <summary>
		/// Returns the sweep mode that has the specified code.
		/// </summary>
		/// <param name="code">The code of the mode, 1 to 4 (see <see cref="Code"/>).</param>
		/// <returns>The sweep mode whose <see cref="Code"/> is <paramref name="code"/>.</returns>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="code"/> is not the code of a mode.</exception>
		public static SweepMode Decode(int code)
		{
			SweepMode[] modes = new SweepMode[] { LinearSweepMode.Single, LogSweepMode.Single, LinearSweepMode.Double, LogSweepMode.Double };
			for (int i = 0; i < modes.Length; i++)
			{
				if (modes[i].Code == code)
				{
					return modes[i];
				}
			}
			throw new ArgumentOutOfRangeException("code", code, "No sweep mode has this code.");
		}
	}
}
