// Stand-in for the licence client that the host program normally supplies. It stands in for a
// licence server that grants nothing: every claim is refused.
using System;
using Agilent.B1500.License.ServiceInterface;

namespace Agilent.B1500.License
{
	/// <summary>
	/// Claims licensed features.
	/// </summary>
	public static class Feature
	{
		/// <summary>
		/// Claims a feature. No licence is available here, so every claim is refused.
		/// </summary>
		/// <param name="descriptor">The feature to claim.</param>
		/// <returns>Never returns.</returns>
		/// <exception cref="ArgumentNullException"><paramref name="descriptor"/> is null.</exception>
		/// <exception cref="FunctionNotLicensedException">Always: the feature is not licensed.</exception>
		public static IFeature Claim(FeatureDescriptor descriptor)
		{
			if (descriptor == null)
			{
				throw new ArgumentNullException("descriptor");
			}
			throw new FunctionNotLicensedException(descriptor.Name, descriptor.Name);
		}
	}
}
