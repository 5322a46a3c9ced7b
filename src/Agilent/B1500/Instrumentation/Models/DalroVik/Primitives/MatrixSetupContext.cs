using System;

namespace Agilent.B1500.Instrumentation.Models.DalroVik.Primitives
{
	/// <summary>
	/// The setup context of a switching matrix with a given configuration.
	/// </summary>
	public class MatrixSetupContext : IMatrixSetupContext
	{
		private readonly MatrixConfiguration configuration;

		/// <summary>
		/// Initializes a new instance of the MatrixSetupContext class.
		/// </summary>
		/// <param name="configuration">The configuration of the matrix.</param>
		/// <exception cref="ArgumentNullException"><paramref name="configuration"/> is null.</exception>
		public MatrixSetupContext(MatrixConfiguration configuration)
		{
			this.configuration = Verify.NotNull(configuration);
		}

		/// <summary>
		/// Gets the configuration of the matrix.
		/// </summary>
		public MatrixConfiguration Configuration
		{
			get { return this.configuration; }
		}
	}
}
