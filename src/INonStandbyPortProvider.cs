namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
    /// <summary>
    /// Defines the methods that provides the ports for the non-standby states.
    /// </summary>
    public interface INonStandbyPortProvider
    {
        /// <summary>
        /// This returns the port for the unit's non-standby On or Off state.
        /// </summary>
        ChannelUnitPort CreateNonStandbyOn(ChannelUnit unit);
        ChannelUnitPort CreateNonStandbyOff(ChannelUnit unit);
    }
}
