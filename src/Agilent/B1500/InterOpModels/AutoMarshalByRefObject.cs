using System;

namespace Agilent.B1500.InterOpModels
{
	/// <summary>
	/// Base of the objects that are handed to other application domains by reference. Their
	/// remoting lifetime is unlimited: a proxy stays usable as long as the object exists, without
	/// lease renewal.
	/// </summary>
	public abstract class AutoMarshalByRefObject : MarshalByRefObject
	{
		/// <summary>
		/// Initializes a new instance of the AutoMarshalByRefObject class.
		/// </summary>
		protected AutoMarshalByRefObject()
		{
		}

		/// <summary>
		/// Gives the object an unlimited remoting lifetime.
		/// </summary>
		/// <returns><c>null</c>, meaning that the lease never expires.</returns>
		public override object InitializeLifetimeService()
		{
			return null;
		}
	}
}
