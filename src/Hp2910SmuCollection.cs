using System;
using ServiceInterface = Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.ServiceInterface;
using Intrinsics = Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
	/// <summary>
	/// Represents a collection of Hp2910Smu.
	/// </summary>
	public class Hp2910SmuCollection : ChannelUnitCollection, IChannelUnitCollectable, ServiceInterface.IHpSmuCollection
	{
		#region Constructor
		/// <summary>
		/// Default constructor
		/// </summary>
		public Hp2910SmuCollection()
			: base()
		{
		}
		/// <summary>
		/// Creates new object.
		/// </summary>
		/// <param name="units"></param>
		public Hp2910SmuCollection(params Hp2910Smu[] units)
			: base(units)
		{
		}
		/// <summary>
		/// Create Hp2910SmuCollection.
		/// </summary>
		/// <param name="x">Hp2910SmuCollection</param>
		protected Hp2910SmuCollection(Hp2910SmuCollection x)
			: base(x)
		{
		}
		#endregion

		#region IHpSmuCollection member
		ServiceInterface.IHpSmu ServiceInterface.IHpSmuCollection.this[int index]
		{
			get
			{
				return (Hp2910Smu)this[index];
			}
		}
		#endregion

		/// <summary>
		/// Return the element of collection.
		/// </summary>
		public new Hp2910Smu this[int index]
		{
			get
			{
				return (Hp2910Smu)base[index];
			}
		}

		#region IChannelUnitCollectable member
		ChannelUnit[] IChannelUnitCollectable.ToArray()
		{
			return this.ToArray();
		}
		/// <summary>
		/// Returns hp2910 array.
		/// </summary>
		/// <returns>hp2910 array.</returns>
		public new Hp2910Smu[] ToArray()
		{
			return (Hp2910Smu[])base.ToArray(typeof(Hp2910Smu));
		}
		#endregion

		#region override
		/// <summary>
		/// Clone
		/// </summary>
		/// <returns></returns>
		public override object Clone()
		{
			return new Hp2910SmuCollection(this);
		}
		#endregion

		/// <summary>
		/// Collect Hp2910Smu
		/// </summary>
		/// <param name="ch">Channel</param>
		/// <param name="untQR">Untkir query responce</param>
		/// <returns>true:success, false:failed</returns>
		public bool Collect(Intrinsics.Channel ch, Intrinsics.UntQR untQR)
		{
			try
			{
				// A channel that is already present is refused, so each channel holds at most one
				// unit.
				if (0 <= this.IndexOf(ch))
				{
					return false;
				}
				// Accepted model strings are matched exactly and are case-sensitive; any other
				// model returns false without adding a unit.
				if (untQR.Model == "B2911A"
					|| untQR.Model == "B2912A"
					|| untQR.Model == "B2910BL"
					|| untQR.Model == "B2911B"
					|| untQR.Model == "B2912B"
					)
				{
					this.Add(new Hp2910Smu(ch, untQR.Revision));
				}
				else
				{
					return false;
				}
				return true;
			}
			catch (System.NullReferenceException)
			{
				// A null untQR, or a null reached inside Add, shows up as ArgumentNullException
				// with no parameter name.
				throw new System.ArgumentNullException();
			}
		}

		/// <summary>
		/// Clear all Hp2910SMU units
		/// </summary>
		public void ClearUnits()
		{
			base.ClearUnitsBase();
		}
	}
}
