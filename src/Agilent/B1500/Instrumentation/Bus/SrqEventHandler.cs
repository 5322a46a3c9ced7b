using System;

namespace Agilent.B1500.Instrumentation.Bus
{
	/// <summary>
	/// Handles a service request of an instrument.
	/// </summary>
	/// <param name="sender">The session that received the request.</param>
	/// <param name="args">The status byte read with the request.</param>
	public delegate void SrqEventHandler(object sender, SrqEventArgs args);
}
