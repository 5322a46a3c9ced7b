/*
 * Keeps an ordered, index-addressable list of ChannelUnitPort objects on CollectionBase.
 * Single-item calls go through List, so CollectionBase's hooks run and reject null. The array
 * constructor and AddRange go straight to InnerList.
 */
using System;
using System.Collections;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
	/// <summary>
	///  @ingroup CompositionAggregateConcreteSubclassesFDFD2F0B27578E9154DEACA69B0D39B0
	/// </summary>
	public class ChannelUnitPortCollection : CollectionBase
	{
		public ChannelUnitPortCollection()
		{
		}
		public ChannelUnitPortCollection(ChannelUnitPort[] items)
		{
			// Appends the array in order without the per-item hooks: a null array throws
			// ArgumentNullException, but null elements are stored.
			InnerList.AddRange(items);
		}
		public ChannelUnitPort this[int index]
		{
			get { return (ChannelUnitPort)List[index]; }
			set { List[index] = value; }
		}
		public int IndexOf(ChannelUnitPort item)
		{
			// Matches with Equals, which ChannelUnitPort does not override, so only the same
			// instance is found; returns -1 when absent.
			return List.IndexOf(item);
		}
		public bool Contains(ChannelUnitPort item)
		{
			return List.Contains(item);
		}
		public void Add(ChannelUnitPort item)
		{
			List.Add(item);
		}
		public void AddRange(ChannelUnitPort[] items)
		{
			InnerList.AddRange(items);
		}
		public void Insert(int index, ChannelUnitPort item)
		{
			List.Insert(index, item);
		}
		public void Remove(ChannelUnitPort item)
		{
			List.Remove(item);
		}
		public ChannelUnitPort[] ToArray()
		{
			// Returns a new typed array in list order, or an empty array when the collection is
			// empty.
			return (ChannelUnitPort[])InnerList.ToArray(typeof(ChannelUnitPort));
		}
	}
}
