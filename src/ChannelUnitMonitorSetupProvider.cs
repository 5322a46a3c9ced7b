using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
	/// <summary>
	/// @ingroup CompositionAggregateAbstractSubclasses399C362D168AEEC326B67A041366438E
	/// </summary>
	public abstract class ChannelUnitMonitorSetupProvider
	{
        /// <summary>
        /// @~english  This method tests whether the resource or resource subclass specified by the dscr parameter is the resource that this chanelel unit monitor setup provider creates.
        /// @~japanese  このメソッドは、dscr パラメータで指定されたリソースまたはリソース・サブクラスのインスタンスが、このチャネルユニットモニタのセットアップ・プロバイダが生成するリソースであるか判定します。
        /// @~
        /// @param dscr
        ///  @~english  Specifies the resource descriptor derived from the IResourceDescriptor interface.
        ///  @~japanese  IResourceDescriptor インターフェースから派生したリソース記述子を指定します。
        /// @return
        ///  @~english  If the setup provider creates the monitor-setup subclass, the Test member returns true, otherwise, returns false.
        ///  @~japanese  モニタ・セットアップ・サブクラスの setup provider によって生成された場合、TestメンバーはTrueを返し、そうでない場合はFalseを返します。 
        /// @~
        /// </summary>
		public abstract bool Test(IResourceDescriptor dscr);

        /// <summary>
        /// @~english  This method creates a ChannelUnitMonitorSetup object that corresponds to the setup context and the resource descriptor.
        /// @~japanese  このメソッドは、setup context およびリソース記述子と対応するChannelUnitMonitorSetup オブジェクトを生成します。
        /// @~
        /// @param context
        /// @~english  Specifies the setup context for objects instantiated from ChannelUnitMonitorSetup subclasses.
        /// @~japanese  ChannelUnitMonitorSetup サブクラスから生成されたオブジェクトに対する setup contextを指定します。
        /// @param dscr
        /// @~english  Specifies the resource descriptor derived from the IResourceDescriptor interface.  
        /// @~japanese  IResourceDescriptor インターフェースから派生したリソース記述子を指定します。
        /// @return 
        /// @~english  Returns a ChannelUnitMonitorSetup object.
        /// @~japanese  ChannelUnitMonitorSetupオブジェクトを返します。
        /// @~
        /// </summary>
		public abstract ChannelUnitMonitorSetup Create(ISetupContext context, IResourceDescriptor dscr);

		/// <summary>
		/// Concrete providers must return null from Create when the descriptor is not theirs, since
		/// the provider sets move on to the next provider only on null.
		/// </summary>
		protected ChannelUnitMonitorSetupProvider() {}
	}
}
