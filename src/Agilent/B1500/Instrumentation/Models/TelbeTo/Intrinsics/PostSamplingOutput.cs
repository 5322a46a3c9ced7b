using Ag = Agilent.B1500.Instrumentation.Models;
using As = Agilent.B1500.Instrumentation.Models.Spa;

using Ag2 = Agilent.B1500.Instrumentation.Models.TelbeTo;
using Dat = Agilent.B1500.DataModels;
using Dim = Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;
using Ifr = Agilent.B1500.Instrumentation.Models;
using Itr = Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;
using Pni = Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;
using Si = Agilent.B1500.Instrumentation.Models.TelbeTo;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// Serves as the place for defining <see cref="PostSamplingOutput"/> descriptor values and and a collection of them for <see cref="PostSamplingOutput"/> descriptor.
	/// </summary>
	/// <threadsafety static="true" instance="true"/>
	public abstract class PostSamplingOutput
	{
    /// <summary>
    /// Represents the PostSamplingOutput value which outputs the source value.
    /// </summary>
    public static readonly Dat.Descriptor SourceValue;
    /// <summary>
    /// Represents the set of PostSamplingOutput descriptors.
    /// </summary>
    public static readonly Dat.DescriptorSet Set;

    static PostSamplingOutput()
    {
      Dat.DescriptorSet ds = new Dat.DescriptorSet();
      // SOURCE is the only option, so FindInSet matches only that name; the comparison is ordinal
      // and case-sensitive.
      ds.Add(SourceValue = new Dat.Descriptor("SOURCE"));
      Set = ds;
    }

    /// <summary>
    /// Finds the descriptor which has a name identical to the specified one in the Set.
    /// </summary>
    /// <param name="value">The name of PostSamplingOutput that is identical to one of the names of the PostSamplingOutput in the Set.</param>
    /// <returns>The <see cref="Dat::IDescriptor"/> object whose name is the same as you specified; <see langword="null"/> if not found.</returns>
    public static Dat.IDescriptor FindInSet(string value)
    {
      for (int i = 0; i < Set.Count; i++)
      {
        if (Set[i].ToString() == value)
          return Set[i];
      }
      // An unknown name, including null, yields null rather than an exception.
      return null;
    }
  }
}
