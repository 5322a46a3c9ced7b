/*
 * Current-pulse form of the SMU pulse setup. The pulse base is read from and written to an
 * associated current-pulse intrinsic, and the pulse bases on offer come from the SMU's typical
 * current sources. Until Associate is called, reads return a zero qualified double and writes are
 * dropped. Associate also sets the inherited enabled flag, while a clone starts with no intrinsic.
 */
namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
    #region Using Directives

    using Spa.Primitives.ServiceInterface;

    using DataModels;

    using Intrinsics;

    using ServiceInterface;

    #endregion

    public class SmuIPulseSetup : SmuPulseSetup,
        ISmuIPulseSetup
    {
        /// <summary>
        /// Stays null until Associate; GetPulseBase and SetPulseBase treat null as "not
        /// associated".
        /// </summary>
        private ISmuIPulseIntrinsic iPulse;

        public SmuIPulseSetup()
            : this(new NullSetupContext(), SmuDescriptor.CreateVirtual())
        {
        }

        public SmuIPulseSetup(ISetupContext context, SmuDescriptor smuDscr)
            : base(context, smuDscr)
        {
            this.iPulse = null;
        }

        protected SmuIPulseSetup(SmuIPulseSetup x)
            : base(x)
        {
            // The copy gets the base's enabled flag but not the source's intrinsic, so it reads a
            // zero pulse base until Associate is called on it.
            this.iPulse = null;
        }

        public override IQualifiedDouble[] PulseBases
        {
            get
            {
                // GetSmu resolves the SMU from the descriptor on first use and caches it.
                return this.GetSmu().Traits.GetTypicalISources();
            }
        }

        public override object Clone()
        {
            return new SmuIPulseSetup(this);
        }

        public void Associate(ISmuIPulseIntrinsic iPulse)
        {
            Throw.ForNull(iPulse);

            this.iPulse = iPulse;
            // Associating enables the setup; the base's Disable clears the flag again but keeps
            // the intrinsic.
            this.enabled = true;
        }

        protected override IQualifiedDouble GetPulseBase()
        {
            // With no intrinsic, a fixed zero value is built on each call.
            return
                this.iPulse != null
                ? this.iPulse.PulseBase
                : SetupIntrinsic.CreateQualifiedDouble(0, 0, false);
        }

        protected override void SetPulseBase(IQualifiedDouble value)
        {
            // With no intrinsic, the value is dropped without an error.
            if (this.iPulse != null)
            {
                this.iPulse.PulseBase = value;
            }
        }
    }
}
