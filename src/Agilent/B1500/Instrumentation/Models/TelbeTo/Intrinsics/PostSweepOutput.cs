using Dat = Agilent.B1500.DataModels;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// Represents the output a sweep source keeps after the sweep: the start value or the stop value.
	/// </summary>
	/// <remarks>
	/// <see cref="StartValue"/> and <see cref="StopValue"/> are the only instances, so a value compares by
	/// reference. The names are "START" and "STOP".
	/// </remarks>
	/// <threadsafety static="true" instance="true"/>
	public sealed class PostSweepOutput : Dat.Descriptor
	{
		/// <summary>
		/// Represents the output that returns to the start value of the sweep.
		/// </summary>
		public static readonly PostSweepOutput StartValue;
		/// <summary>
		/// Represents the output that stays at the stop value of the sweep.
		/// </summary>
		public static readonly PostSweepOutput StopValue;
		/// <summary>
		/// Represents the set of the values, <see cref="StartValue"/> and <see cref="StopValue"/>.
		/// </summary>
		public static readonly Collection Set;

		static PostSweepOutput()
		{
			Collection set = new Collection();
			set.Add(StartValue = new PostSweepOutput("START"));
			set.Add(StopValue = new PostSweepOutput("STOP"));
			Set = set;
		}

		/// <summary>
		/// Initializes one of the two instances.
		/// </summary>
		/// <param name="name">The name of the value.</param>
		private PostSweepOutput(string name)
			: base(name)
		{
		}

		/// <summary>
		/// Represents a set of post-sweep outputs; its indexer yields the values themselves.
		/// </summary>
		/// <threadsafety static="true" instance="false"/>
		public sealed class Collection : Dat.DescriptorSet
		{
			/// <summary>
			/// Initializes a new, empty instance of the Collection class.
			/// </summary>
			internal Collection()
			{
			}

			/// <summary>
			/// Initializes a new instance of the Collection class holding the items of another one.
			/// </summary>
			/// <param name="x">The set to copy.</param>
			private Collection(Collection x)
				: base(x)
			{
			}

			/// <summary>
			/// Gets the value at the specified index.
			/// </summary>
			/// <param name="index">The zero-based index of the value.</param>
			/// <returns>The value at <paramref name="index"/>.</returns>
			public new PostSweepOutput this[int index]
			{
				get
				{
					return (PostSweepOutput)base[index];
				}
			}

			/// <summary>
			/// Creates a copy of this set; the values themselves are shared.
			/// </summary>
			/// <returns>A new set holding the same values.</returns>
			public override object Clone()
			{
				return new Collection(this);
			}
		}
	}
}
