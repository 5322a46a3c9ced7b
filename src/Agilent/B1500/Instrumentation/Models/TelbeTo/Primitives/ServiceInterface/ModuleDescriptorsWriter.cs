using System;
using System.Diagnostics;
using System.Globalization;
using System.Text;

using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.ServiceInterface
{
	/// <summary>
	/// Writes the module descriptor table, the unit name of each mapped resource with the number
	/// of the channel that serves it ("SMU1/1, SMU2/2"), to the trace listeners under the
	/// category "ModuleDescriptors" when it is disposed.
	/// </summary>
	public sealed class ModuleDescriptorsWriter : IDisposable
	{
		/// <summary>
		/// Category of the trace message.
		/// </summary>
		private const string Category = "ModuleDescriptors";

		/// <summary>
		/// The table written so far.
		/// </summary>
		private readonly StringBuilder table;

		/// <summary>
		/// True once the table has been written.
		/// </summary>
		private bool disposed;

		/// <summary>
		/// Initializes a writer with an empty table.
		/// </summary>
		public ModuleDescriptorsWriter()
		{
			this.table = new StringBuilder();
			this.disposed = false;
		}

		/// <summary>
		/// Appends one entry, "unit name/channel number", to the table.
		/// </summary>
		/// <param name="descriptor">The resource's descriptor; its text is the unit name.</param>
		/// <param name="channelNumber">Number of the channel that serves the resource.</param>
		/// <exception cref="ArgumentNullException"><paramref name="descriptor"/> is null.</exception>
		/// <exception cref="ObjectDisposedException">The table has already been written.</exception>
		public void Append(IResourceDescriptor descriptor, int channelNumber)
		{
			if (this.disposed)
			{
				throw new ObjectDisposedException(this.GetType().Name);
			}
			if (descriptor == null)
			{
				throw new ArgumentNullException("descriptor");
			}

			if (this.table.Length > 0)
			{
				this.table.Append(", ");
			}
			this.table.Append(descriptor.ToString()).Append('/')
				.Append(channelNumber.ToString(CultureInfo.InvariantCulture));
		}

		/// <summary>
		/// Writes the table to the trace listeners, once.
		/// </summary>
		public void Dispose()
		{
			if (this.disposed)
			{
				return;
			}
			this.disposed = true;
			Trace.WriteLine(this.table.ToString(), Category);
		}
	}
}
