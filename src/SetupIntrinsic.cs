namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
	using System;
	using Agilent.B1500.DataModels;
	using Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;
	using Agilent.B1500.InterOpModels;
	using InvalidValidityQualifier = Agilent.B1500.DataModels.InvalidValidityQualifier;
	using FullScaleQualifiedDouble = Agilent.B1500.DataModels.FullScaleQualifiedDouble;
	using IQualifiedDouble = Agilent.B1500.DataModels.IQualifiedDouble;
	using QualifiedDouble = Agilent.B1500.DataModels.QualifiedDouble;
	using QualifiedDoubleWithAlias = Agilent.B1500.DataModels.QualifiedDoubleWithAlias;
	using ValidValidityQualifier = Agilent.B1500.DataModels.ValidValidityQualifier;

	/// <summary>
	/// Factuses and holds DataModel parameters for Response services.
	/// </summary>
	/// <remarks>
	/// <para>
	/// The purpose of this class is to standardize and serialize modeling experiences of this class' subclasses.
	/// Subclasses here utilize helper methods of this class.
	/// </para>
	/// <para>
	/// This class also holds a unified resource equality judgement threshold.
	/// </para>
	/// </remarks>
	/// <seealso cref="JUDGE_DIFF"/>
	public abstract class SetupIntrinsic : AutoMarshalByRefObject, ICloneable
	{
		/// <summary>
		/// The resource's equality judgement threshold.
		/// </summary>
		public const double JUDGE_DIFF = 1e-7;

		/// <summary>
		/// An alias of the power compliance in its OFF state, i.e., where its power output is 0.0w.
		/// </summary>
		public const string PwrCmpOff = "OFF";

		/// <summary>
		/// When implemented by a subclass, creates a copy of this model object.
		/// </summary>
		/// <returns>A new model object as a copy of this model object.</returns>
		public abstract object Clone ();

		/// <summary>
		/// Creates a qualified double with a values' domain, a resolution, and its <see cref="PermanentAttribute.IsValid">validity</see>.
		/// </summary>
		/// <param name="value">The value to use as the source of the newly created instance.</param>
		/// <param name="resolution">The resolution of the setting value.</param>
		/// <returns>a newly created qualified-double</returns>
		public static IQualifiedDouble CreateQualifiedDouble (double value, double resolution)
		{
			// Defaults to a valid value.
			return CreateQualifiedDouble (value, resolution, true);
		}

		/// <summary>
		/// Creates a qualified double with a values' domain, a resolution, and its <see cref="PermanentAttribute.IsValid">validity</see>.
		/// </summary>
		/// <param name="value">The value to use as the source of the newly created instance.</param>
		/// <param name="resolution">The resolution of the setting value.</param>
		/// <param name="valid">A Boolean presenting the new instance's validity.</param>
		/// <returns>a newly created qualified-double</returns>
		public static IQualifiedDouble CreateQualifiedDouble (double value, double resolution, bool valid)
		{
			// Both branches give an unbounded significant-digit count of int.MaxValue; only the
			// validity qualifier differs.
			if (!valid)
				return new QualifiedDouble (value, int.MaxValue, resolution, new InvalidValidityQualifier ());

			return new QualifiedDouble (value, int.MaxValue, resolution, new ValidValidityQualifier ());
		}

		/// <summary>
		/// Parses a symbol as a PowerCompliance and, if succeeded, returns its expression as a qualified double value in B1500-FLEXIBLE domain.
		/// </summary>
		/// <param name="symbol">A string to parse.</param>
		/// <returns>an instance of <see cref="FullScaleQualifiedDouble"/> represeing the parse result</returns>
		/// <exception cref="ArgumentException"><paramref name="symbol"/> does not denote an inactive power compliance</exception>
		public static IQualifiedDouble ParseAsPwrCmp (string symbol)
		{
			// Only the OFF symbol, trimmed, is accepted; any other string, including null, throws.
			if (IsPwrCmpOff (symbol))
				return new FullScaleQualifiedDouble (0.0);

			// The exception carries no message or parameter name.
			throw new ArgumentException ();
		}

		/// <summary>
		/// Creates a qualified double representing an inactive power compliance.
		/// </summary>
		/// <param name="resolution">The resolution of the new power compliance.</param>
		/// <param name="valid">A Boolean presenting if the setting and the value are valid.</param>
		/// <returns>a newly created qualified double representing an inactive power compliance</returns>
		public static IQualifiedDouble CreatePwrCmpOff (double resolution, bool valid)
		{
			// The value is always 0.0 with the alias "OFF", so the compliance shows as OFF rather
			// than as a number.
			if (!valid)
				return new QualifiedDoubleWithAlias (
						0.0, int.MaxValue, resolution, new InvalidValidityQualifier (), PwrCmpOff);

			return new QualifiedDoubleWithAlias (
					0.0, int.MaxValue, resolution, new ValidValidityQualifier (), PwrCmpOff);
		}

		/// <summary>
		/// Creates a power-compliance setting, as a qualified double.
		/// </summary>
		/// <param name="smu">The smu that the new power compliance belongs to.</param>
		/// <param name="value">The value of the compliance; 0.0 and double.Nan are regarded as OFF.</param>
		/// <returns>a newly created qualified-double as a PowerCompliance value</returns>
		public static IQualifiedDouble CreatePwrCmp (Smu smu, double value)
		{
			// Like CreateQualifiedDouble, this overload defaults to a valid value.
			return CreatePwrCmp (smu, value, true);
		}

		/// <summary>
		/// Creates a power-compliance setting, as a qualified double.
		/// </summary>
		/// <param name="smu">The smu that the new power compliance belongs to.</param>
		/// <param name="value">The value of the compliance; 0.0 and double.Nan are regarded as OFF.</param>
		/// <param name="valid">A Boolean representing the validity of the new instance.</param>
		/// <returns>a newly created qualified-double as a PowerCompliance value</returns>
		public static IQualifiedDouble CreatePwrCmp (Smu smu, double value, bool valid)
		{
			// The SMU is needed for its power resolution in every branch, even for OFF.
			Throw.ForNull (smu);

			// Zero and NaN both mean OFF and become 0.0 with the OFF alias; NaN is never stored as
			// a value. This must match IsPwrCmpOff(double).
			if (value == 0.0 || double.IsNaN (value))
			{
				if (!valid)
					return new QualifiedDoubleWithAlias
							(0.0, int.MaxValue, smu.Traits.PowerResolution, new InvalidValidityQualifier (), PwrCmpOff);

				return new QualifiedDoubleWithAlias
						(0.0, int.MaxValue, smu.Traits.PowerResolution, new ValidValidityQualifier (), PwrCmpOff);
			}

			// Any nonzero value, negative included, is kept as given; no range check is made here.
			if (!valid)
				return new QualifiedDouble
						(value, int.MaxValue, smu.Traits.PowerResolution, new InvalidValidityQualifier ());

			return new QualifiedDouble
					(value, int.MaxValue, smu.Traits.PowerResolution, new ValidValidityQualifier ());
		}

		/// <summary>
		/// Judges if a value denotes an inactive power compliance.
		/// </summary>
		/// <param name="pwrCmp">A value to judge.</param>
		/// <returns><c>true</c> if <paramref name="pwrCmp"/> denotes an inactive power compliance; otherwise, <c>false</c></returns>
		public static bool IsPwrCmpOff (double pwrCmp)
		{
			// Exact comparison: a tiny nonzero value such as 1e-30 counts as an active compliance.
			return (pwrCmp == 0.0 || double.IsNaN (pwrCmp));
		}

		/// <summary>
		/// Judges if a symbol denotes an inactive power compliance.
		/// </summary>
		/// <param name="symbol">A symbol to judge.</param>
		/// <returns><c>true</c> if <paramref name="symbol"/> denotes an inactive power compliance; otherwise, <c>false</c></returns>
		public static bool IsPwrCmpOff (string symbol)
		{
			// Case-sensitive after trimming, so " OFF " matches but "off" does not; null is false.
			return (symbol != null) && (symbol.Trim () == PwrCmpOff);
		}

		/// <summary>
		/// Intializes a new instance of the SetupIntrinsic class.
		/// </summary>
		protected SetupIntrinsic ()
		{
		}

		/// <summary>
		/// Copy constructor.
		/// </summary>
		/// <param name="x">The original object.</param>
		protected SetupIntrinsic (SetupIntrinsic x)
		{
			// Nothing is copied here; the check only rejects a null original.
			Throw.ForNull (x);
		}

		/// <summary>
		/// Determines a1 is smaller than a2 in their absolute values and returns the smaller one.
		/// </summary>
		/// <param name="a">An at-issue value.</param>
		/// <param name="b">The other at-issue value.</param>
		/// <returns>the argument whose absolute value is smaller</returns>
		protected static double AbsMin (double a, double b)
		{
			// On equal magnitudes b is returned, e.g. AbsMin(-2, 2) gives 2.
			if (AbsLessThan (a, b))
				return a;

			return b;
		}

		/// <summary>
		/// Determines whether the absolute value of <em>a</em> is less than that of <em>b</em>.
		/// </summary>
		/// <param name="a">An at-issue value.</param>
		/// <param name="b">The other at-issue value.</param>
		/// <returns><c>true</c> if <em>a</em> has less absolute value than <em>b</em> does</returns>
		protected static bool AbsLessThan (double a, double b)
		{
			// NaN on either side gives false.
			return Math.Abs (a) < Math.Abs (b);
		}

		/// <summary>
		/// Adjusts the number of steps in the sweep given as <em>step</em> so that the resulting adjusted sweep has a neighboring-way resolution.
		/// </summary>
		/// <param name="start">The sweep's start point.</param>
		/// <param name="stop">The sweep's stop point.</param>
		/// <param name="step">The number of source steps of the SMU in the sweep.</param>
		/// <returns>if step is to small for satisfying resolution requirement, another step estimated from the coarser resolution between the start and the stop is returned</returns>
		protected static int AjustStepByResolution (IQualifiedDouble start, IQualifiedDouble stop, int step)
		{
			// A flat sweep needs one step whatever the requested count.
			if (start.Value == stop.Value)
				return 1;

			// Two is the floor for a non-flat sweep, so counts of 0, 1 or negative become 2.
			if (step <= 2)
				return 2;

			double diff = Math.Abs (stop.Value - start.Value);
			// Step width for the requested count; step is at least 3 here, so the divisor is at
			// least 2.
			double width = diff / (step - 1);
			// The coarser of the two resolutions limits how finely the span can be split.
			double minRes = Math.Max (start.Resolution, stop.Resolution);

			if (width < minRes)
				return ((int) Math.Round (diff / minRes)) + 1;

			return step;
		}

		/// <summary>
		/// Assert a setting condition by using an arbitrary voltage pulse amplitude, its current compliance, and a revision provided by subclass.
		/// </summary>
		/// <param name="vpp">The peak-to-peak voltage to the at-issue channel.</param>
		/// <param name="compliance">The upperbound of the current into the at-issue channel.</param>
		protected static void AssertICmpKeepingLowerLimit (double vpp, double compliance)
		{
		}

		/// <summary>
		/// Verifies a setting condition by using multiple voltage pulse amplitudes and a current compliance that commonly applies to all pulses.
		/// </summary>
		/// <param name="compliance">The upperbound of the current into the at-issue channel.</param>
		/// <param name="pulses">The sequence of all the (signed) voltage compliance setting to the at-issue channel.</param>
		protected static void AssertVCmpInRange (double compliance, params double[] pulses)
		{
		}

		/// <summary>
		/// Clips a qualified double according to its absolute value.
		/// </summary>
		/// <param name="value">An at-issue value.</param>
		/// <param name="maximum">The absolute value to check overshoot of the other value.</param>
		protected static IQualifiedDouble AbsClip (IQualifiedDouble value, double maximum)
		{
			// The value object passed in is changed in place and returned. The clip keeps the
			// sign: a value of -5 with maximum 3 becomes -3.
			if (AbsLessThan (maximum, value.Value))
			{
				value.Value = (value.Value < 0.0) ? -maximum : maximum;
			}

			return value;
		}

		/// <summary>
		/// Appends a command list to the slot of its frame, after any list already there, so the
		/// lists of two channels of one frame are both kept.
		/// </summary>
		/// <param name="commands">The command lists, indexed by frame.</param>
		/// <param name="frameIndex">The frame of the channel the list is for.</param>
		/// <param name="list">The commands to append.</param>
		protected static void AddToFrame (ICommand[][] commands, int frameIndex, ICommand[] list)
		{
			ICommand[] held = commands[frameIndex];
			commands[frameIndex] = held == null ? list : System.Linq.Enumerable.ToArray (System.Linq.Enumerable.Concat (held, list));
		}
	}
}
