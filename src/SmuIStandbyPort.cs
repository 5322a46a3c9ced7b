/*
 * Holds an SMU's channel at a fixed current bias with a voltage compliance through the charge,
 * hold and final-measurement phases. Both public constructors build a validated
 * SmuIStepBiasIntrinsic for the port's SMU. Each of those phases turns the channel output on, then
 * writes the intrinsic's setup commands and recomputes isHighVoltage from the compliance.
 * SmuIStepBiasDataGenerator returns a base current until a step index is reached and a peak
 * current from then on, asking for that index only on its first Generate call.
 */
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
using System;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
    /// <summary>
    /// SMU 電流待機出力専用ポート.
    /// このポートにバインドされたユニットは、どの状態でもバイアスイントリンシック値にセットアップされます。
    /// </summary>
    public class SmuIStandbyPort : ChannelUnitPort
    {
        /// <summary>Changeable fields.</summary>
        private SmuIStepBiasIntrinsic intrinsic;

        /// <summary>Constructs a port with the default setup.</summary>
        public SmuIStandbyPort()
        {
            // The intrinsic's parameterless constructor binds a VirtualSmu with the default
            // source, compliance and auto ranging.
            this.intrinsic = new SmuIStepBiasIntrinsic();
            // Stays false until a phase handler recomputes it from the compliance.
            this.isHighVoltage = false;
        }

        /// <summary>
        /// Constructs a port with the specified SMU.
        /// </summary>
        /// <param name="unit">機器</param>
        /// <param name="source">電流値</param>
        /// <param name="compliance">電圧リミット値</param>
        public SmuIStandbyPort(HpSmu unit, IQualifiedDouble source, IQualifiedDouble compliance)
            : this(source, compliance, unit)
        {
        }

        /// <summary>
        /// 指定SMU用の、ポートを作るコンストラクタ.
        /// </summary>
        /// <param name="source">電流値</param>
        /// <param name="compliance">電圧リミット値</param>
        /// <param name="unit">機器</param>
        private SmuIStandbyPort(IQualifiedDouble source, IQualifiedDouble compliance, Smu unit)
            : base(Verify.NotNull(unit).Channel)
        {
            // Builds the intrinsic for this SMU first, so its defaults are then overwritten by the
            // caller's values; a null source or compliance throws through Verify.NotNull.
            this.intrinsic = new SmuIStepBiasIntrinsic(unit);
            this.intrinsic.Source = Verify.NotNull(source);
            this.intrinsic.Compliance = Verify.NotNull(compliance);

            // Inspect stores the source and compliance as quantized through the SMU traits,
            // verifies both and asserts the power is in range, so a bad combination fails here
            // rather than during a phase.
            this.intrinsic.Inspect();
        }

        /// <summary>
        /// Constructs a port mirroring the specified SMU intrinsic.
        /// </summary>
        /// <param name="unit">機器</param>
        /// <param name="intrinsic">Any intrinsic.</param>
        public SmuIStandbyPort(Smu unit, SmuIStepBiasIntrinsic intrinsic)
            : this(intrinsic, unit)
        {
        }

        /// <summary>
        /// 指定SMU用の、ポートを作るコンストラクタ.
        /// </summary>
        /// <param name="intrinsic">イントリンシック</param>
        /// <param name="unit">機器</param>
        private SmuIStandbyPort(SmuIStepBiasIntrinsic intrinsic, Smu unit)
            : base(Verify.NotNull(unit).Channel)
        {
            Throw.ForNull(intrinsic);

            // The intrinsic must belong to the same SMU as the port's channel, otherwise
            // ArgumentException.
            if (!unit.Equals(intrinsic.Smu))
            {
                throw new ArgumentException();
            }

            // Clone builds a new intrinsic with a copy of the current-source settings, so later
            // edits to the caller's intrinsic do not reach the port.
            this.intrinsic = (SmuIStepBiasIntrinsic)intrinsic.Clone();

            this.intrinsic.Inspect();
        }

        /// <summary>Responds to the channel being turned off.</summary>
        /// <param name="cuio">インタプリタ</param>
        protected override void InactivateChannel(IControlUnitIO cuio)
        {
        }


        /// <summary>
        /// Standby setting.
        /// </summary>
        private void updateIStandbyPort()
        {
            // The outer array is indexed by frame; only the SMU's frame slot is filled.
            ICommand[][] commands = this.intrinsic.ToCommands();

            for (int i = 0; i < commands.Length; i++)
            {
                // Frame slots below the SMU's own are null and are skipped.
                if (commands[i] != null)
                {
                    for (int j = 0; j < commands[i].Length; j++)
                    {
                        // Commands go to the global context's interpreter for frame i, not to the
                        // cuio given to the phase handler.
                        Setup.GlobalContext.Cuios[i].Write(commands[i][j]);
                    }
                }
            }

            // The flag follows the absolute compliance, so a negative compliance of the same size
            // counts the same as a positive one.
            this.isHighVoltage = Math.Abs(this.intrinsic.Compliance.Value) > HIGH_VOLTAGE;
        }

        /// <summary>Responds to the channel being given charge time.</summary>
        /// <param name="cuio">インタプリタ</param>
        protected override void DampChannel(IControlUnitIO cuio)
        {
            // Damp and Idle enqueue the output-on command while Stabilize writes it, but the bias
            // setup in updateIStandbyPort is written at once in every case.
            cuio.Enqueue(new Outp(true, this.channel));
            this.updateIStandbyPort();
        }

        /// <summary>Responds to the channel performing a hold time.</summary>
        /// <param name="cuio">インタプリタ</param>
        protected override void StabilizeChannel(IControlUnitIO cuio)
        {
            cuio.Write(new Outp(true, this.channel));
            this.updateIStandbyPort();
        }

        /// <summary>Responds to the channel making its final measurements.</summary>
        /// <param name="cuio">インタプリタ</param>
        protected override void IdleChannel(IControlUnitIO cuio)
        {
            cuio.Enqueue(new Outp(true, this.channel));
            this.updateIStandbyPort();
        }
    }

    // ================================================================================

    public class SmuIStepBiasDataGenerator : SmuIsDataGenerator
    {
        private readonly QualifiedDouble stepBase;
        private readonly QualifiedDouble stepPeak;
        /// <summary>
        /// Supplies the call number from which the peak value is returned.
        /// </summary>
        private readonly ChannelDataGenerator.IndexQuery stepIndexQuery;

        private int stepIndex;
        private int index;

        public SmuIStepBiasDataGenerator
        (
            DatumDescriptor datumDscr,
            SmuTraits traits,
            SmuIsRanging ranging,
            double stepBase,
            double stepPeak,
            ChannelDataGenerator.IndexQuery stepIndexQuery
        ) : base(datumDscr, traits, ranging)
        {
            this.stepBase = CreateIsValue(stepBase);
            this.stepPeak = CreateIsValue(stepPeak);
            // A null query becomes Fallback, which returns 0, so every call then yields stepPeak.
            this.stepIndexQuery = (stepIndexQuery == null) ? Fallback : stepIndexQuery;

            // -1 marks that the step index has not been queried yet.
            this.stepIndex = -1;

            this.index = 0;
        }

        public override IQualifiedDouble Generate()
        {
            int i = index++;

            // The query runs on the first call and its result is cached; a negative result is not
            // kept, so the query runs again next call.
            int j = stepIndex < 0 ? (this.stepIndex = this.stepIndexQuery()) : this.stepIndex;

            // With a step index of 3, calls 0, 1 and 2 return stepBase and call 3 onward returns
            // stepPeak.
            return (i < j) ? stepBase : stepPeak;
        }

        private static int Fallback() { return 0; }
    }
}
