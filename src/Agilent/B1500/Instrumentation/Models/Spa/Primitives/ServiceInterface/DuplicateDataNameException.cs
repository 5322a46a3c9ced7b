namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	/// <summary>
	/// Thrown when two data of a measurement get the same name.
	/// </summary>
	public class DuplicateDataNameException : SetupException
	{
		/// <summary>
		/// Initializes the exception with the values its message reports.
		/// </summary>
		/// <param name="dataName">The name used more than once.</param>
		public DuplicateDataNameException(string dataName)
			: base("The data name \"" + dataName + "\" is used more than once.")
		{
		}
	}
}
