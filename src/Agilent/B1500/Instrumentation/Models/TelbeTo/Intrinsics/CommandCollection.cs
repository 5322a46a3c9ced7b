using System.Collections;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// An ordered list of commands, e.g. the queue of commands waiting to be flushed to an instrument.
	/// </summary>
	public class CommandCollection : CollectionBase
	{
		/// <summary>
		/// Initializes a new, empty instance of the <see cref="CommandCollection"/> class.
		/// </summary>
		public CommandCollection()
		{
		}

		/// <summary>
		/// Gets the command at the specified position.
		/// </summary>
		/// <param name="index">The zero-based position.</param>
		public ICommand this[int index]
		{
			get
			{
				return (ICommand)this.List[index];
			}
		}

		/// <summary>
		/// Appends a command.
		/// </summary>
		/// <param name="command">The command; must not be null.</param>
		/// <returns>The position of the added command.</returns>
		public int Add(ICommand command)
		{
			return this.List.Add(command);
		}
	}
}
