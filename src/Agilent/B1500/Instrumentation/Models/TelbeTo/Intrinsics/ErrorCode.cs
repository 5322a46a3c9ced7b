namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// An error code of the instrument's error queue (see <see cref="SystErrQR.Code"/>), e.g. to mask the
	/// errors that are to be tolerated.
	/// </summary>
	public class ErrorCode
	{
		private readonly int number;

		/// <summary>
		/// Initializes a new instance of the <see cref="ErrorCode"/> class.
		/// </summary>
		/// <param name="number">The error number, e.g. -113 or 331.</param>
		public ErrorCode(int number)
		{
			this.number = number;
		}

		/// <summary>
		/// Gets the error number.
		/// </summary>
		public int Number
		{
			get
			{
				return this.number;
			}
		}
	}
}
