// Stand-in for the licence client that the host program normally supplies. It stands in for a
// licence server that grants nothing: every claim is refused.
using System;

namespace Agilent.B1500.License.ServiceInterface
{
	/// <summary>
	/// A claimed feature; disposing of it releases the claim.
	/// </summary>
	public interface IFeature : IDisposable
	{
	}
}
