using System.Collections;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
    /// <summary>
    /// This interface is for a channel having a time stamp collection 
    /// capability in a sweep measurement with SMU timestamp collection 
    /// function.Refer to Impa doc. for the alias.
    /// </summary>

    public interface IChannelUnitCollectable : System.Collections.ICollection
    {

        /// <summary>
        /// Specifies the channel which has a flag for the time stamp collection 
        /// and the UNT at which a status flag FCC of fast ADC is checked or UEC 
        /// of extended ADC.First, the check if the specified channel exists in 
        /// the object or not. If the register doesn't exist, then add it. If it 
        /// already exists, the UNT is chnaged to the new one.This method returns 
        /// true if the collection operation succeeds.
        /// </summary>
        /// <param name="ch">Object implements IChannel interface. An objec of MPSMU 
        /// or time stamp output channel shall be passed as this argument</param>
        /// <param name="untQR">UNT to obtain status of fast ADC or extended ADC</param>
        /// <returns></returns>
        bool Collect(Channel ch, UntQR untQR);

        /// <summary>
        /// Removes all the register information which has a flag for the time 
        /// stamp collection. This is required in case the sweep measremnet 
        /// execued many times with the same object.
        /// </summary>
        void ClearUnits();

        /// <summary>
        /// Convers the information of ChannelUnitCollectable object to array 
        /// of ChannelUnit structure that has channel object and UNT. 
        /// </summary>
        /// <returns>Array of ChannelUnit.</returns>
        ChannelUnit[] ToArray();
    }
}
