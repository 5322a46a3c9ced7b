namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
    using System;
    using DataModels = Agilent.B1500.DataModels;
    using Intrinsics = Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;

    /// <summary>
    /// Represents a standby port that may force voltage for the TelbeTo.
    /// </summary>
    public class SmuVStandbyPort : ChannelUnitPort
    {
        private SmuVStepBiasIntrinsic intrinsic;

        /// <summary>
        /// Initializes a new instance of the SmuVStandbyPort class.
        /// </summary>
        public SmuVStandbyPort()
        {
            this.intrinsic = new SmuVStepBiasIntrinsic();
        }

        /// <summary>
        /// Initializes a new instance of the SmuVStandbyPort class.
        /// </summary>
        /// <param name="unit">An HpSmu object.</param>
        /// <param name="source">Output value.</param>
        /// <param name="compliance">Current compliance.</param>
        public SmuVStandbyPort(HpSmu unit, DataModels::IQualifiedDouble source, DataModels::IQualifiedDouble compliance)
            : this(source, compliance, unit)
        { }

        /// <summary>
        /// Parameters are reordered so this signature differs from the public HpSmu overload, which
        /// chains here. This lets the unit be null-checked in the base initializer, before the body
        /// runs.
        /// </summary>
        private SmuVStandbyPort(DataModels::IQualifiedDouble source, DataModels::IQualifiedDouble compliance, Smu unit)
            : base(Verify.NotNull(unit).Channel)
        {
            this.intrinsic = new SmuVStepBiasIntrinsic(unit);
            this.intrinsic.Source = Verify.NotNull(source);
            this.intrinsic.Compliance = Verify.NotNull(compliance);
            // Inspect writes back the qualified source and compliance and checks them and the
            // power, so a bad setting shows up when the port is built.
            this.intrinsic.Inspect();
        }

        /// <summary>
        /// Initializes a new instance of the SmuVStandbyPort class.
        /// </summary>
        /// <param name="unit">A Smu object.</param>
        /// <param name="intrinsic">An SmuVStepBiasIntrinsic object.</param>
        public SmuVStandbyPort(Smu unit, SmuVStepBiasIntrinsic intrinsic)
            : this(intrinsic, unit)
        { }

        private SmuVStandbyPort(SmuVStepBiasIntrinsic intrinsic, Smu unit)
            : base(Verify.NotNull(unit).Channel)
        {
            Throw.ForNull(intrinsic);

            // The intrinsic must address the same unit whose channel the base port was given;
            // otherwise its commands would drive a different channel.
            if (!unit.Equals(intrinsic.Smu)) {
                throw new ArgumentException();
            }

            // The port keeps its own copy, so later changes by the caller to the passed intrinsic
            // do not reach this port.
            this.intrinsic = (SmuVStepBiasIntrinsic)intrinsic.Clone();
            this.intrinsic.Inspect();
        }

        /// <summary>
        /// Do nothing.
        /// </summary>
        protected override void InactivateChannel(IControlUnitIO cuio)
        { }

        private void updateVStandbyPort()
        {
            // The outer index is the frame and selects Cuios[i]; frames with no commands are null
            // and are skipped.
            Intrinsics::ICommand[][] commands = this.intrinsic.ToCommands();

            for (int i = 0; i < commands.Length; ++i) {
                if (commands[i] != null) {
                    for (int j = 0; j < commands[i].Length; ++j) {
                        Setup.GlobalContext.Cuios[i].Write(commands[i][j]);
                    }
                }
            }

            // A source magnitude above 42 V in either polarity, for example -50 V, sets
            // isHighVoltage.
            this.isHighVoltage = Math.Abs(this.intrinsic.Source.Value) > HIGH_VOLTAGE;
        }

        /// <summary>
        /// Prime Channel.OUTPut.
        /// </summary>
        protected override void DampChannel(IControlUnitIO cuio)
        {
            // Output-on is only queued here, while updateVStandbyPort writes its setup commands
            // directly.
            cuio.Enqueue(new Intrinsics::Outp(true, this.channel));
            this.updateVStandbyPort();
        }

        /// <summary>
        /// Turn Channel.OUTPut on.
        /// </summary>
        protected override void StabilizeChannel(IControlUnitIO cuio)
        {
            // Unlike DampChannel and IdleChannel, output-on is written at once rather than queued.
            cuio.Write(new Intrinsics::Outp(true, this.channel));
            this.updateVStandbyPort();
        }

        /// <summary>
        /// Prime Channel.OUTPut.
        /// </summary>
        protected override void IdleChannel(IControlUnitIO cuio)
        {
            cuio.Enqueue(new Intrinsics::Outp(true, this.channel));
            this.updateVStandbyPort();
        }
    }
}
