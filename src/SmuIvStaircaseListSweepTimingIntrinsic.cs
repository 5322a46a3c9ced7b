/*
 * Holds the hold time and list of delay times for an SMU staircase list sweep, and turns them into
 * channel 1 arm and trigger commands. The getters wrap the stored numbers through inherited Create
 * helpers, and the setters check them through inherited Verify helpers and treat null as a reset.
 * The scalar delay is mirrored into the first list entry.
 */
using System;

using B1500 = Agilent.B1500;


namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
  public class SmuIvStaircaseListSweepTimingIntrinsic
   : SmuListSweepTimingIntrinsic
  {
    /// <summary>
    /// All timing state sits in one value-type record, so a struct assignment copies the scalars at
    /// once, but the array field is still a shared reference.
    /// </summary>
    private struct ListSweepDelay
    {
      public double HoldTime;
      public double[] DelayTimes;
      public double DelayTimeSclr;
    }

    private ListSweepDelay lsd;

    /// <summary>
    /// Starts from a copy of the default delay table, so writes here never touch
    /// Default.DelayTimes; the scalar delay equals its first entry.
    /// </summary>
    public SmuIvStaircaseListSweepTimingIntrinsic()
    {
      lsd.HoldTime = 0;
      lsd.DelayTimes = new double[Default.DelayTimes.Length];
      Default.DelayTimes.CopyTo(lsd.DelayTimes, 0);
      lsd.DelayTimeSclr = lsd.DelayTimes[0];
    }

    /// <summary>
    /// Each value is copied in its own try block, so a value that throws falls back to its default
    /// without stopping the others. The scalar fallback is 0, not the first default delay.
    /// </summary>
    public SmuIvStaircaseListSweepTimingIntrinsic(
      SmuListSweepTimingIntrinsic x)
    {
      // In case the Values of HoldTime, DelayTime, and DelayTimeSclr is not specified.
      // For example, the new line has just been generated.
      try
      {
        HoldTime = x.HoldTime;
      }
      catch
      {
        lsd.HoldTime = 0;
      }
      try
      {
        DelayTime = x.DelayTime;
      }
      catch
      {
        lsd.DelayTimes = new double[Default.DelayTimes.Length];
        Default.DelayTimes.CopyTo(lsd.DelayTimes, 0);
      }
      try
      {
        DelayTimeSclr = x.DelayTimeSclr;
      }
      catch
      {
        lsd.DelayTimeSclr = 0;
      }
    }

    protected SmuIvStaircaseListSweepTimingIntrinsic(
      SmuIvStaircaseListSweepTimingIntrinsic x)
    {
      // The struct copy is given its own DelayTimes array, so writes on either object stay local.
      lsd = x.lsd;
      lsd.DelayTimes = (double[])x.lsd.DelayTimes.Clone();
    }

    protected override B1500.DataModels.IQualifiedDouble GetHoldTime()
    {
      return CreateHoldTime(lsd.HoldTime);
    }

    /// <summary>
    /// Null resets the hold time to 0 instead of throwing; any other value goes through
    /// VerifyHoldTime before its number is stored.
    /// </summary>
    protected override void SetHoldTime(B1500.DataModels.IQualifiedDouble value)
    {
      if (value == null)
      {
        lsd.HoldTime = 0;
      }
      else
      {
        VerifyHoldTime(value);
        lsd.HoldTime = value.Value;
      }
    }

    protected override B1500.DataModels.QualifiedDoubleTable GetDelayTime()
    {
      return CreateDelayTime(lsd.DelayTimes);
    }

    /// <summary>
    /// Null restores a fresh copy of the default table. Otherwise only the first row is taken and
    /// copied into a new array owned by this object, so a row of three delays makes Count 3.
    /// </summary>
    protected override void
      SetDelayTime(B1500.DataModels.QualifiedDoubleTable value)
    {
      if (value == null)
      {
        lsd.DelayTimes = new double[Default.DelayTimes.Length];
        Default.DelayTimes.CopyTo(lsd.DelayTimes, 0);
      }
      else
      {
        VerifyDelayTime(value);
        double[] src = value[0];

        lsd.DelayTimes = new double[src.Length];
        src.CopyTo(lsd.DelayTimes, 0);
      }
    }

    protected override B1500.DataModels.IQualifiedDouble GetDelayTimeSclr()
    {
      return CreateDelayTimeSclr(lsd.DelayTimeSclr);
    }

    protected override void
      SetDelayTimeSclr(B1500.DataModels.IQualifiedDouble value)
    {
      if (value == null)
      {
        lsd.DelayTimeSclr = 0;
      }
      else
      {
        VerifyDelayTimeSclr(value);
        lsd.DelayTimeSclr = value.Value;
      }
      // Keeps DelayTimes[0] equal to the scalar, also after a null reset to 0; with an empty
      // DelayTimes array this index throws.
      lsd.DelayTimes[0] = lsd.DelayTimeSclr;
    }

    protected override int GetCount()
    {
      return lsd.DelayTimes.Length;
    }

    public override object Clone()
    {
      return new SmuIvStaircaseListSweepTimingIntrinsic(this);
    }

    public override void Inspect()
    {
    }

    /// <summary>
    /// Fills only the slot at Ch1.FrameIndex of a four-slot frame array and leaves the rest null.
    /// HoldTime feeds both arm delays, and DelayTimes[0] feeds the acquire trigger delay and both
    /// timer periods. The transient trigger delay is fixed at 0. Example: HoldTime 0.1 and
    /// DelayTimes {0.02, 0.05} give arm delays 0.1 and an acquire delay and periods of 0.02.
    /// </summary>
    public override
      Intrinsics.ICommand[][] ToCommands(int index)
    {
      Intrinsics.ArmAcqDel arm_acq_del = new Intrinsics.ArmAcqDel();
      arm_acq_del.Delay = lsd.HoldTime;
      Intrinsics.ArmTranDel arm_tran_del = new Intrinsics.ArmTranDel();
      arm_tran_del.Delay = lsd.HoldTime;
      Intrinsics.TrigAcqDel trig_acq_del = new Intrinsics.TrigAcqDel();
      trig_acq_del.Delay = lsd.DelayTimes[0];
      Intrinsics.TrigTranDel trig_tran_del = new Intrinsics.TrigTranDel();
      trig_tran_del.Delay = 0;
      Intrinsics.TrigAcqTim trig_acq_tim = new Intrinsics.TrigAcqTim();
      trig_acq_tim.Period = lsd.DelayTimes[0];
      Intrinsics.TrigTranTim trig_tran_tim = new Intrinsics.TrigTranTim();
      trig_tran_tim.Period = lsd.DelayTimes[0];
      Intrinsics.TrigAcqSourAint trig_acq_sour_aint =
        new Intrinsics.TrigAcqSourAint();
      Intrinsics.TrigTranSourAint trig_tran_sour_aint =
        new Intrinsics.TrigTranSourAint();

      arm_acq_del.Channel = arm_tran_del.Channel = trig_acq_del.Channel =
        trig_tran_del.Channel =
        trig_acq_tim.Channel = trig_tran_tim.Channel =
        Intrinsics.Channel.Ch1;
      trig_tran_sour_aint.Channel = trig_acq_sour_aint.Channel =
        Intrinsics.Channel.Ch1;

      Intrinsics.ICommand[][] intrinsics =
        new Intrinsics.ICommand[4][];

      intrinsics[Intrinsics.Channel.Ch1.FrameIndex] = new Intrinsics.ICommand[] {
        arm_acq_del,
        arm_tran_del,
        trig_acq_del,
        trig_tran_del,
        trig_acq_tim,
        trig_tran_tim,
        trig_acq_sour_aint,
        trig_tran_sour_aint,
      };

      return intrinsics;
    }
  }
}
