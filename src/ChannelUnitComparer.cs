using System;
using System.Collections;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
	/// <summary>
	/// @~english 
	/// Shows how to compare an object of a class type using a two-level comparison: a primary parameter and a secondary parameter.
	/// @~japanese 
	/// プライマリ・パラメータとセカンダリ・パラメータという 2階層の比較を行うクラス型のオブジェクトを比較する方法の概略説明。
	/// @~
	/// @ingroup ContinJFF9206C292BE9F860E04D453F6F6CC14A5DB00A4ED877FC0FB49A86060713D101
	/// </summary>
	public class ChannelUnitComparer : IComparer
	{
		/// <summary>
		/// Non-ChannelUnit arguments surface as ArgumentException rather than InvalidCastException.
		/// </summary>
		public int Compare(object x, object y)
		{
			try
			{
				return Compare((ChannelUnit)x, (ChannelUnit)y);
			}
			catch (InvalidCastException)
			{
				throw new ArgumentException();
			}
		}

		public int Compare(ChannelUnit lhs, ChannelUnit rhs)
		{
			try
			{
				// A null unit, or a null Channel or Model inside one, reaches the catch below as
				// ArgumentNullException.
				return CompareChannel(lhs, rhs);
			}
			catch (ArgumentNullException)
			{
				// Nulls sort first: null vs null gives 0, null vs unit gives -1, unit vs null
				// gives 1. A unit with a null Channel is counted as non-null here, so two such
				// units compare as 0.
				return ((lhs == null) ? 0 : 1) - ((rhs == null) ? 0 : 1);
			}
		}
		//-----------------
		// CompareChannel
		//-----------------
		public static int CompareChannel(ChannelUnit lhs, ChannelUnit rhs)
		{
			try
			{
				// Channel decides the order; Model only breaks ties between equal channels.
				int compare = lhs.Channel.CompareTo(rhs.Channel);
				return (compare == 0) ? lhs.Model.CompareTo(rhs.Model) : compare;
			}
			catch (NullReferenceException)
			{
				throw new ArgumentNullException();
			}
		}
	}
}
