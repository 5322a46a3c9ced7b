/*
 * Combines a current-pulse setup and a voltage-pulse setup for one SMU and exposes whichever one
 * the effective switch selects. Both sub-setups are built or cloned together and share the same
 * context and SMU descriptor, and the switch starts at IPulse. Pulse, Enabled and SetUp all go
 * through GetEffectivePulse, so only the selected sub-setup is reported and set up. Preset and
 * Disable act on both.
 */
using System;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
    public class SmuIvPulseSetup : Setup, ISmuIvPulseSetup
    {
        /// <summary>
        /// Uses a null context and a virtual SMU descriptor, so no real instrument descriptor is
        /// needed.
        /// </summary>
        public SmuIvPulseSetup()
            : this(new NullSetupContext(), SmuDescriptor.CreateVirtual()) { }

        /// <exception cref="ArgumentNullException">Argument is null.</exception>
        public SmuIvPulseSetup(ISetupContext context, SmuDescriptor smuDscr) : base(context)
        {
            Throw.ForNull(smuDscr);
            iPulse = new SmuIPulseSetup(context, smuDscr);
            vPulse = new SmuVPulseSetup(context, smuDscr);
            effective = SetupSwitch.IPulse;
        }

        /// <exception cref="ArgumentNullException">Argument is null.</exception>
        protected SmuIvPulseSetup(ISetupContext context, SmuDescriptor smuDscr,
            SmuIPulseSetup iPulse, SmuVPulseSetup vPulse) : base(context)
        {
            Throw.ForNullArgs(smuDscr, iPulse, vPulse);
            (this.iPulse = iPulse).Preset(context);
            this.iPulse.SmuDscr = smuDscr;
            (this.vPulse = vPulse).Preset(context);
            this.vPulse.SmuDscr = smuDscr;
            effective = SetupSwitch.IPulse;
        }

        /// <exception cref="ArgumentNullException">Argument is null.</exception>
        protected SmuIvPulseSetup(SmuIvPulseSetup x) : base(x)
        {
            // Clones both sub-setups so the copy can be changed without affecting x; the selection
            // is copied as is.
            iPulse = (SmuIPulseSetup)x.iPulse.Clone();
            vPulse = (SmuVPulseSetup)x.vPulse.Clone();
            effective = x.effective;
        }

        #region ISmuIvPulseSetup members

        ISmuPulseSetup ISmuIvPulseSetup.Pulse
        {
            get { return Pulse; }
        }

        /// <remarks>Set method verifies the setting.</remarks>
        /// <exception cref="ArgumentException">The value is neither the current pulse nor the voltage pulse.</exception>
        public SmuPulseSetup Pulse
        {
            get { return GetEffectivePulse(); }
            // Accepts only a value equal under == to one of the two held sub-setups; anything else
            // throws ArgumentException.
            set { SetEffectivePulse(value); }
        }

        public SetupSwitch Effective
        {
            get { return effective; }
            // Assigning the current value returns early; any other value is stored without
            // checking, and a value outside IPulse and VPulse makes later use of Pulse, Enabled or
            // SetUp throw InvalidOperationException.
            set { if (value == effective) { return; } effective = value; }
        }

        ISmuIPulseSetup ISmuIvPulseSetup.IPulse
        {
            get { return IPulse; }
        }

        public SmuIPulseSetup IPulse
        {
            get { return iPulse; }
        }

        ISmuVPulseSetup ISmuIvPulseSetup.VPulse
        {
            get { return VPulse; }
        }

        public SmuVPulseSetup VPulse
        {
            get { return vPulse; }
        }
        #endregion

        override public object Clone()
        {
            return new SmuIvPulseSetup(this);
        }

        public void Disable()
        {
            // Disables both sub-setups, not just the effective one.
            iPulse.Disable();
            vPulse.Disable();
        }

        override public void Preset(ISetupContext context)
        {
            // After the base preset, both sub-setups are preset with Context.
            base.Preset(context);
            Preset();
        }

        override public void SetUp()
        {
            // A disabled effective pulse is skipped entirely, neither preset nor set up, and the
            // other sub-setup is never touched here.
            SmuPulseSetup each = GetEffectivePulse();
            if (each.Enabled)
            {
                each.Preset(Context);
                each.SetUp();
            }
        }

        public bool Enabled
        {
            get { return GetEffectivePulse().Enabled; }
        }

        private void Preset()
        {
            iPulse.Preset(Context);
            vPulse.Preset(Context);
        }

        /// <summary>None error must not occur. </summary>
        /// <exception cref="InvalidOperationException">The effective value is invalid.</exception>
        private SmuPulseSetup GetEffectivePulse()
        {
            switch (effective)
            {
                case SetupSwitch.IPulse:
                    return iPulse;
                case SetupSwitch.VPulse:
                    return vPulse;
                default:
                    throw new InvalidOperationException();
            }
        }

        /// <exception cref="ArgumentException">The value is invalid.</exception>
        private void SetEffectivePulse(SmuPulseSetup x)
        {
            if (x == iPulse)
            {
                effective = SetupSwitch.IPulse;
            }
            else if (x == vPulse)
            {
                effective = SetupSwitch.VPulse;
            }
            else
            {
                throw new ArgumentException();
            }
        }

        private SmuIPulseSetup iPulse;

        private SmuVPulseSetup vPulse;

        /// <summary>The field is set by the SetEffectivePulse method.</summary>
        private SetupSwitch effective;

        /// <summary>
        /// IPulse is 0 and VPulse is 1; the constructors start with IPulse.
        /// </summary>
        public enum SetupSwitch : int { IPulse, VPulse };
    }
}
