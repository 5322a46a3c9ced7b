namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives
{
	/// <summary>
	/// Identifies an output channel of the selector that switches between an SMU and an auxiliary
	/// unit. The selector of this instrument is never available (see SelectorController), so no
	/// channel is named here.
	/// </summary>
	public enum SelectorChannel
	{
	}
}
