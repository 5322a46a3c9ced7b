using System;

namespace Agilent.B1500.DataModels
{
	/// <summary>
	/// Qualifies a value as invalid: the value is kept but is not in effect.
	/// </summary>
	public sealed class InvalidValidityQualifier : ValidityQualifier
	{
		/// <summary>
		/// Initializes a new instance of the InvalidValidityQualifier class.
		/// </summary>
		public InvalidValidityQualifier()
		{
		}

		/// <summary>
		/// Gets <c>false</c>.
		/// </summary>
		public override bool IsValid
		{
			get { return false; }
		}
	}
}
