using System;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
    /// <summary>
    /// Provides both the interface for all SPA Drivers as well as the IO 
    /// interface for all SPA Drivers.
    /// </summary>
    public interface IControlUnitIO : Agilent.B1500.Instrumentation.Models.Spa.Primitives.IControlUnitIO, Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.ICommandWriter, Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.IResponseReader
    {
        /// <summary>
        /// This occurs when the HW interlock is now open.
        /// </summary>
        event EventHandler InterlockOpened;

		/// <summary>
		/// Line Frequency To Measure
		/// </summary>
        SystLfr.Frequencies LineFrequency { get; set; }


        /// <summary>
        /// Closes the IO object.
        /// </summary>
        void Close();

        /// <summary>
        /// Clears the B2900A Device.
        /// </summary>
        void Clear();

        /// <summary>
        /// Resets the B2900A Device.
        /// </summary>
        void Reset();

        /// <summary>
        /// Clears the Output Buffer of the B2900A Device.
        /// </summary>
        void ClearBuffer();

        /// <summary>
        /// Clears the Error Buffer of the B2900A Device.
        /// </summary>
        void ClearError();

        /// <summary>
        /// Waits until the device is ready.
        /// </summary>
        /// <param name="timeout">The duration out.</param>
        /// <returns>If no issue occurs within the given timeout, this method returns true. otherwise false.</returns>
        bool WaitForIssue(TimeSpan timeout);

		/// <summary>
		/// Write the Commandset with the CR instead of the SCPI sseparator.
		/// </summary>
		void WriteAb();

        /// <summary>
        /// Throws a pseudo timeout exception.
        /// </summary>
        void ThrowPseudoTimeoutException();
		

        /// <summary>
        /// Obtains a lock object. When the lock object is obtained, you should
        /// stop the query loop if it is already running.
        /// </summary>
        /// <param name="timeout">Throws a Timeout exception after the given 
        /// time when the lock object coundn't be obtained.</param>
        /// <returns>Lock object.</returns>
        System.IDisposable LockContext(TimeSpan timeout);

        
        /// <summary>
        /// Obtains a lock object. When the lock object is obtained, you should
        /// stop the query loop if it is already running.
        /// </summary>
        /// <returns>Lock object.</returns>
        System.IDisposable LockContext();
	}
}
