using System;

using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.ServiceInterface;
using Spa = Agilent.B1500.Instrumentation.Models.Spa.Primitives;  

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
    /// <summary>Base class for HS A/D converter averaging settings.</summary>
    public abstract class HsAdcAveragingSetup : Setup
        ,Spa::ServiceInterface.IHsAdcAveragingSetup
    {
        /// <summary>The resolution of the HS A/D converter.</summary>
        public const double Resolution = 1e-6;

        /// <summary>SMU channels measured in each SamplingMode.</summary>
		protected ChannelCollection monitorChannels;

        /// <summary>Vref (HS A/D converter averaging) setup mode.</summary>
        public class AveragingMode
        {
            /// <summary>Specifies Auto vref setup.</summary>
            public static readonly IDescriptor Auto;

            /// <summary>Specifies Manual vref setup.</summary>
            public static readonly IDescriptor Manual;

            /// <summary>Specifies Plc vref setup.</summary>
            public static readonly IDescriptor Plc;

            /// <summary>Specifies vref setup.</summary>
            public static readonly IDescriptorSet Set;

            static AveragingMode()
            {
                // Each descriptor is assigned and added in one step, so Set holds exactly these
                // three in the order Auto, Manual, Plc.
                DescriptorSet set = new DescriptorSet();
                set.Add(Auto = new Descriptor("AUTO"));
                set.Add(Manual = new Descriptor("MANUAL"));
                set.Add(Plc = new Descriptor("PLC"));
                Set = set;
            }

            /// <summary>
            /// Finds a descriptor in the averaging time mode descriptor set with the specified String.
            /// </summary>
            /// <param name="value">A String</param>
            /// <returns>The matched mode descriptor in the mode set. Returns <c>null</c> if there's no matching.</returns>
            public static IDescriptor FindInSet(string value)
            {
                // Lookup is a linear scan comparing ToString() with ordinal, case-sensitive string
                // equality, so "auto" does not match "AUTO".
                for (int ix = 0; ix < Set.Count; ix++)
                {
                    if (Set[ix].ToString() == value)
                    {
                        return Set[ix];
                    }
                }
                // Null, not an exception, signals no match; callers must check before use.
                return null;
            }
        }


        /// <summary>The integration time for HS A/D converter averaging.</summary>
        /// <value>The <c>IntegTimeHs</c> object created based on the averaging mode.</value>
        protected abstract IntegTimeHs IntegTimeHs { get; }

        /// <summary>Constructor</summary>
        /// <param name="context"></param>
        protected HsAdcAveragingSetup(ISetupContext context)
            : base(context)
        { }

        /// <summary>Constructor</summary>
        /// <param name="x"></param>
        protected HsAdcAveragingSetup(HsAdcAveragingSetup x)
            : base(x)
        {
			// The copy shares the same monitor channel collection reference; later changes to that
			// collection are seen by both setups.
			monitorChannels = x.monitorChannels;
        }

        /// <summary>
        /// A/D converter averaging mode
        /// </summary>
        public abstract IDescriptor Mode { get; }

        /// <summary>
        /// A/D converter averaging coefficient
        /// </summary>
        public virtual IQualifiedDouble Coeff
        {
            get
            {
                // The coefficient is always exposed as an integral value built from CoeffValue.
                return new IntegralQualifiedDouble(CoeffValue);
            }
            set
            {
                // A null value is rejected by Verify.NotNull. The double is rounded to the nearest
                // integer before the range check, so 2.5 becomes 2 and 3.5 becomes 4 (banker's
                // rounding).
                CoeffValue = (int)Math.Round(Verify.NotNull(value).Value);
            }
        }

		/// <summary>
		/// Unit of A/D converter averaging coefficient
		/// </summary>
		public virtual string Unit
		{
			get
			{
				return string.Empty;
			}
		}

		/// <summary>
        /// A/D converter averaging coefficient
        /// </summary>
        public virtual Int32 CoeffValue
        {
            get
            {
                return IntegTimeHs.Coeff;
            }
            set
            {
                // The bounds are inclusive and come from the mode-specific IntegTimeHs, so each
                // mode has its own valid range.
                if (value >= IntegTimeHs.MinCoeff && value <= IntegTimeHs.MaxCoeff)
                {
                    IntegTimeHs.Coeff = value;
                }
                else
                {
                    // Out-of-range values throw and leave the current coefficient unchanged.
                    throw new HsAdcAveragingCoeffOutOfRangeException(Mode, IntegTimeHs.MinCoeff, IntegTimeHs.MaxCoeff);
                }
            }
        }

        /// <summary>
        /// Equivalent aperture time to apply HS A/D converter averaging.
        /// The unit is seconds, [s].
        /// Measurement instruments should trig internally after this time passed.
        /// </summary>
        public double EquivalentApertureTime
        {
            get
            {
                return GetEquivalentApertureTime();
            }
        }

        /// <summary>
        /// Calculates equivalent aperture time to apply HS A/D converter averaging.
        /// </summary>
        /// <returns>Equivalent aperture time. The unit is seconds, [s].</returns>
        protected abstract double GetEquivalentApertureTime();

        /// <summary>Copys IntegTimeHs to context's IntegTimeHs.</summary>
        protected void CommitSetting()
        {
            // A clone is stored so later edits to this setup do not change the setting already
            // committed to the context.
            Context.HsAdcSetting = (IntegTimeHs)IntegTimeHs.Clone();
        }

        /// <summary>
        /// Sets monitor channels.
        /// These channels are used to get equivalent aperture time to apply HS A/D converter averaging.
        /// </summary>
        /// <param name="monitor">Monitor channel collection</param>
        public void SetMonitorChannels(ChannelCollection monitor)
        {
            // Null is accepted and makes SetUp return without sending any command.
            monitorChannels = monitor;
        }

    }
}
