using System;

namespace Agilent.B1500.DataModels
{
	/// <summary>
	/// The physical unit of a datum.
	/// </summary>
	public enum PhysicalUnit
	{
		/// <summary>No unit given.</summary>
		None,
		/// <summary>Volt.</summary>
		Voltage,
		/// <summary>Ampere.</summary>
		Current,
		/// <summary>Second.</summary>
		Time,
	}
}
