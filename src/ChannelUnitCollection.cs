using System;
using System.Collections;
using Agilent.B1500.ObjectModels;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
    /// <summary>
    ///  @~english
    /// Provides the base class for a strongly typed collection of channel-unit instances of the B1500 class library.
    ///  @~
    ///  @~japanese
    /// B1500 クラス・ライブラリのチャネルユニット・インスタンスの強く型付けされたコレクションに対する抽象ベース・クラスを提供します。 
    ///  @~
    /// @ingroup CompositionAggregateConcreteSubclasses6D967B93AEEB85756006A632D19C2536
    /// </summary>
	public abstract class ChannelUnitCollection : VolatileObject, IChannelUnitCollection
	{
		/// <summary>
		/// Holds ChannelUnit instances in insertion order; every add path rejects null and any unit
		/// that compares equal (same channel and model) to one already held.
		/// </summary>
		private ArrayList units;
		protected ChannelUnitCollection()
		{
			units = new ArrayList();
		}
		protected ChannelUnitCollection(params ChannelUnit[] units)
		{
			// Null or duplicate entries in the argument throw before the list is built, so a
			// partly filled collection is never created.
			this.units = new ArrayList(VerifyNoNullNoDup(units));
		}
		protected ChannelUnitCollection(ChannelUnitCollection x)
		{
			// Shallow copy: the clone gets its own list but shares the ChannelUnit instances.
			units = (ArrayList)x.units.Clone();
		}

		//--------
		// Count
		//--------
		public int Count
		{
            get
            {
                return units.Count;
            }
		}

		//---------------
		// Synchronized
		//---------------
        public bool IsSynchronized
        {
            get
            {
                return units.IsSynchronized;
            }
        }

		//----------
		// SyncRoot
		//----------
        public object SyncRoot
        {
            get
            {
                return units.SyncRoot;
            }
        }

		//--------
		// this
		//--------
        IChannelUnit IChannelUnitCollection.this[int index]
        {
            get
            {
                return (ChannelUnit)units[index];
            }
        }

		/// <summary>
		///  @~english Gets the ChannelUnit at the specified index. This property is read only. 
		///  @~ 
		///  @~japanese インデックスの ChannelUnit インスタンスを取得します。このプロパティは読み取り専用です。 
		///  @~
		/// </summary>
        public ChannelUnit this[int index]
        {
            get
            {
                return (ChannelUnit)units[index];
            }
        }

		//----------------
		// GetEnumerator
		//----------------
		public IEnumerator GetEnumerator()
		{
			return units.GetEnumerator();
		}

		//---------
		// IndexOf
		//---------
		public int IndexOf(IChannelUnit unit)
		{
			// The comparer throws ArgumentException when an element is not a ChannelUnit, which
			// this method turns into "not found".
			try
			{
				ChannelUnitComparer comparer = new ChannelUnitComparer();
				for (int i = 0; i < units.Count; i++)
				{
					// Equality means same channel and same model, not the same reference.
					if (comparer.Compare(units[i], unit) == 0)
					{
						return i;
					}
				}
				return -1;
			}
			catch (ArgumentException)
			{
				return -1;
			}
		}

		//------------
		// IndexOf
		//------------
		protected int IndexOf(Channel channel)
		{
			// Matches on channel alone, unlike the public IndexOf, so the first unit on that
			// channel is found whatever its model.
			for (int i = 0; i < units.Count; i++)
			{
				ChannelUnit unit = (ChannelUnit)units[i];
				if (unit.Channel.Equals(channel))
				{
					return i;
				}
			}
			return -1;
		}

		//--------
		// CopyTo
		//--------
		public void CopyTo(Array array, int index)
		{
			units.CopyTo(array, index);
		}

		//------------
		// ToArray
		//------------
		protected Array ToArray(Type type)
		{
			return units.ToArray(type);
		}

		//-------
		// Add
		//-------
		protected void Add(ChannelUnit unit)
		{
			// Null is checked first, then duplication against the current contents.
			units.Add(VerifyNoDuplication(Verify.NotNull(unit)));
		}

		//-----------
		// RemoveAt
		//-----------
		protected void RemoveAt(int index)
		{
			units.RemoveAt(index);
		}

		//------------
		// ClearUnitsBase
		//------------
		protected void ClearUnitsBase()
		{
			// Removes through RemoveAt one at a time rather than clearing the list.
			while (units.Count != 0)
			{
				RemoveAt(0);
			}
		}

		//--------
		// Insert
		//--------
		/// <summary>
		///  @~english
        ///  Adds a ChannelUnit subclass object to a specified index.
		///  @~ 
		///  @~japanese 
        /// 指定したインデックスの位置へ ChannelUnit サブクラス・オブジェクトを追加します。
		///  @~
		/// @param index Specifies the index into the collection.<!-- @~japanese コレクションの配列のパラメータを指定します。 -->
		/// @param unit Specifies the channel configuration for the specific channel unit.<!-- @~japanese 特定のチャネルユニットのチャネル構成を指定するパラメータ -->
		/// </summary>
		public void Insert(int index, ChannelUnit unit)
		{
			// An out-of-range index throws from ArrayList only after the null and duplicate checks
			// pass.
			units.Insert(index, VerifyNoDuplication(Verify.NotNull(unit)));
		}

		//----------
		// AddRange
		//----------
		protected void AddRange(ChannelUnit[] units)
		{
			// First checks the array against itself for nulls and duplicates; the loop below then
			// checks each unit against the existing contents. Nothing is added unless both pass.
			VerifyNoNullNoDup(units);
			foreach (ChannelUnit unit in units)
			{
				VerifyNoDuplication(unit);
			}
			this.units.AddRange(units);
		}

		//--------
		// Sort
		//--------
		protected void Sort()
		{
			// Orders by channel, then by model.
			units.Sort(new ChannelUnitComparer());
		}

		//---------------------
		// VerifyNoDuplication
		//---------------------
		private ChannelUnit VerifyNoDuplication(ChannelUnit unit)
		{
			// Linear scan, so adding n units one by one costs O(n squared) comparisons.
			ChannelUnitComparer comparer = new ChannelUnitComparer();
			for (int i = 0; i < units.Count; i++)
			{
				if (comparer.Compare(units[i], unit) == 0)
				{
					// Thrown without a message; callers only see the type.
					throw new ArgumentException();
				}
			}
			return unit;
		}

		//---------------------
		// VerifyNoNullNoDup
		//---------------------
		protected static ChannelUnit[] VerifyNoNullNoDup(ChannelUnit[] units)
		{
			Verify.NotNull(units);
			ChannelUnitComparer comparer = new ChannelUnitComparer();
			for (int i = 0; i < units.Length; i++)
			{
				if (units[i] == null)
				{
					throw new ArgumentNullException();
				}
				// Pairwise check from i + 1 onward, so each pair is compared once.
				for (int j = i + 1; j < units.Length; j++)
				{
					if (comparer.Compare(units[i], units[j]) == 0)
					{
						throw new ArgumentException();
					}
				}
			}
			return units;
		}
	}
}
