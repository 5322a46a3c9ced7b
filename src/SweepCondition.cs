using System;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Agilent.B1500.DataModels;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
    /// <summary>
    /// Implement a class of sweep stop condition settings and condition behavior
    /// </summary>
    ///
    public class SweepCondition
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        ///
        public SweepCondition()
        {
            // A new condition has no stop criterion and returns to the start value after the
            // sweep.
            condition = SweepStopCriterion.None;
            postSweepOutput = PostSweepOutput.StartValue;
        }
        /// <summary>
        /// Constructor.
        /// </summary>
        /// 
        /// <param name="x">The object to be copied.</param>
        ///
        protected SweepCondition(SweepCondition x)
        {
            condition = x.condition;
            postSweepOutput = x.postSweepOutput;
        }

        /// <summary>
        /// Setting of the SMU output value at the end of sweeping
        /// </summary>
        ///
        public PostSweepOutput PostSweepOutput
        {
            get
            {
                return postSweepOutput;
            }
            set
            {
                // A null output setting falls back to the start value, so the field is never null.
                postSweepOutput = value == null ? PostSweepOutput.StartValue : value;
            }
        }


        /// <summary>
        /// Clone a instance of the SweepCondition class.
        /// </summary>
        /// 
        /// <returns>Cloned instance.</returns>
        ///
        public object Clone()
        {
            return new SweepCondition(this);
        }

        /// <summary>
        /// Get the setting item value of the sweep stop condition
        /// </summary>
        ///
        /// <param name="powerCompliant">
        /// Do you want information on the setup item when POWER compliant option is installed
        /// </param>
        ///
        /// <returns>The sweep stop condition setting item.</returns>
        ///
        public IDescriptor GetCondition(bool powerCompliant)
        {
            // Reading can change the stored condition: with power compliance, None becomes
            // StopAnyAbnormal and stays so afterwards.
            AdjustCondition(powerCompliant);
            return condition;
        }

        /// <summary>
        /// Set the setting item value of the sweep stop condition
        /// </summary>
        ///
        /// <param name="value">Stop condition setting item</param>
        ///
        public void SetCondition(IDescriptor value)
        {
            // Only members of the basic set are accepted, so a value that appears only in the
            // power compliant set is rejected.
            if (SweepStopCriterion.Set.IndexOf(value) < 0)
            {
                throw new SmuSweepStopConditionOutOfOptionsException(value, SweepStopCriterion.Set);
            }
            condition = value;
        }

        /// <summary>
        /// Get available setting items of the sweep stop condition.
        /// </summary>
        ///
        /// <param name="powerCompliant">
        /// Do you want information on the setup item when POWER compliant option is installed
        /// </param>
        ///
        /// <returns>The available sweep stop condition setting items.</returns>
        ///
        public IDescriptorSet GetConditions(bool powerCompliant)
        {
            if (!powerCompliant)
            {
                return SweepStopCriterion.Set;
            }
            return SweepStopCriterion.PowerCompliantSet;
        }

        /// <summary>
        /// Set up the stop condition system setting
        /// </summary>
        ///
        /// <param name="context">Context object of setting settings</param>
        /// <param name="powerCompliant">Install the POWER COMPLIANT option?</param>
        ///
        public void SetUp(ISetupContext context, bool powerCompliant)
        {
            // The condition is adjusted before use so that a power compliant setup never runs with
            // no stop criterion.
            AdjustCondition(powerCompliant);
            OutpProtStat drainCurrent;
            Smu[] smus = context.Configuration.GetSmus();
            // Output protection is on only for StopAnyAbnormal and off for every other condition.
            if (condition.Equals(SweepStopCriterion.StopAnyAbnormal))
            {
                drainCurrent = new OutpProtStatOn();
            }
            else
            {
                drainCurrent = new OutpProtStatOff();
            }
            // The same command object is reused for every SMU with only its channel changed, so
            // each write must send it before the next change.
            foreach (Smu x in smus)
            {
                drainCurrent.Channel = x.Channel;
                context.Cuios[x.Channel.FrameIndex].Write(drainCurrent);
            }
        }

        /// <summary>
        /// Modify the setting of the sweep stop condition.
        /// </summary>
        ///
        /// <param name="powerCompliant">Install POWER COMPLIANT option</param>
        ///
        private void AdjustCondition(bool powerCompliant)
        {
            // The change is one way; it is never undone if power compliance is later false.
            if (powerCompliant && condition.Equals(SweepStopCriterion.None))
            {
                condition = SweepStopCriterion.StopAnyAbnormal;
            }
        }

        /// <summary>
        /// Find the sweep stop condition setting with the specified name.
        /// </summary>
        ///
        /// <param name="stopCondition">Name of sweep stop condition setting.</param>
        ///
        /// <returns>Sweep stop condition setting object found.</returns>
        ///
        public static IDescriptor FindStopCondition(string stopCondition)
        {
            return SweepStopCriterion.FindInSet(stopCondition);
        }

        private IDescriptor condition;
        private PostSweepOutput postSweepOutput;
    }
}
