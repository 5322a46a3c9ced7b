// Stand-in for the licence client that the host program normally supplies. It stands in for a
// licence server that grants nothing: every claim is refused.
using System;

namespace Agilent.B1500.License.ServiceInterface
{
	/// <summary>
	/// Names a licensed feature.
	/// </summary>
	public sealed class FeatureDescriptor
	{
		private readonly string name;

		/// <summary>
		/// Initializes a new instance of the FeatureDescriptor class.
		/// </summary>
		/// <param name="name">The name of the feature.</param>
		/// <exception cref="ArgumentNullException"><paramref name="name"/> is null.</exception>
		public FeatureDescriptor(string name)
		{
			if (name == null)
			{
				throw new ArgumentNullException("name");
			}
			this.name = name;
		}

		/// <summary>
		/// Gets the name of the feature.
		/// </summary>
		public string Name
		{
			get { return this.name; }
		}
	}
}
