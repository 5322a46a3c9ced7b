// Stand-in for the licence client that the host program normally supplies. It stands in for a
// licence server that grants nothing: every claim is refused.
using System;

namespace Agilent.B1500.License.ServiceInterface
{
	/// <summary>
	/// The exception thrown when a function is used without a licence for its feature.
	/// </summary>
	public class FunctionNotLicensedException : Exception
	{
		private readonly string feature;

		/// <summary>
		/// Initializes a new instance of the FunctionNotLicensedException class.
		/// </summary>
		/// <param name="feature">The feature (or features) that are not licensed.</param>
		/// <param name="function">The function that needs the feature.</param>
		public FunctionNotLicensedException(string feature, string function)
			: base(string.Format("{0} is not licensed (feature: {1}).", function, feature))
		{
			this.feature = feature;
		}

		/// <summary>
		/// Gets the feature (or features) that are not licensed.
		/// </summary>
		public string Feature
		{
			get { return this.feature; }
		}
	}
}
