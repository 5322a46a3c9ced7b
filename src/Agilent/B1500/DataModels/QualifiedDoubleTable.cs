using System;

namespace Agilent.B1500.DataModels
{
	/// <summary>
	/// A table of values whose cells share one qualifier (resolution, significant digits and
	/// validity). The table built from one list has a single column; its depth is the list length.
	/// </summary>
	public class QualifiedDoubleTable
	{
		private readonly double[][] columns;
		private readonly IQualifiedDouble qualifier;

		/// <summary>
		/// Initializes a new one-column table.
		/// </summary>
		/// <param name="values">The values of the column; the array is held, not copied.</param>
		/// <param name="qualifier">The qualifier the cells share.</param>
		/// <exception cref="ArgumentNullException">An argument is null.</exception>
		public QualifiedDoubleTable(double[] values, IQualifiedDouble qualifier)
		{
			this.columns = new double[][] { Verify.NotNull(values) };
			this.qualifier = Verify.NotNull(qualifier);
		}

		/// <summary>
		/// Gets the number of rows, i.e. the length of the columns.
		/// </summary>
		public int Depth
		{
			get { return this.columns[0].Length; }
		}

		/// <summary>
		/// Gets the values of a column.
		/// </summary>
		/// <param name="column">The zero-based column.</param>
		/// <exception cref="IndexOutOfRangeException"><paramref name="column"/> is outside the table.</exception>
		public double[] this[int column]
		{
			get { return this.columns[column]; }
		}
	}
}
