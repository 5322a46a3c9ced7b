using System.Xml.Serialization;

using Agilent.B1500.DataModels;
using Spa = Agilent.B1500.Instrumentation.Models.Spa.Primitives;  

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
    /// <summary>Monitor setup for the B2900A based measurement</summary>
    public abstract class MultiChannelMonitorSetup : Setup
        , Spa::ServiceInterface.IMultiChannelMonitorSetup
    {
        /// <summary>The sequence of the measure setup</summary>
        protected internal MonitorSetupSequence sequence;

        /// <summary>Constructor</summary>
		/// <param name="context">The setup context</param>
		/// <param name="sequence">The sequence of the monitor setup.</param>
        protected MultiChannelMonitorSetup(ISetupContext context, MonitorSetupSequence sequence)
            : base(context)
        {
            // Null is rejected before use; the sequence is then preset against the same context
            // passed to the base.
            Throw.ForNull(sequence);
            (this.sequence = sequence).Preset(context);
        }

        /// <summary>Copy constructor</summary>
        /// <param name="x">The instance to copy</param>
        protected MultiChannelMonitorSetup(MultiChannelMonitorSetup x)
            : base(x)
        {
            // The sequence is deep-copied so the clone can be edited independently.
            this.sequence = (MonitorSetupSequence)x.sequence.Clone();
        }

        /// <summary>The array of measure setups</summary>
        [XmlArrayItem(typeof(SmuIvMonitorSetup))]
        public virtual ChannelUnitMonitorSetup[] SetupSequenceIO
        {
            get
            {
                // The serialized view is a fresh array snapshot; changing it does not alter the
                // sequence.
                return sequence.ToArray();
            }
            set
            {
                // Assigning replaces the whole sequence, and the new sequence is not preset here.
                sequence = CreateSequence(value);
            }
        }

        Spa::ServiceInterface.IMonitorSetupSequence Spa::ServiceInterface.IMultiChannelMonitorSetup.Sequence
        {
            get
            {
                return sequence;
            }
        }

        /// <summary>The measure sequence</summary>
        public MonitorSetupSequence Sequence
        {
            get
            {
                return sequence;
            }
        }

        /// <summary>
        /// Selects data in a sweep result
        /// </summary>
        /// <param name="data">A sweep result object</param>
        /// <returns>A reader of each sweep steps</returns>
        public abstract Spa::IChannelDataReader SelectData(DatumDescriptorSet data);

        /// <inheritdoc />
        public override void Preset(ISetupContext context)
        {
            base.Preset(context);
            Preset();
        }

        /// <summary>
        /// Creates a monitor setup sequence from setups.
        /// </summary>
        /// <param name="setups">Setups to form the sequence</param>
        /// <returns>The monitor setup sequence</returns>
        protected virtual MonitorSetupSequence CreateSequence(ChannelUnitMonitorSetup[] setups)
        {
            return new MonitorSetupSequence(setups);
        }

        /// <summary>Presets the instance.</summary>
        protected void Preset()
        {
            // Presets the current sequence, which may have been replaced through SetupSequenceIO
            // after construction.
            sequence.Preset(Context);
        }
    }
}
