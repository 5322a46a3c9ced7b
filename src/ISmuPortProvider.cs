namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
    /// <summary>
    /// Defines the methods that provides the ports for SMU.
    /// </summary>
    public interface ISmuPortProvider
    {
        /// <summary>
        /// The standby On port is built from the bias intrinsic, while the non-standby and Off
        /// ports are built from the unit and its current port.
        /// </summary>
        ChannelUnitPort CreateStandbyOn(SmuVStepBiasIntrinsic intrinsic);
        ChannelUnitPort CreateStandbyOn(SmuIStepBiasIntrinsic intrinsic);
        ChannelUnitPort CreateNonStandbyOn(ChannelUnit unit, ChannelUnitPort currentPort);
        ChannelUnitPort CreateStandbyOff(ChannelUnit unit);
        ChannelUnitPort CreateNonStandbyOff(ChannelUnit unit, ChannelUnitPort currentPort);
    }
}
