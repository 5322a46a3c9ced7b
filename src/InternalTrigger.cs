using System;
using System.Collections;

using Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
    /// <summary>Setup for the internal trigger</summary>
    public class InternalTrigger : Setup
    {
        private System.Threading.Mutex mutex;

        /// <summary>Constructor</summary>
        public InternalTrigger(ISetupContext context)
            : base(context)
        {
            // Each instance, including a clone, has its own mutex, so copies do not serialize
            // against each other.
            mutex = new System.Threading.Mutex();
        }

        /// <summary>Constructor</summary>
        /// <param name="x"></param>
        protected InternalTrigger(InternalTrigger x)
            : base(x)
        {
            mutex = new System.Threading.Mutex();
        }

        /// <inheritdoc/>
        public override void SetUp()
        {
            // This setup cannot be applied through SetUp; Trigger and Abort are the entry points.
            throw new Exception();
        }

        private void triggerOneFrame(int index, ChannelCollection cc)
        {
            ArrayList channels = new ArrayList();
            foreach (Channel ch in cc)
            {
                if (ch.FrameIndex == index)
                {
                    channels.Add(ch); 
                }
            }
            if (channels.Count > 0)
            {
                // Frames with no selected channel get no INIT, so an idle frame is never
                // triggered.
                Context.Cuios[index].Enqueue(new Init(new ChannelCollection((Channel[])channels.ToArray(typeof(Channel)))));
                Context.Cuios[index].FlushQueue();

                // just ask the B2900A to return something
                // B2900A will return ACK when it completes the previous INIT command
                Context.Cuios[index].Write(new StatOperCondQ());
                // The blocking read waits until the frame acknowledges, so the next frame is
                // triggered only after this one completes INIT.
                Context.Cuios[index].ReadAsString();
            }
        }

        /// <summary>
        /// Mimics the internal trigger of the B2900A.
        /// This function is a workaround to replace break command of spa to get pulse average values.
        /// </summary>
        /// <param name="isfirstStep">Is first step flag</param>
        /// <param name="bias">Bias channels</param>
        /// <param name="monitored">Measured channels</param>
        public void Trigger(bool isfirstStep, ChannelCollection bias, ChannelCollection monitored)
        {
            if (mutex.WaitOne())
            {
                // Monitored channels come first; bias channels are added only if not already
                // present, so there are no duplicates.
                ArrayList channels = new ArrayList(monitored);
                foreach (Channel ch in bias)
                {
                    if (!channels.Contains(ch))
                    {
                        channels.Add(ch);
                    }
                }
                ChannelCollection cc = new ChannelCollection((Channel[])channels.ToArray(typeof(Channel)));

                try
                {
                    // Reset Time Relative values
                    for (int i = 0; i < Context.Cuios.Count; i++)
                    {
                        // Timestamps reset automatically only on the first step, so later steps
                        // keep a continuous time base.
                        if (isfirstStep)
                        {
                            // only that time, need to reset time
                            Context.Cuios[i].Enqueue(new SystTimeTimResetAutoOn());
                        }
                        else
                        {
                            Context.Cuios[i].Enqueue(new SystTimeTimResetAutoOff());
                        }
                        Context.Cuios[i].FlushQueue();
                    }

                    // trigger 1, 2, 3
                    for (int i = 1; i < 4; i++)
                    {
                        // Frames 1 to 3 are hard-coded, and frame 0 is triggered last. A context
                        // with fewer than 4 frames depends on the Cuios indexer for those indices.
                        triggerOneFrame(i, cc);
                    }
                    // lastly, trigger 0 (GNUI)
                    triggerOneFrame(0, cc);
                }
                finally
                {
                    // The mutex is released even if an instrument call throws, so later triggers
                    // are not blocked.
                    mutex.ReleaseMutex();
                }
            }
        }

        /// <summary>Aborts the internal trigger state.</summary>
        public void Abort()
        {
            if (mutex.WaitOne())
            {
                try
                {
                    // abort in the reverse order.
                    for (int i = Context.Cuios.Count - 1; i >= 1; i--)
                    {
                        // Abort runs in the reverse of trigger order, ending with frame 0.
                        Context.Cuios[i].WriteAb();
                    }
                    // finally, abort GNUI
                    Context.Cuios[0].WriteAb();
                }
                finally
                {
                    mutex.ReleaseMutex();
                }
            }
        }

        /// <inheritdoc/>
        public override object Clone()
        {
            return new InternalTrigger(this);
        }
    }
}
