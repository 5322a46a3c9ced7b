namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// Marks an object as one message of the instrument's command set. The text of the message is
	/// obtained through <see cref="Agilent.B1500.Instrumentation.Models.Generic.Intrinsics.IAsciiCommand"/>,
	/// which every <see cref="Command"/> implements.
	/// </summary>
	public interface ICommand
	{
	}
}
