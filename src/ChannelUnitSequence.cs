using System;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
	/// <summary>
	///  @~english A strongly typed collection of channel unit instances of the B1500 class library.
	///  @~ 
	///  @~japanese B1500クラスライブラリのチャネルユニットのインスタンスのタイプ付けされたコレクション。
	///  @~
	///  @ingroup CompositionAggregateConcreteSubclasses358F585199AA2F29E47F9A913A465AFF
	/// </summary>
	public class ChannelUnitSequence : ChannelUnitCollection, IChannelUnitSequence
	{
		public ChannelUnitSequence() : base() {}
		public ChannelUnitSequence(params ChannelUnit[] units):base(units){}
		protected ChannelUnitSequence(ChannelUnitSequence x) : base(x) {}
		public override object Clone()
		{
			return new ChannelUnitSequence(this);
		}
		//--------
		// Move
		//--------
        /// <summary>
        /// @~english
        /// Moves the element of the collection from one index to another.
        /// @param from
        /// Specifies the index of the element to be moved. 
        /// @param to
        /// Specifies the new index of that is to be moved.
        /// @~
        /// </summary>
		public void Move(int from, int to)
		{
			// Both indices must refer to existing elements; moving to Count, the end position, is
			// rejected.
			if (from < 0 || from >= Count
				|| to < 0 || to >= Count)
			{
				throw new ArgumentOutOfRangeException();
			}
			if (from == to)
			{
				return;
			}
			// After removal, to is taken as an index in the shortened list, so the unit ends up at
			// index to. Insert's duplicate check passes because the unit has just been removed.
			ChannelUnit unit = this[from];
			RemoveAt(from);
			Insert(to, unit);
		}

		public void AddRange(ChannelUnit[] units)
		{
			// Exposes the protected base method; duplicates within the array or against the
			// current contents throw and nothing is added.
			base.AddRange(units);
		}

		public void Sort()
		{
			// Orders by channel, then model, overriding insertion order.
			base.Sort();
		}
	}
}
