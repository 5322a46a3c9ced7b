using System;
using System.Collections;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
	/// <summary>
	/// Represents a current compliance table.
	/// </summary>
	public class CurrentComplianceTable
	{
		private Hashtable table;

		/// <summary>
		/// Creates current compliance table.
		/// </summary>
		public CurrentComplianceTable()
		{
			this.table = new Hashtable();
		}

		/// <summary>
		/// Adds compliance value for SMU.
		/// </summary>
		/// <param name="smu">SMU</param>
		/// <param name="compliance">compliance value [A]</param>
		public void Add(Smu smu, double compliance)
		{
			if (smu == null)
			{
				throw new ArgumentException();
			}
			// The sign is dropped, so -0.1 and 0.1 are the same limit.
			compliance = Math.Abs(compliance);

			// When one SMU is added more than once, the smallest magnitude is kept: adding 0.1
			// then 0.02 leaves 0.02, and adding 0.05 after that still leaves 0.02.
			if (this.table.ContainsKey(smu))
			{
				double cur = (double)this.table[smu];
				if (compliance < cur)
				{
					this.table[smu] = compliance;
				}
			}
			else
			{
				this.table.Add(smu, compliance);
			}
		}

		private Smu FindSmuFor(Intrinsics.Channel channel)
		{
			foreach (Smu smu in this.table.Keys)
			{
				if (smu.Channel.Equals(channel))
				{
					return smu;
				}
			}
			return null;
		}
	}
}
