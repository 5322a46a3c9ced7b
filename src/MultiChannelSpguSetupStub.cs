/*
 * Fills the multi-channel SPGU setup interface without configuring anything. Every sub-setup
 * accessor returns null, and Operative is false. Align and Associate only reject a null bias.
 * SetUp, Inspect, ClearSettings and the private Preset do no work.
 */
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;


namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
    public class MultiChannelSpguSetupStub : Setup, IMultiChannelSpguSetup
    {
        public MultiChannelSpguSetupStub()
            : this((ISetupContext)new NullSetupContext())
        {
        }

        public MultiChannelSpguSetupStub(ISetupContext context)
            : base(context)
        {
        }

        protected MultiChannelSpguSetupStub(MultiChannelSpguSetupStub x)
            : base(x)
        {
        }

        ISpguRunControlSetup IMultiChannelSpguSetup.RunControl
        {
            get { return null; }
        }

        IMultiChannelSpguLoadSetup IMultiChannelSpguSetup.Load
        {
            get { return null; }
        }

        IMultiChannelSpguPulseSetup IMultiChannelSpguSetup.Pulse
        {
            get { return null; }
        }

        IMultiChannelSpguAlwgSetup IMultiChannelSpguSetup.Alwg
        {
            get { return null; }
        }

        IMultiChannelSpguOutputImpedanceSetup IMultiChannelSpguSetup.OutputImpedance
        {
            get { return null; }
        }

        /// <summary>
        /// Reads GetOperative, which returns false.
        /// </summary>
        public bool Operative
        {
            get { return this.GetOperative(); }
        }

        public override object Clone()
        {
            return new MultiChannelSpguSetupStub(this);
        }

        public override void Preset(ISetupContext context)
        {
            base.Preset(context);
            this.Preset();
        }

        /// <summary>
        /// Only rejects a null bias; nothing is aligned.
        /// </summary>
        public void Align(MultiChannelBiasSetup bias)
        {
            Throw.ForNull(bias);
        }

        /// <summary>
        /// Only rejects a null bias; nothing is associated.
        /// </summary>
        public void Associate(MultiChannelBiasSetup bias)
        {
            Throw.ForNull(bias);
        }

        public void Inspect()
        {
        }

        /// <summary>
        /// Because GetOperative returns false, Inspect and ClearSettings never run from here.
        /// </summary>
        public override void SetUp()
        {
            if (this.GetOperative())
            {
                this.Inspect();
                this.ClearSettings();
            }
        }

        private void ClearSettings()
        {
        }

        private bool GetOperative()
        {
            return false;
        }

        private void Preset()
        {
        }
    }
}
