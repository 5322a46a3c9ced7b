/*
 * Defines the shared contract and validation for SMU list-sweep timing: a hold time, a list of
 * delay times and a scalar delay. Each is exposed as a virtual property that forwards to an
 * abstract Get/Set hook a derived class implements. The static Verify, Create and range helpers
 * give derived setters one set of limits and resolutions from HoldTimeTraits and DelayTimeTraits,
 * and Default supplies the fallback values. The typical-value arrays offer fixed choice lists for
 * each property. Inspect and ToCommands are left to the derived class.
 */
using System;

using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.ServiceInterface;

using ArmAcqDel = Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.ArmAcqDel;
using ArmTranDel = Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.ArmTranDel;
using TrigAcqDel = Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.TrigAcqDel;
using TrigTranDel = Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.TrigTranDel;
using TrigAcqTim = Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.TrigAcqTim;
using TrigTranTim = Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.TrigTranTim;
using TrigAcqSourAint = Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.TrigAcqSourAint;
using TrigTranSourAint = Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.TrigTranSourAint;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
    public abstract class SmuListSweepTimingIntrinsic : SetupIntrinsic
    {
        /// <summary>
        /// Allowed length of the delay list, checked against the table Depth in VerifyDelayTime.
        /// </summary>
        public const int MinCount = 1;
        public const int MaxCount = 1001;

        protected SmuListSweepTimingIntrinsic()
        {
        }

        #region Properties

        /// <exception cref="ArgumentNullException">Value is null reference.</exception>
        /// <exception cref="SmuSweepHoldTimeOutOfRangeException">Value is out of range.</exception>
        public virtual IQualifiedDouble HoldTime
        {
            get { return GetHoldTime(); }
            set { SetHoldTime(value); }
        }
        /// <summary>
        /// One static array shared by every instance; HoldTimes returns this same array object on
        /// each call, not a copy.
        /// </summary>
        static protected readonly IQualifiedDouble[] typicalHoldTimes = new IQualifiedDouble[]
        {
            new FullScaleQualifiedDouble(0.0),
            new FullScaleQualifiedDouble(1.0),
            new FullScaleQualifiedDouble(2.0),
            new FullScaleQualifiedDouble(5.0),
            new FullScaleQualifiedDouble(10.0),
            new FullScaleQualifiedDouble(20.0),
            new FullScaleQualifiedDouble(50.0)
        };

        public IQualifiedDouble[] HoldTimes
        {
            get { return typicalHoldTimes; }
        }
        #endregion

        #region Properties of DelayTimes

        /// <exception cref="ArgumentNullException">Value is null reference.</exception>
        /// <exception cref="SmuSweepDelayTimeOutOfRangeException">Value is out of range.</exception>
        /// <exception cref="IvListSweepDelayTimeListLengthOutOfRangeException">Value has too shot or long data.</exception>
        public virtual QualifiedDoubleTable DelayTime
        {
            get { return GetDelayTime(); }
            set { SetDelayTime(value); }
        }
        static protected readonly IQualifiedDouble[] typicalDelayTimes = new IQualifiedDouble[]
        {
            new FullScaleQualifiedDouble(0.0),
            new FullScaleQualifiedDouble(0.05),
            new FullScaleQualifiedDouble(0.1),
            new FullScaleQualifiedDouble(0.2),
            new FullScaleQualifiedDouble(0.5),
            new FullScaleQualifiedDouble(1.0),
            new FullScaleQualifiedDouble(2.0)
        };

        public IQualifiedDouble[] DelayTimes
        {
            get { return typicalDelayTimes; }
        }
        #endregion

        #region Properties of DelayTimeSclrs
        /// <exception cref="ArgumentNullException">Value is null reference.</exception>
        /// <exception cref="SmuSweepHoldTimeOutOfRangeException">Value is out of range.</exception>
        public virtual IQualifiedDouble DelayTimeSclr
        {
            get { return GetDelayTimeSclr(); }
            set { SetDelayTimeSclr(value); }
        }

        public IQualifiedDouble[] DelayTimeSclrs
        {
            // Offers the same typical list as DelayTimes.
            get { return typicalDelayTimes; }
        }
        #endregion

        public int Count
        {
            get { return GetCount(); }
        }

        #region Implementation

        static protected void VerifyHoldTime(IQualifiedDouble value)
        {
            // Null throws before the range test; InHoldTimeRange widens each limit by one
            // resolution step.
            if (value == null) { throw new ArgumentNullException(); }
            if (!InHoldTimeRange(value.Value))
            {
                throw new SmuSweepHoldTimeOutOfRangeException(HoldTimeTraits.MinValue, HoldTimeTraits.MaxValue);
            }
        }

        /// <exception cref="ArgumentNullException">is null.</exception>
        /// <exception cref="SmuSweepDelayTimeOutOfRangeException">Value is out of range.</exception>
        static protected void VerifyDelayTime(QualifiedDoubleTable value)
        {
            if (value == null) { throw new ArgumentNullException(); }
            // Values are range-checked before the length, so a table that is both out of range and
            // too long reports the range error.
            if (!InDelayTimeRange(value))
            {
                throw new SmuSweepDelayTimeOutOfRangeException(DelayTimeTraits.MinValue, DelayTimeTraits.MaxValue);
            }
            if ((value.Depth < MinCount) || (MaxCount < value.Depth))
            {
                throw new IvListSweepDelayTimeListLengthOutOfRangeException(
                    value.Depth, MinCount, MaxCount);
            }
        }

        /// <exception cref="ArgumentNullException">Value is null reference.</exception>
        /// <exception cref="SmuSweepHoldTimeOutOfRangeException">Value is out of range.</exception>
        static protected void VerifyDelayTimeSclr(IQualifiedDouble value)
        {
            if (value == null) { throw new ArgumentNullException(); }
            // Checked against the DelayTimeTraits limits; the exception raised is
            // SmuSweepHoldTimeOutOfRangeException, carrying those delay limits.
            if (!InDelayTimeRange(value.Value))
            {
                throw new SmuSweepHoldTimeOutOfRangeException(DelayTimeTraits.MinValue, DelayTimeTraits.MaxValue);
            }
        }

        static protected IQualifiedDouble CreateHoldTime(double value)
        {
            return new QualifiedDouble(
                value, int.MaxValue,
                HoldTimeTraits.Resolution, new ValidValidityQualifier());
        }

        static protected QualifiedDoubleTable CreateDelayTime(double[] values)
        {
            // Builds a table from the values, with a template element holding the delay default
            // and resolution.
            return new QualifiedDoubleTable(
                values, new QualifiedDouble(
                            DelayTimeTraits.DefaultValue, int.MaxValue,
                            DelayTimeTraits.Resolution, new ValidValidityQualifier()));
        }

        static protected IQualifiedDouble CreateDelayTime(double value)
        {
            return new QualifiedDouble(
                value, int.MaxValue,
                DelayTimeTraits.Resolution, new ValidValidityQualifier());
        }

        static protected IQualifiedDouble CreateDelayTimeSclr(double value)
        {
            // The scalar delay uses exactly the same wrapping and resolution as a single delay
            // time.
            return CreateDelayTime(value);
        }

        static protected bool InHoldTimeRange(double value)
        {
            // Both bounds are strict and widened by one resolution step: with Min 0, Max 100000
            // and Resolution 1e-6, the value -5e-7 passes, -1e-6 fails and 100000.0000005 passes.
            // NaN fails because every comparison with it is false.
            if (!((HoldTimeTraits.MinValue - HoldTimeTraits.Resolution) < value)) { return false; }
            if (!(value < (HoldTimeTraits.MaxValue + HoldTimeTraits.Resolution))) { return false; }
            return true;
        }

        static protected bool InDelayTimeRange(QualifiedDoubleTable value)
        {
            // Only the first row of the table is checked, and an empty row passes.
            foreach (double each in value[0])
            {
                if (!InDelayTimeRange(each)) { return false; }
            }
            return true;
        }

        static protected bool InDelayTimeRange(double value)
        {
            // Same widened strict bounds as InHoldTimeRange, using DelayTimeTraits.
            if (!((DelayTimeTraits.MinValue - DelayTimeTraits.Resolution) < value)) { return false; }
            if (!(value < (DelayTimeTraits.MaxValue + DelayTimeTraits.Resolution))) { return false; }
            return true;
        }

        /// <param name="values">The value list.</param>
        /// <param name="index">Index number of the list.</param>
        /// <returns>Value of the read point.</returns>
        static protected double GetValue(double[] values, int index)
        {
            // The index wraps with the modulo, so a 3-value list read at index 4 returns
            // values[1]. An empty array throws DivideByZeroException, and a negative index leaves
            // a negative remainder that is out of range.
            return values[index % values.Length];
        }

        /// <summary>
        /// Hooks behind the public properties; the setters receive the value as given, including
        /// null, and each derived class decides how to validate or default it.
        /// </summary>
        abstract protected IQualifiedDouble GetHoldTime();
        abstract protected void SetHoldTime(IQualifiedDouble value);
        abstract protected QualifiedDoubleTable GetDelayTime();
        abstract protected void SetDelayTime(QualifiedDoubleTable value);
        abstract protected IQualifiedDouble GetDelayTimeSclr();
        abstract protected void SetDelayTimeSclr(IQualifiedDouble value);

        abstract protected int GetCount();

        #endregion

        #region Intrinsic Members

        public class HoldTimeTraits
        {
            /// <summary>
            /// Limits used by InHoldTimeRange and carried by the hold-time exceptions; Resolution
            /// also widens each bound by one step.
            /// </summary>
            public const double MinValue = 0.0;
            public const double MaxValue = 100000.0;
            public const double Resolution = 1.0E-06;
            public const double DefaultValue = 0.0;
        }

        public class DelayTimeTraits
        {
            public const double MinValue = 0.0;
            public const double MaxValue = 100000.0;
            public const double Resolution = 1.0E-06;
            public const double DefaultValue = 0.0;
        }

        public class Default
        {
            public const double HoldTime = 0.0;
            /// <summary>
            /// A static array shared by every user, so derived classes copy its contents rather
            /// than keep the reference.
            /// </summary>
            public static readonly double[] DelayTimes = new double[] { DelayTimeTraits.DefaultValue };
            public const double DelayTimeSclr = 0.0;
        }
        #endregion

        #region members of SetupIntrinsic
        /// <summary>
        /// Implemented by each derived class: Inspect for checks across settings, ToCommands for
        /// building the instrument commands.
        /// </summary>
        public abstract void Inspect();
        public abstract ICommand[][] ToCommands(int index);
        #endregion
    }
}
