/*
 * Holds the hold time, a list of delay times, a scalar delay and an associated pulse setup for an
 * SMU pulsed list sweep in one private struct, and turns them into arm and trigger commands for
 * channel Ch1. The base class's public HoldTime, DelayTime and DelayTimeSclr properties route
 * through the overridden Get/Set hooks here. Those hooks validate with the base Verify helpers and
 * fall back to defaults on null. The scalar delay setter also writes the first list entry, which
 * is the only list value ToCommands reads. Inspect checks that the first delay, rounded up to two
 * decimals, plus the hold time stays within the hold-time maximum.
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
    public class SmuIvPulseListSweepTimingIntrinsic : SmuListSweepTimingIntrinsic
    {
        /// <summary>
        /// Starts from the base defaults; the default delay array is copied rather than referenced,
        /// so later writes to lsd.DelayTimes cannot change the shared static Default.DelayTimes.
        /// </summary>
        public SmuIvPulseListSweepTimingIntrinsic()
        {
            lsd.HoldTime = Default.HoldTime;
            lsd.DelayTimes = new double[Default.DelayTimes.Length];
            Default.DelayTimes.CopyTo(lsd.DelayTimes, 0);
            // Keeps the scalar equal to the first list entry, the same pairing SetDelayTimeSclr
            // maintains.
            lsd.DelayTimeSclr = lsd.DelayTimes[0];
            lsd.Pulse = null;
        }

        /// <exception cref="ArgumentNullException">Value is null reference.</exception>
        public SmuIvPulseListSweepTimingIntrinsic(SmuListSweepTimingIntrinsic x)
        {
            // Copies each setting from x through the public properties so that this class's
            // setters validate it; any exception from reading x or from validation is swallowed,
            // and only that one setting falls back to its default.
            try { HoldTime = x.HoldTime; }
            catch { lsd.HoldTime = Default.HoldTime; }
            // The delay list must be set before DelayTimeSclr below, because SetDelayTimeSclr
            // writes into lsd.DelayTimes[0]; SetDelayTime assigns the array only after validation
            // passes, so this catch is what guarantees an array exists when the copy fails.
            try { DelayTime = x.DelayTime; }
            catch
            {
                lsd.DelayTimes = new double[Default.DelayTimes.Length];
                Default.DelayTimes.CopyTo(lsd.DelayTimes, 0);
            }
            // If x's scalar fails validation, only lsd.DelayTimeSclr is reset; the first list
            // entry keeps the value copied from x.
            try { DelayTimeSclr = x.DelayTimeSclr; }
            catch { lsd.DelayTimeSclr = Default.DelayTimeSclr; }
            lsd.Pulse = null;
        }

        protected SmuIvPulseListSweepTimingIntrinsic(SmuIvPulseListSweepTimingIntrinsic x)
        {
            // Copies the struct by value with its own DelayTimes array; the Pulse reference is
            // shared with x.
            lsd = x.lsd;
            // Without this clone both instances would write into the same array, so a change made
            // through the result of Clone would also show up in the original.
            lsd.DelayTimes = (double[])x.lsd.DelayTimes.Clone();
        }

        public void Associate(MultiChannelIvPulseSetup pulse)
        {
            // A null argument is ignored, so an already associated pulse setup stays in place; the
            // reference is stored, not copied.
            if (pulse != null) { lsd.Pulse = pulse; }
        }

        #region Properties of delay times

        protected override IQualifiedDouble GetHoldTime()
        {
            return CreateHoldTime(lsd.HoldTime);
        }

        /// <exception cref="SmuSweepHoldTimeOutOfRangeException">Value is out of range.</exception>
        protected override void SetHoldTime(IQualifiedDouble value)
        {
            // Null resets to the default rather than throwing; otherwise the range check runs
            // first, so a rejected value leaves the stored hold time unchanged.
            if (value == null) { lsd.HoldTime = Default.HoldTime; }
            else
            {
                VerifyHoldTime(value);
                lsd.HoldTime = value.Value;
            }
        }

        protected override QualifiedDoubleTable GetDelayTime()
        {
            return CreateDelayTime(lsd.DelayTimes);
        }

        /// <exception cref="SmuSweepDelayTimeOutOfRangeException">Value is out of range.</exception>
        /// <exception cref="IvListSweepDelayTimeListLengthOutOfRangeException">Length is out of range.</exception>
        protected override void SetDelayTime(QualifiedDoubleTable value)
        {
            if (value == null)
            {
                // Null restores the single-entry default list.
                lsd.DelayTimes = new double[Default.DelayTimes.Length];
                Default.DelayTimes.CopyTo(lsd.DelayTimes, 0);
            }
            else
            {
                VerifyDelayTime(value);
                // Only the first row of the table is stored, copied into a new array so the
                // caller's table and this object never share that storage.
                double[] values = value[0];
                lsd.DelayTimes = new double[values.Length];
                values.CopyTo(lsd.DelayTimes, 0);
            }
        }
        #endregion

        #region Properties of delay time scalers

        protected override IQualifiedDouble GetDelayTimeSclr()
        {
            return CreateDelayTimeSclr(lsd.DelayTimeSclr);
        }

        /// <exception cref="SmuSweepHoldTimeOutOfRangeException">Value is out of range.</exception>
        protected override void SetDelayTimeSclr(IQualifiedDouble value)
        {
            if (value == null) { lsd.DelayTimeSclr = Default.DelayTimeSclr; }
            else
            {
                VerifyDelayTimeSclr(value);
                lsd.DelayTimeSclr = value.Value;
            }
            // Runs in both branches, so whenever this setter returns, the first list entry equals
            // the scalar; ToCommands reads only that entry.
            lsd.DelayTimes[0] = lsd.DelayTimeSclr;
        }
        #endregion

        protected override int GetCount()
        {
            // For example, this is 3 after DelayTime is set to a table whose first row holds three
            // values.
            return lsd.DelayTimes.Length;
        }

        #region Implementation for SetupIntrinsic members

        override public object Clone()
        {
            return new SmuIvPulseListSweepTimingIntrinsic(this);
        }

        override public void Inspect()
        {
            // Only the combined hold-time check runs here; the individual values are range-checked
            // by their setters.
            VerifyHoldTime();
        }

        /// <summary>
        /// Maps the stored values onto eight commands, all on Ch1: both arm delays get the hold
        /// time; the acquire trigger delay and both trigger timer periods get the first delay time;
        /// the transient trigger delay is fixed at 0; and the two trigger source commands carry
        /// only the channel. List entries after the first are not used.
        /// </summary>
        override public ICommand[][] ToCommands(int index)
        {
            ArmAcqDel armAcqDel = new ArmAcqDel();
            armAcqDel.Delay = lsd.HoldTime;
            ArmTranDel armTranDel = new ArmTranDel();
            armTranDel.Delay = lsd.HoldTime;
            TrigAcqDel trigAcqDel = new TrigAcqDel();
            trigAcqDel.Delay = lsd.DelayTimes[0];
            TrigTranDel trigTranDel = new TrigTranDel();
            trigTranDel.Delay = 0.0;
            TrigAcqTim trigAcqTim = new TrigAcqTim();
            trigAcqTim.Period = lsd.DelayTimes[0];
            TrigTranTim trigTranTim = new TrigTranTim();
            trigTranTim.Period = lsd.DelayTimes[0];
            TrigAcqSourAint trigAcqSourAint = new TrigAcqSourAint();
            TrigTranSourAint trigTranSourAint = new TrigTranSourAint();

            armAcqDel.Channel = armTranDel.Channel
                = trigAcqDel.Channel = trigTranDel.Channel = trigAcqTim.Channel = trigTranTim.Channel
                = Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.Channel.Ch1;

            trigAcqSourAint.Channel = trigTranSourAint.Channel
                = Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.Channel.Ch1;

            // The outer array has four slots addressed by frame index; only Ch1's slot, chosen by
            // its FrameIndex, is filled, and the remaining slots stay null.
            ICommand[][] commands = new ICommand[4][];
            commands[Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.Channel.Ch1.FrameIndex] =
                new ICommand[]
                {
                    armAcqDel, armTranDel,
                    trigAcqDel, trigTranDel, trigAcqTim, trigTranTim,
                    trigAcqSourAint, trigTranSourAint
                };
            return commands;
        }
        #endregion

        #region Implementation

        private void VerifyHoldTime()
        {
            // Example: a first delay of 0.123 and a hold time of 5.0 give RoundUp(0.123, 2) = 0.13
            // and a sum of 5.13, which passes; the check fails only when the sum exceeds
            // HoldTimeTraits.MaxValue, and no lower bound is tested.
            IQualifiedDouble value = CreateHoldTime(
                RoundUp(GetValue(lsd.DelayTimes, 0), 2) + lsd.HoldTime);
            if (HoldTimeTraits.MaxValue < value.Value)
            {
                throw new SmuIvPulseListSweepHoldTimeOutOfRangeException(
                    HoldTimeTraits.MinValue, HoldTimeTraits.MaxValue);
            }
        }

        private IQualifiedDouble CalcHoldTime()
        {
            IQualifiedDouble value;
            // Same sum as VerifyHoldTime, but an over-range result is clamped to
            // HoldTimeTraits.MaxValue instead of throwing.
            value = CreateHoldTime(
                RoundUp(GetValue(lsd.DelayTimes, 0), 2) + lsd.HoldTime);
            if (HoldTimeTraits.MaxValue < value.Value)
            {
                value.Value = HoldTimeTraits.MaxValue;
            }
            return value;
        }

        static private IQualifiedDouble CreateDuration(
            double value, SmuPulseTimingTraits traits)
        {
            // Wraps value with the resolution taken from the given traits' Duration entry and a
            // valid qualifier.
            return new QualifiedDouble(
                value, int.MaxValue,
                traits.Duration.Resolution, new ValidValidityQualifier());
        }

        static private double RoundUp(double value, int digits)
        {
            // Rounds away from zero at the given number of decimal digits: positive values use
            // Ceiling, and zero and negatives use Floor. With digits 2, 0.123 becomes 0.13, and
            // -0.123 becomes -0.13 because Floor of -12.3 is -13.
            if (value <= 0.0)
            {
                return Math.Floor(value * Math.Pow(10.0, digits)) / Math.Pow(10.0, digits);
            }
            return Math.Ceiling(value * Math.Pow(10.0, digits)) / Math.Pow(10.0, digits);
        }

        /// <summary>
        /// A value type, so assigning lsd copies the three fields and the two references; the
        /// DelayTimes array and the Pulse object themselves are not duplicated by the assignment.
        /// </summary>
        private struct ListSweepDelay
        {
            public double HoldTime;
            public double[] DelayTimes;
            public double DelayTimeSclr;
            public MultiChannelIvPulseSetup Pulse;
        }

        /// <summary>The fields are set on the memento design pattern.</summary>
        private ListSweepDelay lsd;
        #endregion
    }
}
