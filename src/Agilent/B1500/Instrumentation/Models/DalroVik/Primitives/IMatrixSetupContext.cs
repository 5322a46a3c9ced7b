using System;

namespace Agilent.B1500.Instrumentation.Models.DalroVik.Primitives
{
	/// <summary>
	/// The setup context of a switching matrix, kept by a setup context next to its units.
	/// </summary>
	public interface IMatrixSetupContext
	{
	}
}
