using System;

namespace Agilent.B1500.DataModels
{
	/// <summary>
	/// Qualifies a value as valid (in effect) or invalid (kept, but not in effect).
	/// </summary>
	public abstract class ValidityQualifier
	{
		/// <summary>
		/// Initializes a new instance of the ValidityQualifier class.
		/// </summary>
		protected ValidityQualifier()
		{
		}

		/// <summary>
		/// Gets a value indicating whether the qualified value is valid.
		/// </summary>
		public abstract bool IsValid { get; }
	}
}
