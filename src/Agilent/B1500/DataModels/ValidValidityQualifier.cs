using System;

namespace Agilent.B1500.DataModels
{
	/// <summary>
	/// Qualifies a value as valid.
	/// </summary>
	public sealed class ValidValidityQualifier : ValidityQualifier
	{
		/// <summary>
		/// Initializes a new instance of the ValidValidityQualifier class.
		/// </summary>
		public ValidValidityQualifier()
		{
		}

		/// <summary>
		/// Gets <c>true</c>.
		/// </summary>
		public override bool IsValid
		{
			get { return true; }
		}
	}
}
