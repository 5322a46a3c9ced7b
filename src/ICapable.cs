namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
    /// <summary>
    /// The ICapable inteface is defined for a property for the time stamp collection. The channel/VFI has its own property for the time stamp collection. If the property value is true, the time stamp is acquired during a quasi-sweep. Refer to ICapable interface for the property. 
    /// </summary>

    public interface ICapable
    {
        /// <summary>
        /// Defines if the channel/VFI has the time stamp collection function or not
        /// </summary>
        bool TimeStampCapable { get; }
    }
}
