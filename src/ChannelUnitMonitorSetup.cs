using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.Generic.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
	/// <summary>
	///  @~english This class provides the standard implementation of monitor setups.
	///  @~ 
	///  @~japanese このクラスは、モニタ設定の基本的な実行を提供します。
	///  @~
	/// @ingroup CompositionAggregateConcreteSubclasses399C362D168AEEC326B67A041366438E
	/// </summary>
	public abstract class ChannelUnitMonitorSetup : Setup, IChannelUnitMonitorSetup
	{
		/// <summary>
		/// Recording is off until set; the copy constructor carries the flag over.
		/// </summary>
		private bool enabled;

		/// <summary>
		/// @~english
		/// Selects one datum from the datum descriptor set. 
		/// @~
		/// @param data 
		/// Describes a datum descriptor set
		/// <!-- @~japanese データムの記述子セットについて説明します -->
		/// </summary>
		public abstract ChannelDataDecoder SelectDatum(DatumDescriptorSet data);

		//----------------
		// GetChannelUnit
		//----------------
		//
		// Get a channel unit
		//
		/// <summary>
		/// @~english Returns the channel unit
		/// @~japanese
		/// チャネルユニットを返します。 
		/// @~
		/// @return チャネルユニットインスタンス 
		/// </summary>
		protected abstract ChannelUnit GetChannelUnit();

		//--------------
		// GetResDscr
		//--------------
		//
		// Get a resource description
		//
		/// <summary>
		/// @~english Returns the resource descriptor
		/// @~japanese
		/// このモジュールが記録するデータを記述するリソース記述子を返します。
		/// @~
		/// @return リソースディスクリプタインスタンス 
		/// </summary>
		protected abstract ResourceDescriptor GetResDscr();
		//====================
		// ChannelUnitMonitorSetup
		//====================
		protected ChannelUnitMonitorSetup(ISetupContext context)
			: base(context)
		{
			enabled = false;
		}

		protected ChannelUnitMonitorSetup(ChannelUnitMonitorSetup x)
			: base(x)
		{
			enabled = x.enabled;
		}

        /// <summary>
        /// @~english
        /// > This property gets or sets whether or not data is recorded.
        /// @~japanese
        /// > このプロパティは、データの記録の有効状態を読み込みまたは設定します。
        /// @~
        /// </summary>
		public bool Enabled
		{
			get { return enabled; }
			set { enabled = value; }
		}

        /// <summary>
        /// @~english
        /// > This property gets the associated channel unit.
        /// @~japanese
        /// > このプロパティは、関連するチャネルユニットを読み込みます。
        /// @~
        /// </summary>
		IChannelUnit IChannelUnitMonitorSetup.ChannelUnit
		{
			// Each read calls the abstract getter, so subclasses decide whether the result is
			// cached or built anew.
			get { return GetChannelUnit(); }
		}


        /// <summary>
        /// @~english
        /// > This property gets the associated channel unit.
        /// @~japanese
        /// > このプロパティは、関連するチャネルユニットを読み込みます。
        /// @~
        /// </summary>
		public ChannelUnit ChannelUnit
		{
			get { return GetChannelUnit(); }
		}

        /// <summary>
        /// @~english
        /// > This property gets the associated resource descriptor.
        /// @~japanese
        /// > このプロパティは、関連するリソース記述子を読み込みます。
        /// @~
        /// </summary>
		IResourceDescriptor IChannelUnitMonitorSetup.ResDscr
		{
			// Both ResDscr properties defer to GetResDscr on every access.
			get { return GetResDscr(); }
		}
		/// <summary>
		/// @~english Shows the resource descriptor that describes this monitor setup (C#)
		/// @~japanese
		/// このモジュールが記録するデータを記述するリソース記述子を返します。
		/// @~
		/// @return リソースディスクリプタインスタンス 
		/// </summary>
		public ResourceDescriptor ResDscr
		{
			get { return GetResDscr(); }
		}
		//
		// Selects a datum set.  This memver is a default implementation.
		//
		/// <summary>
		///  @~english   This member selects a set of data from the datum descriptor set specified by the data parameter.
		///  @~ 
		///  @~japanese  パラメータで指定したデータム記述子セットからデータのセットを選択します。
		///  @~
        /// @param data  データム記述子
        /// @return 選択されたデータ・セットが返されます。
		/// </summary>
		public virtual ChannelDataDecoder[] SelectDatumSet(DatumDescriptorSet data)
		{
			// Default: a one-element array holding whatever SelectDatum returns, even null.
			// Override to return several decoders.
			return new ChannelDataDecoder[] {	
												 SelectDatum(data)
											 };
		}
	}
}
