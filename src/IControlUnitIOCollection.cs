using System;
using System.Collections;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;
namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
    /// <summary>
    /// ControlUnitIOCollection Interface.
    /// 
    /// The ControlUnitIOCollection object provides the following functions:
    /// - An array of IControlUnitIO objects.
    /// </summary>
    public interface IControlUnitIOCollection : System.ICloneable, System.Collections.ICollection
    {
        /// <summary>
        /// Returns the ControlUnitIO at the specified index.
        /// </summary>
        /// <param name="index">numeric index of CUIO</param>
        /// <returns></returns>
        IControlUnitIO this[int index] { get; }

        /// <summary>
        /// Converts to an array of the ControlUnitIO object.
        /// </summary>
        /// <returns></returns>
        IControlUnitIO[] ToArray();

        /// <summary>
        /// Adds an IControlUnitIO object.
        /// </summary>
        /// <param name="cuio"></param>
        void Add(IControlUnitIO cuio);
        /// <summary>
        /// Opens all queues bound on all ControlUnitIO objects.
        /// </summary>
        void OpenAllQueues();
        /// <summary>
        /// Flushes all queues bound on all ControlUnitIO objects.
        /// </summary>
        void FlushAllQueues();
        /// <summary>
        /// Closes all queues bound on all ControlUnitIO objects.
        /// </summary>
        void CloseAllQueues();
        /// <summary>
        /// Clears all buffers bound on all ControlUnitIO objects.
        /// </summary>
        void ClearAllBuffers();
        /// <summary>
        /// Clears all errors bound on all ControlUnitIO objects.
        /// </summary>
        void ClearAllErrors();
    }
}
