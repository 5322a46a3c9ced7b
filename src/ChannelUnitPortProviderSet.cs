using Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
	//===========================
	// ChannelUnitPortProviderSet
	//===========================
	public class ChannelUnitPortProviderSet
	{
		static private readonly ISmuPortProvider[] smuProviders =
		new ISmuPortProvider[]
		{
			new HpSmuPortProvider()
		};

		/// <summary>
		/// Empty, so the non-standby fallback loops find nothing and currentPort is returned.
		/// </summary>
		static private readonly INonStandbyPortProvider[] nonStandbyPortProviders =
		new INonStandbyPortProvider[]
		{
		};
		//
		// Create a new port for the unit
		//
		/// <summary>
		/// @~english Generates a port that corresponds to a SmuVStepBiasIntrinsic object.
		/// @~japanese
		/// SmuVStepBiasIntrinsic オブジェクトと対応するポートを生成します。
		/// @~
		/// @param intrinsic Procuces a port that correspond to the SmuVStepBiasIntrinsic object.
		/// @param currentPort 
		/// @~english Returns the current channel unit port.
		/// @~japanese ポートのチャネルユニットを返します。
		/// @~
		/// </summary>
		public ChannelUnitPort CreateStandbyOn(
			SmuVStepBiasIntrinsic intrinsic,
			ChannelUnitPort currentPort)
		{
			// First provider returning non-null wins; if none does, the caller's currentPort is
			// returned unchanged, possibly null.
			foreach (ISmuPortProvider provider in smuProviders)
			{
				ChannelUnitPort port = provider.CreateStandbyOn(intrinsic);
				if (port != null)
				{
					return port;
				}
			}
			return currentPort;
		}
		/// <summary>
		/// @~english
		/// Creates a channel unit port that corresponds to the specific intrinsic object.
		/// @~
		/// @param intrinsic 
		/// @~english Specifies the intrinsic.
		/// @~japanese intrinsicを指定します。
		/// @param currentPort
		/// @~english Returns the current channel unit port.
		/// @~japanese ポートのチャネルユニットを返します。 
		/// @~
		/// </summary>
		public ChannelUnitPort CreateStandbyOn(
			SmuIStepBiasIntrinsic intrinsic,
			ChannelUnitPort currentPort)
		{
			foreach (ISmuPortProvider provider in smuProviders)
			{
				ChannelUnitPort port = provider.CreateStandbyOn(intrinsic);
				if (port != null)
				{
					return port;
				}
			}
			return currentPort;
		}


		public ChannelUnitPort CreateNonStandbyOn(ChannelUnit unit, ChannelUnitPort currentPort)
		{
			foreach (ISmuPortProvider provider in smuProviders)
			{
				// SMU providers are asked before the non-standby providers.
				ChannelUnitPort port = provider.CreateNonStandbyOn(unit, currentPort);
				if (port != null)
				{
					return port;
				}
			}
			foreach (INonStandbyPortProvider provider in nonStandbyPortProviders)
			{
				ChannelUnitPort port = provider.CreateNonStandbyOn(unit);
				if (port != null)
				{
					return port;
				}
			}
			return currentPort;
		}
		public ChannelUnitPort CreateStandbyOff(ChannelUnit unit, ChannelUnitPort currentPort)
		{
			foreach (ISmuPortProvider provider in smuProviders)
			{
				ChannelUnitPort port = provider.CreateStandbyOff(unit);
				if (port != null)
				{
					return port;
				}
			}
			return currentPort;
		}
		public ChannelUnitPort CreateNonStandbyOff(ChannelUnit unit, ChannelUnitPort currentPort)
		{
			foreach (ISmuPortProvider provider in smuProviders)
			{
				ChannelUnitPort port = provider.CreateNonStandbyOff(unit, currentPort);
				if (port != null)
				{
					return port;
				}
			}
			foreach (INonStandbyPortProvider provider in nonStandbyPortProviders)
			{
				ChannelUnitPort port = provider.CreateNonStandbyOff(unit);
				if (port != null)
				{
					return port;
				}
			}
			return currentPort;
		}
	}
}
