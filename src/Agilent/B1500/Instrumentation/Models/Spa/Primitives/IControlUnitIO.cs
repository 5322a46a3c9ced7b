using System;

namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives
{
	/// <summary>
	/// IO of one control unit (mainframe) of a parametric analyzer.
	/// </summary>
	public interface IControlUnitIO
	{
		/// <summary>
		/// Occurs when the instrument reports an error.
		/// </summary>
		event EventHandler ErrorOccurred;

		/// <summary>
		/// Occurs when an error is raised that no handler took care of.
		/// </summary>
		event EventHandler ErrorUnhandled;

		/// <summary>
		/// Asserts that the control unit is online and licensed to operate; throws otherwise.
		/// </summary>
		void AssertOnline();
	}
}
