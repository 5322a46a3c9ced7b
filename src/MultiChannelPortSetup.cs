/*
 * Manages which channel ports are connected. It maps each per-port setup in a sequence to a
 * channel unit and port, and moves ports between states through queued writes to each frame's
 * Cuios. Shift, which SetUp runs, finds idle ports as the retained ports, or else all configured
 * ports, minus the requested ones. It damps idle retained ports, inactivates idle ports, activates
 * requested ports and runs each port setup. On a setup error it damps the remaining retained
 * ports. Retain, SetDown and Stabilize record, damp or stabilize the sequence's ports. A cached
 * SMU-only view is dropped whenever the sequence may change.
 */
using System;

using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;


namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
    public class MultiChannelPortSetup : Setup, IMultiChannelPortSetup
    {
        /// <summary>
        /// Predicate for Smus that keeps only SmuPortSetup entries.
        /// </summary>
        protected class SmuConformity : SetupSequence.IPredicate
        {
            public bool Test(Setup x)
            {
                return x is SmuPortSetup;
            }
        }

        /// <summary>
        /// Requested port setups in order; the copy constructor clones it, so each instance has its
        /// own.
        /// </summary>
        private PortSetupSequence sequence;
        /// <summary>
        /// Lazily built SMU-only extraction of sequence. Null means it hasn't been built yet or was
        /// invalidated.
        /// </summary>
        private PortSetupSequence smus;

        public MultiChannelPortSetup()
            : this((ISetupContext)new NullSetupContext())
        {
        }

        public MultiChannelPortSetup(ISetupContext context)
            : this(context, new PortSetupSequence())
        {
        }

        /// <summary>
        /// Rejects null, then stores the sequence and presets it with context in one expression.
        /// </summary>
        protected MultiChannelPortSetup(ISetupContext context, PortSetupSequence sequence)
            : base(context)
        {
            Throw.ForNull(sequence);

            (this.sequence = sequence).Preset(context);
            this.smus = null;
        }

        /// <summary>
        /// Clones the sequence and leaves the cache empty, so it is rebuilt from the clone.
        /// </summary>
        protected MultiChannelPortSetup(MultiChannelPortSetup x)
            : base(x)
        {
            this.sequence = (PortSetupSequence)x.sequence.Clone();
            this.smus = null;
        }

        IPortSetupSequence IMultiChannelPortSetup.Sequence
        {
            get
            {
                return this.sequence;
            }
        }

        /// <summary>
        /// Drops the SMU cache in finally, since callers may change the sequence through the
        /// returned reference. The interface accessor above does not clear the cache.
        /// </summary>
        public PortSetupSequence Sequence
        {
            get
            {
                try
                {
                    return this.sequence;
                }
                finally
                {
                    this.ClearExtractions();
                }
            }
        }

        /// <summary>
        /// Built on first access and reused until ClearExtractions resets it.
        /// </summary>
        public IPortSetupSequence Smus
        {
            get
            {
                if (this.smus != null)
                {
                    return this.smus;
                }
                else
                {
                    return this.smus = sequence.Extract(new SmuConformity());
                }
            }
        }

        /// <summary>
        /// Returns null; no CMU view is built.
        /// </summary>
        public IPortSetupSequence Cmus
        {
            get
            {
                return null;
            }
        }

        public override object Clone()
        {
            return new MultiChannelPortSetup(this);
        }
        #region IMultiChannelPortSetup メンバ

        /// <summary>
        /// A descriptor already in the sequence is ignored; otherwise it is appended and the cache
        /// is invalidated.
        /// </summary>
        public void Add(IResourceDescriptor resDscr)
        {
            if (sequence.IndexOf(resDscr) < 0)
            {
                sequence.Add(resDscr);
                ClearExtractions();
            }
        }

        /// <summary>
        /// A setup that isn't in the sequence is ignored.
        /// </summary>
        public void Remove(IChannelUnitPortSetup setup)
        {
            if (sequence.IndexOf(setup) >= 0)
            {
                sequence.Remove(setup);
                this.ClearExtractions();
            }
        }

        public void Clear()
        {
            sequence.Clear();
            this.ClearExtractions();
        }

        public override void Preset(ISetupContext context)
        {
            base.Preset(context);
            this.Preset();
        }

        public override void SetUp()
        {
            try
            {
                this.Shift();
            }
            catch (GenericSetupException ex)
            {
                throw ex;
            }
        }

        public void Shift()
        {
            // Rebinds the sequence to the current Context before ports are resolved from it.
            this.Preset();

            // Requested ports in sequence order; a port missing from the configuration gets a new
            // ChannelUnitPort.
            var portSequence = this.GetPortSequence();
            // Ports to switch off: retained or configured ports that aren't requested.
            var idleSequence = this.GetIdleSequence(portSequence);
            // Retained ports that are still requested; they are damped only if a later
            // SetupException occurs.
            var inactiveSequence = new ChannelUnitPortCollection();

            // Retention is processed only when a previous Retain left entries.
            if (this.Context.Retention.Count > 0)
            {
                this.Context.Cuios.OpenAllQueues();

                try
                {
                    var errorCount = 0;

                    // Walks Retention from last to first. The index starts at Count and is
                    // decremented before use, so with Count 3 it visits 2, 1, 0 and then breaks.
                    for (int index = this.Context.Retention.Count;;)
                    {
                        if (index-- > 0)
                        {
                            var port = this.Context.Retention[index];

                            // A retained port that is no longer requested is damped now, and
                            // errorCount counts it.
                            if (idleSequence.Contains(port))
                            {
                                port.Damp(this.Context.Cuios[port.Channel.FrameIndex]);
                                ++errorCount;
                            }
                            else
                            {
                                inactiveSequence.Add(port);
                            }

                            continue;
                        }

                        break;
                    }
                    // The queued writes go out together at the flush, before any error check.
                    this.Context.Cuios.FlushAllQueues();

                    // ThrowOnError is called here only when at least one port was damped.
                    if (errorCount > 0)
                    {
                        this.ThrowOnError();
                    }

                    // Retention is cleared only after this pass succeeds; an exception thrown
                    // above leaves it intact.
                    this.Context.Retention.Clear();
                }
                finally
                {
                    // The queues close even when a write or an error check throws.
                    this.Context.Cuios.CloseAllQueues();
                }
            }

            try
            {
                // Idle ports are inactivated in one queued batch before any requested port is
                // activated.
                if (idleSequence.Count > 0)
                {
                    this.Context.Cuios.OpenAllQueues();

                    try
                    {
                        for (int index = 0; index < idleSequence.Count; ++index)
                        {
                            idleSequence[index].Inactivate(this.Context.Cuios[idleSequence[index].Channel.FrameIndex]);
                        }
                        this.Context.Cuios.FlushAllQueues();
                        this.ThrowOnError();
                    }
                    finally
                    {
                        this.Context.Cuios.CloseAllQueues();
                    }
                }

                // Requested ports are activated in sequence order; each port setup then runs its
                // own SetUp.
                this.Context.Cuios.OpenAllQueues();
                try
                {
                    for (int index = 0; index < portSequence.Count; ++index)
                    {
                        portSequence[index].Activate(this.Context.Cuios[portSequence[index].Channel.FrameIndex]);
                    }
                    this.Context.Cuios.FlushAllQueues();
                    this.ThrowOnError();
                }
                finally
                {
                    this.Context.Cuios.CloseAllQueues();
                }

                for (int index = 0; index < this.sequence.Count; ++index)
                {
                    this.sequence[index].SetUp();
                }
                // Don't remove this throwing even if PortSetups are empty.

                this.ThrowOnError();
            }
            catch (SetupException setupEx)
            {
                // On a SetupException, the retained ports that are still requested are damped from
                // last to first. The exception is rethrown after the queues close.
                this.Context.Cuios.OpenAllQueues();
                try
                {
                    for (int index = inactiveSequence.Count; ;)
                    {
                        if (index-- > 0)
                        {
                            inactiveSequence[index].Damp(this.Context.Cuios[inactiveSequence[index].Channel.FrameIndex]);

                            continue;
                        }

                        break;
                    }
                    this.Context.Cuios.FlushAllQueues();
                    return;
                }
                finally
                {
                    this.Context.Cuios.CloseAllQueues();
                    throw setupEx;
                }
            }
        }

        /// <summary>
        /// Damps every sequence port from last to first and updates its high-voltage state, then
        /// updates the lamp once. An unmapped descriptor throws InvalidResourceDescriptorException
        /// through GetChannelUnit.
        /// </summary>
        public void SetDown()
        {
            this.Preset();

            var portMap = this.Context.Configuration.Ports;
            var length = this.sequence.Count;

            while (length > 0)
            {
                length = length - 1;
                var channelUnit = this.GetChannelUnit(sequence[length].ResDscr);
                var port = portMap[channelUnit.Channel];

                if (port == null)
                {
                    port = new ChannelUnitPort(channelUnit);
                }
                port.Damp(this.Context.Cuios[port.Channel.FrameIndex]);

                UpdateHighVoltagePort(port, port.IsHighVoltage);
            }
            UpdateHighVoltageLamp();
        }

        /// <summary>
        /// Replaces Retention with the sequence's ports in order. The next Shift uses that list to
        /// pick which ports to damp and which count as idle.
        /// </summary>
        public void Retain()
        {
            this.Preset();

            var portMap = this.Context.Configuration.Ports;

            this.Context.Retention.Clear();

            for (int index = 0; index < this.sequence.Count; ++index)
            {
                var channelUnit = this.GetChannelUnit(this.sequence[index].ResDscr);
                var port = portMap[channelUnit.Channel];

                this.Context.Retention.Add((port != null) ? port : new ChannelUnitPort(channelUnit));
            }
        }

        /// <summary>
        /// Stabilizes the requested ports from last to first and resumes every other configured
        /// port. It then waits for completion and updates the lamp.
        /// </summary>
        public void Stabilize()
        {
            this.Preset();

            var portMap = this.Context.Configuration.Ports;

            // NOTE: Always copy the content.
            var portCollArray = this.Context.Configuration.Ports.ToArray();

            for (var index = this.sequence.Count; index > 0; )
            {
                --index;

                var channelUnit = this.GetChannelUnit(this.sequence[index].ResDscr);
                var port = portMap[channelUnit.Channel];

                if (port != null)
                {
                    // Blanks requested ports in the copied array so the second loop resumes only
                    // the others. For example, configured [A, B, C] with B requested leaves [A,
                    // null, C], so A and C are resumed.
                    portCollArray[Array.IndexOf(portCollArray, port)] = null;
                }
                else
                {
                    // A port absent from the configuration is stabilized through a new
                    // ChannelUnitPort and is never in the resume list.
                    port = new ChannelUnitPort(channelUnit);
                }

                port.Stabilize(this.Context.Cuios[port.Channel.FrameIndex]);
                UpdateHighVoltagePort(port, port.IsHighVoltage);
            }

            for (int index = 0; index < portCollArray.Length; ++index)
            {
                if (portCollArray[index] == null)
                {
                    continue;
                }

                portCollArray[index].Resume(this.Context.Cuios[portCollArray[index].Channel.FrameIndex]);
                UpdateHighVoltagePort(
                    portCollArray[index], portCollArray[index].IsHighVoltage);
            }
            this.WaitForCompletion();

            base.UpdateHighVoltageLamp();
        }

        private void Preset()
        {
            sequence.Preset(Context);
        }

        private void ClearExtractions()
        {
            smus = null;
        }

        /// <summary>
        /// Maps the descriptor in the current context. An ArgumentOutOfRangeException from the
        /// mapping becomes InvalidResourceDescriptorException naming the descriptor.
        /// </summary>
        private ChannelUnit GetChannelUnit(IResourceDescriptor resDscr)
        {
            try
            {
                return this.MapInCtxt(resDscr);
            }
            catch (ArgumentOutOfRangeException)
            {
                throw new InvalidResourceDescriptorException(resDscr);
            }
        }

        private ChannelUnitPortCollection GetPortSequence()
        {
            var map = this.Context.Configuration.Ports;
            var portCollection = new ChannelUnitPortCollection();

            for (int index = 0; index < sequence.Count; ++index)
            {
                var channelUnit = this.GetChannelUnit(this.sequence[index].ResDscr);
                var port = map[channelUnit.Channel];

                portCollection.Add((port != null) ? port : new ChannelUnitPort(channelUnit));
            }

            return portCollection;
        }

        /// <summary>
        /// Copies Retention if it has entries, or else all configured ports, then removes each
        /// requested port. For example, retention [A, B, C] with requested [B, D] gives idle [A,
        /// C]; D isn't present, so nothing is removed for it.
        /// </summary>
        private ChannelUnitPortCollection GetIdleSequence(ChannelUnitPortCollection ports)
        {
            var idleSequence = new ChannelUnitPortCollection(
                                    this.Context.Retention.Count > 0 ? this.Context.Retention.ToArray() : this.Context.Configuration.Ports.ToArray());

            for (int index = 0; index < ports.Count; ++index)
            {
                var portIndex = idleSequence.IndexOf(ports[index]);

                if (portIndex >= 0)
                {
                    idleSequence.RemoveAt(portIndex);
                }
            }

            return idleSequence;
        }

        #endregion IMultiChannelPortSetup メンバ
    }
}
