/*
 * Keeps an ordered list of at most ten I-V sweep range setups on top of SetupSequence storage. New
 * elements are made only from SMU descriptors: Create returns null for any other descriptor type,
 * and Add, Insert and AddRange then add nothing. Lookups by resource use ResourceEquality, which
 * compares each element's effective SMU descriptor with the key.
 */
using B1500 = Agilent.B1500;


namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
  using Primitives = Agilent.B1500.Instrumentation.Models.Spa.Primitives;

  /// <summary>Defines the sequence of SmuIvSweepRangeSetup objects.</summary>
  /// <remarks>
  /// <para>
  /// <b>SetUp/Clean Up:</b> None.
  /// </para>
  /// </remarks>
  public class SmuIvSweepRangeSetupSequence
    : SetupSequence, Primitives.ServiceInterface.ISmuIvSweepRangeSetupSequence
  {
    /// <summary>Represents the maximum number of setup elements.</summary>
    const int maxCount = 10;

    #region ResourceEquality class

    /// <summary>
    /// Matches only SmuIvSweepRangeSetup elements whose ResDscr equals the key; other setup types
    /// test false.
    /// </summary>
    public class ResourceEquality : IPredicate
    {
      readonly B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface.IResourceDescriptor key;

      public ResourceEquality(
        B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface.IResourceDescriptor key
        )
      {
        this.key = key;
      }

      public bool Test(Setup x)
      {
        SmuIvSweepRangeSetup instance = x as SmuIvSweepRangeSetup;

        return null != instance && instance.ResDscr.Equals(key);
      }
    }

    #endregion

    public SmuIvSweepRangeSetupSequence()
    {
    }

    public SmuIvSweepRangeSetupSequence(SmuIvSweepRangeSetup[] setups)
      : base(setups)
    {
    }

    public SmuIvSweepRangeSetupSequence(SmuIvSweepRangeSetupSequence x)
      : base(x)
    {
    }

    #region ISmuIvSweepRangeSetupSequence interface

    Primitives.ServiceInterface.ISmuIvSweepRangeSetup
      Primitives.ServiceInterface.ISmuIvSweepRangeSetupSequence.this[int index]
    {
      get
      {
        return this[index];
      }
    }

    public new SmuIvSweepRangeSetup this[int index]
    {
      get
      {
        return (SmuIvSweepRangeSetup)base[index];
      }
    }

    #endregion

    #region B1500.ICloneable interface

    public override object Clone()
    {
      return new SmuIvSweepRangeSetupSequence(this);
    }

    #endregion

    #region Outer methods

    public int IndexOf(
      Primitives.ServiceInterface.ISmuIvSweepRangeSetup setup
      )
    {
      // An argument that is not a Setup reaches the base lookup as null through the as cast.
      return base.IndexOf(setup as Setup);
    }

    public int IndexOf(
      B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface.IResourceDescriptor resDscr
      )
    {
      return base.IndexOf(new ResourceEquality(resDscr));
    }

    public SmuIvSweepRangeSetup Insert(int index,
                                       B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface.IResourceDescriptor resDscr)
    {
      Throw.ForNull(resDscr);

      // The limit is checked before the element is created: with ten elements, 10 < 11 holds and
      // the call throws ArgumentOutOfRangeException.
      if (maxCount < Count + 1)
      {
        throw new System.ArgumentOutOfRangeException();
      }

      SmuIvSweepRangeSetup setup = Create(Context, resDscr);

      // A non-SMU descriptor yields null, which is returned without changing the list.
      if (null != setup)
      {
        base.Insert(index, setup);
      }

      return setup;
    }

    public SmuIvSweepRangeSetup Add(B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface.IResourceDescriptor resDscr)
    {
      Throw.ForNull(resDscr);

      if (maxCount < Count + 1)
      {
        throw new System.ArgumentOutOfRangeException();
      }

      SmuIvSweepRangeSetup setup = Create(Context, resDscr);

      if (null != setup)
      {
        base.Add(setup);
      }

      return setup;
    }

    public void AddRange(B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface.IResourceDescriptorSet resDscrs)
    {
      Throw.ForNull(resDscrs);

      // This first check rejects a set that is too large on its own; the combined check below
      // needs the built array.
      if (maxCount < resDscrs.Count)
      {
        throw new System.ArgumentOutOfRangeException();
      }

      SmuIvSweepRangeSetup[] setups =
        new SmuIvSweepRangeSetup[resDscrs.Count];

      for (int i = 0; i < setups.Length; ++i)
      {
        setups[i] = Create(Context, resDscrs[i]);

        if (null == setups[i])
        {
          // Stops at the first non-SMU descriptor and returns without adding any of the setups
          // built so far.
          return;
        }
      }
      // The size check is all-or-nothing: with 7 elements and 4 new setups, 10 < 11 holds, so the
      // call throws and nothing is added.
      if (maxCount < setups.Length + Count)
      {
        throw new System.ArgumentOutOfRangeException();
      }
      base.AddRange(setups);
    }

    public int Move(Primitives.ServiceInterface.ISmuIvSweepRangeSetup setup,
                    int step)
    {
      return base.Move(setup as Setup, step);
    }

    public new void Remove(Primitives.ServiceInterface.ISmuIvSweepRangeSetup setup)
    {
      base.Remove(setup as Setup);
    }

    public SmuIvSweepRangeSetup[] ToArray()
    {
      return (SmuIvSweepRangeSetup[])ToArray(typeof(SmuIvSweepRangeSetup));
    }

    /// <summary>
    /// Only each element's current-sweep sub-setup gets the scale; the voltage sweeps and the
    /// effective selections are left as they are.
    /// </summary>
    public void UpdateScale(Series scale)
    {
      for (int i = 0; i < Count; ++i)
      {
        this[i].ISweep.Scale = scale;
      }
    }

    #endregion

    #region Inner methods

    /// <summary>
    /// This overridable factory makes a setup only from a SmuDescriptor; any other descriptor type
    /// gives null.
    /// </summary>
    protected virtual SmuIvSweepRangeSetup Create(ISetupContext context, 
                                                  B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface.IResourceDescriptor resDscr)
    {
      ServiceInterface.SmuDescriptor smuDscr = resDscr as ServiceInterface.SmuDescriptor;

      if(null != smuDscr)
      {
        return new SmuIvSweepRangeSetup(context, smuDscr);
      }
      else
      {
        return null;
      }
    }

    #endregion
  }
}
