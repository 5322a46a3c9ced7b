/*
 * Keeps an ordered list of control unit IO objects and applies queue, buffer and error operations
 * to every member in turn. Both the public and the Spa-facing indexer and Add use the same list,
 * so items added through either interface are visible through both. Clone builds a new list that
 * holds the same element objects. Flushing runs from last to first, while opening, closing and
 * clearing run from first to last.
 */
using System;
using System.Collections;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
	/// <summary>
	/// Represents a collection of IControlUnitIO
	/// </summary>
	public class ControlUnitIOCollection : Spa.Primitives.IControlUnitIOCollection, IControlUnitIOCollection, ICloneable, ICollection
	{
		/// <summary>
		/// Stored as object, so each indexer casts on read; an element that lacks the requested
		/// interface throws InvalidCastException there, not when it is added.
		/// </summary>
		private ArrayList cuios;

		public ControlUnitIOCollection()
		{
			cuios = new ArrayList();
		}

		/// <summary>
		/// Copies only the element references, so changes to the list in the clone never reach the
		/// source.
		/// </summary>
		private ControlUnitIOCollection(ControlUnitIOCollection x)
		{
			cuios = new ArrayList();
			for (int i = 0; i < x.Count; ++i)
			{
				cuios.Add(x.cuios[i]);
			}
		}

		Spa.Primitives.IControlUnitIO Spa.Primitives.IControlUnitIOCollection.this[int index]
		{
			get
			{
				return (Spa.Primitives.IControlUnitIO)cuios[index];
			}
		}

		void Spa.Primitives.IControlUnitIOCollection.Add(Spa.Primitives.IControlUnitIO cuio)
		{
			cuios.Add(cuio);
		}

		public IControlUnitIO this[int index]
		{
			get
			{
				return (IControlUnitIO)cuios[index];
			}
		}

		public IControlUnitIO Last
		{
			get
			{
				// An empty list gives null instead of an index exception.
				if (1 <= cuios.Count)
				{
					return (IControlUnitIO)cuios[cuios.Count - 1];
				}
				return null;
			}
		}

		#region ICollection member
		public int Count
		{
			get
			{
				return cuios.Count;
			}
		}
		public void Add(IControlUnitIO cuio)
		{
			cuios.Add(cuio);
		}
		public void Clear()
		{
			cuios.Clear();
		}
		#endregion

		#region ICollection member
		public bool IsSynchronized
		{
			get
			{
				return false;
			}
		}
		
		public object SyncRoot
		{
			get
			{
				return null;
			}
		}
		
		public void CopyTo(Array array, int index)
		{
			cuios.CopyTo(array, index);
		}
		#endregion

		#region IEnumerable member
		public IEnumerator GetEnumerator()
		{
			return cuios.GetEnumerator();
		}
		#endregion

		#region ICloneable member
		public object Clone()
		{
			return new ControlUnitIOCollection(this);
		}
		#endregion

		/// <summary>
		/// Returns controlunit io array.
		/// </summary>
		/// <returns>controlunit io array.</returns>
		public IControlUnitIO[] ToArray()
		{
			return (IControlUnitIO[])cuios.ToArray(typeof(IControlUnitIO));
		}

		public void OpenAllQueues()
		{
			foreach (IControlUnitIO cuio in cuios)
			{
				cuio.OpenQueue();
			}
		}
		public void FlushAllQueues()
		{
			// Walks backwards: with three units it flushes index 2, then 1, then 0.
			for (int i = cuios.Count - 1; 0 <= i; --i)
			{
				this[i].FlushQueue();
			}
		}
		public void CloseAllQueues()
		{
			foreach (IControlUnitIO cuio in cuios)
			{
				cuio.CloseQueue();
			}
		}

		public void ClearAllBuffers()
		{
			foreach (IControlUnitIO cuio in cuios)
			{
				cuio.ClearBuffer();
			}
		}

		public void ClearAllErrors()
		{
			foreach (IControlUnitIO cuio in cuios)
			{
				cuio.ClearError();
			}
		}
	}
}
