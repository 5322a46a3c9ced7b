using Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
    /// <summary>
    /// Provides the function to write commands to the instrument.
    /// </summary>
    public interface ICommandWriter
    {
        /// <summary>
        /// Writes a single command.
        /// </summary>
        void Write(ICommand command);
        
        /// <summary>
        /// Writes a single command.
        /// </summary>
        void Write(ICommand command, int timeout);

        /// <summary>
        /// Resets the queue of the ICommandWriter primitive.
        /// </summary>
        void ResetQueue();
        
        /// <summary>
        /// Open the queue of the ICommandWriter primitive in order to write
        /// commands to the instrument.
        /// If a command is specified, the command is enqueued. Otherwise, no 
        /// command is enqueued.
        /// The ICommandWriter primitive can accept primitive commands, 
        /// context parameter changers and error checkers.
        /// </summary>
        void OpenQueue();
        /// <summary>
        /// Closes the queue of the ICommandWriter primitive for which OpenQueue has 
        /// been called. Read after Write operations are executed before any commands 
        /// in the queue. If and when the specified primitve is queued in other primitive, 
        /// the commands from the specified primitive is inserted after the read after 
        /// Write operations.
        /// </summary>
        void CloseQueue();
        /// <summary>
        /// Clear the queue.
        /// </summary>
        void FlushQueue();
        
        /// <summary>
        /// Specifies the given command given by argument to the queue.
        /// This method returns true if this command adds successfully, 
        /// otherwise returns false.
        /// </summary>
        /// <param name="command"></param>
        /// <returns></returns>
        bool Enqueue(ICommand command);

        /// <summary>
        /// Step count.
        /// </summary>
        /// <param name="count">Step count.</param>
        void SetStep(int count);
    }
}
