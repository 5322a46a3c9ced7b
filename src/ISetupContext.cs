/*
 * Extends the Spa setup context with cloning. It exposes the unit configuration, the control-unit
 * I/O objects, a retention port collection, a selector flag and an IntegTimeHs setting.
 */
using System;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
    /// <summary>
    /// Provides the function to configure the instrument.
    /// </summary>
    public interface ISetupContext : Agilent.B1500.Instrumentation.Models.Spa.Primitives.ISetupContext, System.ICloneable
	{
        UnitConfiguration Configuration { get; }
        /// <summary>
        /// WaitTimeSetup.SetUp indexes this collection by each SMU channel's FrameIndex, so it
        /// needs an entry at every frame index in use.
        /// </summary>
        IControlUnitIOCollection Cuios { get; }
        IControlUnitIO Cuio { get; }
        ChannelUnitPortCollection Retention { get;}
        bool SelectorSetting { get; set; }
        IntegTimeHs HsAdcSetting { get; set; }
	}
}
