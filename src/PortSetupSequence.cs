using System;
using System.Collections.Generic;

using Ag = Agilent.B1500.Instrumentation.Models.Generic.Primitives;
using As = Agilent.B1500.Instrumentation.Models.Spa.Primitives;

using Pr = Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives;
using Si = Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
  /// <summary>
  /// Represents an indexable collection of <see cref="ChannelUnitPortSetup"/> objects.
  /// </summary>
  /// <threadsafety static="true" instance="true"/>
  public class PortSetupSequence : SetupSequence, As::ServiceInterface.IPortSetupSequence
  {
    /// <summary>
    /// Represents the predicate testing for two specified <see cref="ChannelUnitPortSetup"/> objects to have the same resource descriptor.
    /// </summary>
    /// <threadsafety static="true" instance="true"/>
    public class ResourceEquality : SetupSequence.IPredicate
    {
      private readonly Ag::ServiceInterface.IResourceDescriptor key;

      /// <summary>
      /// Creates a predicate object with its equality condition specified.
      /// </summary>
      /// <param name="key">The resource descriptor on which the equality predicate is composed.</param>
      public ResourceEquality(Ag::ServiceInterface.IResourceDescriptor key)
      {
        this.key = key;
      }

      #region IPredicate メンバ

      /// <summary>
      /// Tests whether the specified object has resource descriptor equal to the specified one or not.
      /// </summary>
      /// <param name="x">The object to test with.</param>
      /// <returns>
      /// <see langword="true"/> if the resource descriptor of the specified channel unit port setup is equal to the one specified in this object; otherwise <see langword="false"/>.
      /// </returns>
      public bool Test(Setup x)
      {
        ChannelUnitPortSetup cup = x as ChannelUnitPortSetup;
        // A setup that is not a ChannelUnitPortSetup never matches, even when its type shares the
        // base Setup class.
        return cup != null && cup.ResDscr.Equals(key);
      }

      #endregion
    }

    /// <summary>
    /// Shared, not copied, by the copy constructor, so a clone creates new setups through the same
    /// provider set as its source.
    /// </summary>
    ChannelUnitPortSetupProviderSet providers;

    /// <summary>
    /// Initializes a new instance of the <see cref="PortSetupSequence"/> class.
    /// </summary>
    public PortSetupSequence() : this(new ChannelUnitPortSetupProviderSet())
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PortSetupSequence"/> class with specifying <see cref="ChannelUnitPortSetup"/> objects having initial values.
    /// </summary>
    /// <param name="setups">The <see cref="ChannelUnitPortSetup"/> objects having initial values to fill.</param>
    public PortSetupSequence(ChannelUnitPortSetup[] setups) : this(setups, new ChannelUnitPortSetupProviderSet())
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PortSetupSequence"/> class with specifying a <see cref="ChannelUnitPortSetupProviderSet"/>.
    /// </summary>
    /// <param name="providers">The providers of channel unit port setup.</param>
    protected PortSetupSequence(ChannelUnitPortSetupProviderSet providers)
    {
      Throw.ForNull(providers);

      this.providers = providers;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PortSetupSequence"/> class specifying <see cref="ChannelUnitPortSetup"/> objects having initial values and a <see cref="ChannelUnitPortSetupProviderSet"/>.
    /// </summary>
    /// <param name="setups">The <see cref="ChannelUnitPortSetup"/> objects having initial values to fill.</param>
    /// <param name="providers">The providers of channel unit port setup.</param>
    protected PortSetupSequence(ChannelUnitPortSetup[] setups, ChannelUnitPortSetupProviderSet providers) : base(setups)
    {
      Throw.ForNull(providers);

      this.providers = providers;
    }

    /// <summary>
    /// Initializes a new instance of the class with the specified <see cref="PortSetupSequence"/> object for its source of copy construction.
    /// </summary>
    /// <param name="x">The <see cref="PortSetupSequence"/> object to copy from.</param>
    protected PortSetupSequence(PortSetupSequence x) : base(x)
    {
      // Only the provider set reference is copied here; the elements are copied by the base copy
      // constructor.
      this.providers = x.providers;
    }

    #region IPortSetupSequence メンバ

    As::ServiceInterface.IChannelUnitPortSetup As::ServiceInterface.IPortSetupSequence.this[int index]
    {
      get { return this[index]; }
    }

    /// <summary>
    /// Gets the <see cref="ChannelUnitPortSetup"/> object at the index specified.
    /// </summary>
    /// <value>
    /// The <see cref="ChannelUnitPortSetup"/> reference.
    /// </value>
    public new ChannelUnitPortSetup this[int index]
    {
      get { return (ChannelUnitPortSetup)base[index]; }
    }

    /// <summary>
    /// Creates a copy of this <see cref="PortSetupSequence"/>.
    /// </summary>
    /// <returns>
    /// A <see cref="PortSetupSequence"/> object that is independent of this one but have the same contents with it.
    /// </returns>
    public override object Clone()
    {
      return new PortSetupSequence(this);
    }

    /// <summary>
    /// Gets the index in this sequence of the first occurrence of the specified <see cref="ChannelUnitPortSetup"/>.
    /// </summary>
    /// <param name="setup">A <see cref="ChannelUnitPortSetup"/> object to locate in this sequence.</param>
    /// <returns>
    /// The index of the first occurrence of the specified <see cref="ChannelUnitPortSetup"/> within this sequence, if found; otherwise -1.
    /// </returns>
    public int IndexOf(As::ServiceInterface.IChannelUnitPortSetup setup)
    {
      // A setup of another Setup-less type becomes null through the cast and is looked up as null.
      return base.IndexOf(setup as Setup);
    }

    /// <summary>
    /// Gets the index in this sequence of the first occurrence of the <see cref="ChannelUnitPortSetup"/> having specified resource descriptor.
    /// </summary>
    /// <param name="resDscr">The resource descriptor of <see cref="ChannelUnitPortSetup"/> object to locate within this sequence.</param>
    /// <returns>
    /// The index of the first occurrence of <see cref="ChannelUnitPortSetup"/> having the specified resource descriptor within this sequence, if found; otherwise -1.
    /// </returns>
    public int IndexOf(Ag::ServiceInterface.IResourceDescriptor resDscr)
    {
      return base.IndexOf(new ResourceEquality(resDscr));
    }

    /// <summary>
    /// Inserts a channel unit port setup with the specified resource descriptor at the given index.
    /// </summary>
    /// <param name="index">The index at which <paramref name="resDscr"/> is to be inserted.</param>
    /// <param name="resDscr">A <see cref="Ag::ServiceInterface.IResourceDescriptor"/> object to get a channel unit port setup from.</param>
    /// <returns>
    /// The <see cref="ChannelUnitPortSetup"/> object with <paramref name="resDscr"/> to be inserted.
    /// </returns>
    /// <exception cref="ArgumentOutOfRangeException">
    /// <paramref name="index"/> is out of range.
    /// </exception>
    /// <exception cref="ArgumentNullException">
    /// <para><paramref name="resDscr"/> is <see langword="null"/>.</para>
    /// </exception>
    public ChannelUnitPortSetup Insert(int index, Ag::ServiceInterface.IResourceDescriptor resDscr)
    {
      Throw.ForNull(resDscr);

      // The provider set may yield null for a descriptor it cannot serve; then nothing is inserted
      // and null is returned to the caller.
      ChannelUnitPortSetup setup = providers.Create(this.Context, resDscr);

      if (setup != null)
        base.Insert(index, setup);

      return setup;
    }

    /// <summary>
    /// Adds a channel unit port setup with the specified resource descriptor to this sequence.
    /// </summary>
    /// <param name="resDscr">A <see cref="Ag::ServiceInterface.IResourceDescriptor"/> object to get a channel unit port setup from.</param>
    /// <returns>The <see cref="ChannelUnitPortSetup"/> object to be added.</returns>
    /// <exception cref="ArgumentNullException">
    /// <para><paramref name="resDscr"/> is <see langword="null"/>.</para>
    /// </exception>
    public ChannelUnitPortSetup Add(Ag::ServiceInterface.IResourceDescriptor resDscr)
    {
      Throw.ForNull(resDscr);

      // As in Insert, a null setup leaves the sequence unchanged and is returned as is.
      ChannelUnitPortSetup setup = providers.Create(this.Context, resDscr);

      if (setup != null)
        base.Add(setup);

      return setup;
    }

    /// <summary>
    /// Adds a collection of <see cref="ChannelUnitPortSetup"/> objects with the resource descriptors in the specified collection to this sequence.
    /// </summary>
    /// <param name="resDscrs">
    /// An <see cref="Ag::ServiceInterface.IResourceDescriptorSet"/> object containing the <see cref="Ag::ServiceInterface.IResourceDescriptor"/> objects to be added to this sequence.
    /// </param>
    /// <exception cref="ArgumentNullException">
    /// <para><paramref name="resDscrs"/> is <see langword="null"/>.</para>
    /// </exception>
    public void AddRange(Ag::ServiceInterface.IResourceDescriptorSet resDscrs)
    {
      Throw.ForNull(resDscrs);

      // All setups are created first and added in one call, so the sequence is never left with
      // only part of the set.
      ChannelUnitPortSetup[] setups = new ChannelUnitPortSetup[resDscrs.Count];

      for (int i = 0; i < setups.Length; i++)
      {
        setups[i] = providers.Create(this.Context, resDscrs[i]);

        // One descriptor without a setup abandons the whole set: nothing is added and no exception
        // is raised.
        if (setups[i] == null)
          return;
      }

      base.AddRange(setups);
    }

    /// <summary>
    /// Moves a <see cref="ChannelUnitPortSetup"/> away from its current position in this sequence by the specified amount.
    /// </summary>
    /// <param name="setup">A <see cref="ChannelUnitPortSetup"/> to be moved in this sequence.</param>
    /// <param name="step">The number of steps to move away: a positive number to transfer upstream or negative to transfer downstream.</param>
    /// <returns>
    /// The destination index to which the <paramref name="setup"/> is transferred.
    /// </returns>
    public int Move(As::ServiceInterface.IChannelUnitPortSetup setup, int step)
    {
      return base.Move(setup as Setup, step);
    }

    /// <summary>
    /// Removes a <see cref="ChannelUnitPortSetup"/> from this sequence.
    /// </summary>
    /// <param name="setup">A <see cref="ChannelUnitPortSetup"/> object to remove.</param>
    public void Remove(As::ServiceInterface.IChannelUnitPortSetup setup)
    {
      // The cast gives null for an object that is not a Setup; the result then depends on how the
      // base treats null.
      base.Remove(setup as Setup);
    }

    /// <summary>
    /// Copies the <see cref="ChannelUnitPortSetup"/>s in this sequence to a new array of <see cref="ChannelUnitPortSetup"/>s.
    /// </summary>
    /// <returns>
    /// The new array of <see cref="ChannelUnitPortSetup"/> objects containing the elements of this sequence.
    /// </returns>
    public new ChannelUnitPortSetup[] ToArray()
    {
      return (ChannelUnitPortSetup[])base.ToArray(typeof(ChannelUnitPortSetup));
    }

    /// <summary>
    /// Creates a new <see cref="PortSetupSequence"/> by extracting its elements predicated with the specified predicate object from this sequence.
    /// </summary>
    /// <param name="predicate">The predicate object to which each element is tested.</param>
    /// <returns>
    /// A <see cref="PortSetupSequence"/> object which contains the <see cref="ChannelUnitPortSetup"/>s meeting the condition tested by <paramref name="predicate"/>.
    /// </returns>
    /// <exception cref="ArgumentNullException">
    /// <paramref name="predicate"/> is <see langword="null"/>.
    /// </exception>
    public PortSetupSequence Extract(SetupSequence.IPredicate predicate)
    {
      Throw.ForNull(predicate);

      // The result gets a fresh provider set, not this sequence's, and holds the same setup
      // objects rather than copies.
      PortSetupSequence newone = new PortSetupSequence();

      for (int i = 0; i < this.Count; i++)
        if (predicate.Test(this[i]))
          newone.Add(this[i]);

      return newone;
    }

    #endregion

  }
}
