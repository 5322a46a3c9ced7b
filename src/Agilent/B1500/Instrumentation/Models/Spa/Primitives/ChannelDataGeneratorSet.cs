using System;
using System.Collections;

namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives
{
	/// <summary>
	/// The data generators of the data a setup selected, at most one generator for each datum name.
	/// </summary>
	public class ChannelDataGeneratorSet : IChannelDataReader
	{
		#region Field storages
		private readonly ArrayList generators = new ArrayList();
		#endregion

		#region Properties
		/// <summary>
		/// Gets the number of generators.
		/// </summary>
		public int Count
		{
			get
			{
				return this.generators.Count;
			}
		}

		/// <summary>
		/// Gets the generator at the given index, in the order they were added.
		/// </summary>
		/// <param name="index">The index of the generator.</param>
		/// <exception cref="ArgumentOutOfRangeException">index is out of range.</exception>
		public ChannelDataGenerator this[int index]
		{
			get
			{
				return (ChannelDataGenerator)this.generators[index];
			}
		}
		#endregion

		#region Methods
		/// <summary>
		/// Adds a generator.
		/// </summary>
		/// <param name="generator">The generator to add.</param>
		/// <exception cref="ArgumentNullException">generator is null.</exception>
		/// <exception cref="ArgumentException">A generator of a datum of the same name is already in the set.</exception>
		public void Add(ChannelDataGenerator generator)
		{
			if (generator == null)
			{
				throw new ArgumentNullException("generator");
			}
			string name = generator.DatumDscr.Name;
			foreach (ChannelDataGenerator added in this.generators)
			{
				if (added.DatumDscr.Name == name)
				{
					throw new ArgumentException("Duplicate datum name: " + name, "generator");
				}
			}
			this.generators.Add(generator);
		}
		#endregion
	}
}
