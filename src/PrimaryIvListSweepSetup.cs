using System;
using System.Diagnostics;
using System.Collections;

using Dat = Agilent.B1500.DataModels;
using Ag  = Agilent.B1500.Instrumentation.Models;
using As  = Agilent.B1500.Instrumentation.Models.Spa.Primitives;
using Si  = Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.ServiceInterface;
using Ag2 = Agilent.B1500.Instrumentation.Models.TelbeTo;

using Pni = Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;
using Dim = Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;
using Itr = Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;
using Ifr = Agilent.B1500.Instrumentation.Models;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
  /// <summary>
  /// Represents the setup of a primary IV list sweep.
  /// </summary>
  /// <threadsafety static="true" instance="true"/>
  public class PrimaryIvListSweepSetup : Setup, As::ServiceInterface.IPrimaryIvListSweepSetup, As::ServiceInterface.IPostOutputSetup
  {
    SweepCondition sweepCondition;
    SmuIvListSweepSetupSequence sequence;
    Ag2::Intrinsics.Switch biasRetention;

    /// <summary>
    /// Initializes a new instance with an empty sequence, for XmlSerializer.
    /// </summary>
    public PrimaryIvListSweepSetup() : this(new NullSetupContext())
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PrimaryIvListSweepSetup"/> class with specific <see cref="ISetupContext"/>.
    /// </summary>
    /// <param name="context">The <see cref="ISetupContext"/> object to bind to.</param>
    public PrimaryIvListSweepSetup(ISetupContext context) : base(context)
    {
      this.sweepCondition = new SweepCondition();
      // The default post-sweep output is StopValue, while assigning null through PostOutput gives
      // StartValue instead.
      this.sweepCondition.PostSweepOutput = Dim::PostSweepOutput.StopValue;
      this.sequence = new SmuIvListSweepSetupSequence();
      this.biasRetention = Dim::Switch.Off;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PrimaryIvListSweepSetup"/> class with specific <see cref="ISetupContext"/> and <see cref="SmuIvListSweepSetupSequence"/>.
    /// </summary>
    /// <param name="context">The <see cref="ISetupContext"/> object to bind to.</param>
    /// <param name="sequence">The <see cref="SmuIvListSweepSetupSequence"/> used for construction.</param>
    protected PrimaryIvListSweepSetup(ISetupContext context, SmuIvListSweepSetupSequence sequence) : base(context)
    {
      Throw.ForNull(sequence);

      this.sweepCondition = new SweepCondition();
      this.sweepCondition.PostSweepOutput = Dim::PostSweepOutput.StopValue;
      this.sequence = sequence;
      // Unlike the public constructor this goes through the property setter, which validates Off
      // against Switch.Set.
      this.BiasRetention = Dim::Switch.Off;
    }

    /// <summary>
    /// Initializes a new instance of the class with the specified <see cref="PrimaryIvListSweepSetup"/> object for its source of copy construction.
    /// </summary>
    /// <param name="x">The <see cref="PrimaryIvListSweepSetup"/> object to copy from.</param>
    protected PrimaryIvListSweepSetup(PrimaryIvListSweepSetup x) : base(x)
    {
      // Condition and sequence are cloned so edits to the copy never reach the source setup.
      this.sweepCondition = (SweepCondition)x.sweepCondition.Clone();
      this.sequence = (SmuIvListSweepSetupSequence)(x.sequence.Clone());
      this.biasRetention = x.biasRetention;
    }

    #region IPrimaryIvSweepSetup メンバ

    As::ServiceInterface.ISmuIvListSweepSetupSequence As::ServiceInterface.IPrimaryIvListSweepSetup.Sequence
    {
      get { return this.sequence; }
    }

    /// <summary>
    /// Gets the set of the channel unit setups of SMUs for defining SMUs to become the sweep source of the IV list sweep.
    /// </summary>
    /// <value>
    /// A <see cref="SmuIvListSweepSetupSequence"/> object containing the SMU setups for defining the sweep source channel units.
    /// </value>
    public SmuIvListSweepSetupSequence Sequence
    {
      get { return this.sequence; }
    }

    /// <summary>
    /// The setups of the sequence, the form XmlSerializer keeps; setting it replaces the whole
    /// sequence, which is not preset here.
    /// </summary>
    public SmuIvListSweepSetup[] SequenceIO
    {
      get { return this.sequence.ToArray(); }
      set { this.sequence = new SmuIvListSweepSetupSequence(value); }
    }

    /// <summary>
    /// Gets the number of sweep steps.
    /// </summary>
    /// <value>-1 if the sequence is empty; otherwise, the largest step count among the setups in the sequence.</value>
    public int Count
    {
      get
      {
        return GetCount();
      }
    }

    /// <summary>
    /// Gets a value indicating whether the setup uses a pulse sourced SMU or not.
    /// </summary>
    /// <value>
    /// <see langword="true"/> if the setup use a pulse sourced SMU; otherwise <see langword="false"/>.
    /// </value>
    public bool InPulseSourced
    {
      get { return this.GetPulseSourcedIndex() >= 0; }
    }

    /// <summary>
    /// Specifies the values of the sweep sources for the premature termination of the sweep sequence.
    /// </summary>
    /// <value>
    /// A <see cref="Dat::IDescriptor"/> object representing the stop condition of the sweep list.
    /// </value>
    [System.Xml.Serialization.XmlIgnore]
    public virtual Dat.IDescriptor StopCondition
    {
      // The available stop conditions depend on whether any SMU in the sequence is power
      // compliant.
      get { return sweepCondition.GetCondition(this.PowerCompliant); }
      set { sweepCondition.SetCondition(value); }
    }

    /// <summary>
    /// Represents the set of StopConditions descriptors.
    /// </summary>
    [System.Xml.Serialization.XmlIgnore]
    public virtual Dat.IDescriptorSet StopConditions
    {
      get { return this.sweepCondition.GetConditions(this.PowerCompliant); }
    }

    /// <summary>The stop condition by name, the form XmlSerializer keeps.</summary>
    public string StopConditionIO { get { return this.StopCondition.Name; } set { this.StopCondition = SweepCondition.FindStopCondition(value); } }

    /// <summary>
    /// Gets/Sets the post sweep output value.
    /// </summary>
    [System.Xml.Serialization.XmlIgnore]
    public virtual Dat::IDescriptor PostOutput
    {
      get { return this.GetPostOutput(); }
      // A null value is replaced with StartValue; any other value must be in PostSweepOutput.Set
      // or an exception is thrown.
      set { this.SetPostOutput((value == null) ? Dim::PostSweepOutput.StartValue : value); }
    }

    /// <summary>
    /// Represents the set of PostOutputs descriptors.
    /// </summary>
    [System.Xml.Serialization.XmlIgnore]
    public virtual Dat::IDescriptorSet PostOutputs
    {
      get { return Dim::PostSweepOutput.Set; }
    }

    /// <summary>The output after the sweep by name, the form XmlSerializer keeps.</summary>
    public string PostOutputIO { get { return this.PostOutput.Name; } set { this.PostOutput = Dat::DescriptorFinder.Find(value, this.PostOutputs); } }

    /// <summary>
    /// Gets/Sets the bias retention switch.
    /// </summary>
    [System.Xml.Serialization.XmlIgnore]
    public virtual Dat::IDescriptor BiasRetention
    {
      get { return this.GetBiasRetention(); }
      // A null value is replaced with Off; any other value must be in Switch.Set or an exception
      // is thrown.
      set { this.SetBiasRetention((value == null) ? Dim::Switch.Off : value); }
    }

    /// <summary>
    /// Represents the set of BiasRetentions descriptors.
    /// </summary>
    [System.Xml.Serialization.XmlIgnore]
    public virtual Dat::IDescriptorSet BiasRetentions
    {
      get { return Dim::Switch.Set; }
    }

    /// <summary>
    /// Gets/Sets the value of the interpretation of the BiasRetention property.
    /// </summary>
    /// <value>
    /// Returns <see langword="true"/> if the bias retention switch indicates on, otherwise <see langword="false"/>.
    /// </value>
    public bool BiasRetentive
    {
      // Reference comparison works because the setters always store the instance from Switch.Set,
      // never the caller's object.
      get { return (object)this.biasRetention == (object)Dim::Switch.On; }
      set { this.biasRetention = value ? Dim::Switch.On : Dim::Switch.Off; }
    }

    /// <summary>
    /// Gets a value based on which to estimate the power compliance.
    /// </summary>
    /// <value>
    /// <see langword="true"/> if this setup is compliant to power condition; otherwise, <see langword="false"/>.
    /// </value>
    public bool PowerCompliant
    {
      get { return IsPowerCompliant(); }
    }

    #endregion

    #region ICloneable メンバ

    /// <summary>
    /// Creates a copy of this <see cref="PrimaryIvListSweepSetup"/>.
    /// </summary>
    /// <returns>
    /// A <see cref="PrimaryIvListSweepSetup"/> object that is independent of this one but have the same contents with it.
    /// </returns>
    public override object Clone()
    {
      return new PrimaryIvListSweepSetup(this);
    }

    #endregion

    #region IPrimaryIvSweepSetup メンバ

    /// <summary>
    /// Finishes preparing SMU setups, such as adjusting their measurement instant properties for proper relations.
    /// </summary>
    public void Inspect()
    {
      this.InspectSequence();
    }

    /// <summary>
    /// Confines the range of a sweep source so that it does not exceed the range of the other sweep sources.
    /// </summary>
    public void ConfineSourceRange()
    {
      this.ConfineSourceRangeForSequence();
    }

    /// <summary>
    /// Collects the channel unit output data into an data container.
    /// </summary>
    /// <param name="collection">The <see cref="Dat::DatumDescriptorSet"/> to contain data objects.</param>
    /// <exception cref="ArgumentNullException">
    /// <paramref name="collection"/> is <see langword="null"/>.
    /// </exception>
    public void CollectData(Dat::DatumDescriptorSet collection)
    {
      Throw.ForNull(collection);

      for (int i = 0; i < this.sequence.Count; i++)
        this.sequence[i].CollectData(collection);
    }

    /// <summary>
    /// Collects the channel unit output data obtained with the first sweep into an data container.
    /// </summary>
    /// <param name="collection">The <see cref="Dat::DatumDescriptorSet"/> to contain data objects.</param>
    /// <exception cref="ArgumentNullException">
    /// <paramref name="collection"/> is <see langword="null"/>.
    /// </exception>
    public void CollectFirstSweepData(Dat::DatumDescriptorSet collection)
    {
      Throw.ForNull(collection);

      // Reads only the first setup; an empty sequence makes the indexer throw.
      this.sequence[0].CollectData(collection);
    }

    /// <summary>
    /// Creates a sample data generator accroding to the collected data.
    /// </summary>
    /// <param name="selection">The <see cref="Dat::DatumDescriptorSet"/> containing data objects by which the generator pick out.</param>
    /// <returns>
    /// A <see cref="As::ChannelDataGeneratorSet"/> comprised of the data generator.
    /// </returns>
    /// <exception cref="ArgumentNullException">
    /// <paramref name="selection"/> is <see langword="null"/>.
    /// </exception>
    /// <exception cref="As::ServiceInterface.DuplicateDataNameException">
    /// Creating a generator whose name is already in the data container.
    /// </exception>
    public As::ChannelDataGeneratorSet SelectData(Dat::DatumDescriptorSet selection)
    {
      Throw.ForNull(selection);

      As::ChannelDataGeneratorSet generators = new As::ChannelDataGeneratorSet();

      // Every setup is given the longest step count, so generators for shorter lists share one
      // length; with an empty sequence the count is -1.
      int count = GetCount();

      for (int i = 0; i < this.sequence.Count; ++i)
      {
        As::ChannelDataGenerator gen = this.sequence[i].SelectDatum(selection, count);

        if (gen != null)
        {
          try
          {
            generators.Add(gen);
          }
          catch (ArgumentException)
          {
            throw new As::ServiceInterface.DuplicateDataNameException(gen.DatumDscr.Name);
          }
        }
      }

      return generators;
    }
    #endregion

    /// <summary>
    /// Initializes the setup.
    /// </summary>
    /// <param name="context">The resource set available in the running context.</param>
    public override void Preset(ISetupContext context)
    {
      base.Preset(context);
      this.Preset();
    }

    /// <summary>
    /// Sets up an indicated instrument with settings individually.
    /// </summary>
    public override void SetUp()
    {
      // Presetting and inspecting before each setup's SetUp keeps measurement instants consistent
      // when SetUp runs.
      this.Preset();
      this.InspectSequence();

      for (int i = 0; i < this.sequence.Count; i++)
        this.sequence[i].SetUp();

      // The sweep condition goes last because its power-compliant choice is read from the
      // configured setups.
      this.sweepCondition.SetUp(Context, this.PowerCompliant);
    }

    /// <summary>
    /// Creates a collection of setup command sequences for multi-cahnnel output to setup the channel units with specified step in a sampling measurement.
    /// </summary>
    /// <param name="outputIndex">The zero-based index of the multi-channel measurement.</param>
    /// <returns>
    /// A <see cref="ArrayList"/> object containing the setup command sequences.
    /// </returns>
    public ArrayList Step(int outputIndex)
    {
      ArrayList cmdSeqs = new ArrayList();

      int psModIdx = this.GetPulseSourcedIndex();

      // A pulse-sourced setup at index 0 takes the else branch, which already puts it first.
      if (psModIdx > 0)
      {
        // The pulse-sourced setup is stepped first without an order; the others follow in list
        // order numbered from 2, skipping it. Example: pulse at 2 of 4 gives order 2 for index 0,
        // 3 for 1 and 4 for 3.
        cmdSeqs.Add(this.sequence[psModIdx].Step(outputIndex));

        int order = 2;

        for (int i = 0; i < psModIdx; i++)
          cmdSeqs.Add(this.sequence[i].Step(outputIndex, order++));

        for (int i = psModIdx + 1; i < this.sequence.Count; i++)
          cmdSeqs.Add(this.sequence[i].Step(outputIndex, order++));
      }
      else
      {
        // With no pulse source, index 0 leads unnumbered; an empty sequence makes this indexer
        // throw.
        cmdSeqs.Add(this.sequence[0].Step(outputIndex));

        for (int i = 1, order = 2; i < this.sequence.Count; i++)
          cmdSeqs.Add(this.sequence[i].Step(outputIndex, order++));
      }

      return cmdSeqs;
    }

    /// <summary>
    /// Creates a collection of setup command sequences for multi-cahnnel output to setup the channel units with specified parameters for steps in a sampling measurement.
    /// </summary>
    /// <param name="outputIndex">The zero-based index of the set of source outputs, which is a source sweep.</param>
    /// <param name="outputOrder">The output order number of the first source sweep used in formatted output contents such as report.</param>
    /// <returns>
    /// A <see cref="ArrayList"/> object containing the setup command sequences.
    /// </returns>
    public ArrayList Step(int outputIndex, int outputOrder)
    {
      ArrayList cmdSeqs = new ArrayList();

      Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SourSweSta sourSweSta = new Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SourSweSta();
      Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SourCurrPoin sourCurrPoin = new Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SourCurrPoin();
      Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SourVoltPoin sourVoltPoin = new Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SourVoltPoin();

      // Each output is set up as a single-point linear sweep for both current and voltage sources
      // before the per-SMU steps.
      sourSweSta.Mode = Pni.SweepMode.LinearSingle;
      sourCurrPoin.Points = 1;
      sourVoltPoin.Points = 1;

      cmdSeqs.Add(sourSweSta);
      cmdSeqs.Add(sourCurrPoin);
      cmdSeqs.Add(sourVoltPoin);

      for (int i = 0; i < this.sequence.Count; i++)
        cmdSeqs.Add(this.sequence[i].Step(outputIndex, outputOrder++));

      return cmdSeqs;
    }

    private int GetCount()
    {
      // Starting at -1 makes an empty sequence report -1 rather than 0.
      int count = -1;

      for (int i = 0; i < this.sequence.Count; i++)
        count = Math.Max(count, this.sequence[i].Count);

      return count;
    }

    private Dat.IDescriptor GetPostOutput()
    {
      return sweepCondition.PostSweepOutput;
    }

    private void SetPostOutput(Dat.IDescriptor value)
    {
      int index = Dim::PostSweepOutput.Set.IndexOf(value);

      if (index < 0)
        throw new As::ServiceInterface.PostOutputOutOfOptionsException(value, Dim::PostSweepOutput.Set);

      // The stored value is the Set's own instance, not the caller's object, so later reference
      // comparisons hold.
      this.sweepCondition.PostSweepOutput = Dim::PostSweepOutput.Set[index];
    }

    private Dat.IDescriptor GetBiasRetention()
    {
      return this.biasRetention;
    }

    private void SetBiasRetention(Dat.IDescriptor value)
    {
      int index = Dim::Switch.Set.IndexOf(value);

      if (index < 0)
        throw new As::ServiceInterface.BiasRetentionOutOfOptionsException(value, Dim::Switch.Set);

      this.biasRetention = Dim::Switch.Set[index];
    }

    private void InspectSequence()
    {
      for (int i = 0; i < this.sequence.Count; i++)
        this.sequence[i].Inspect();
    }

    private void ConfineSourceRangeForSequence()
    {
      for (int i = 0; i < this.sequence.Count; i++)
        this.sequence[i].ConfineSourceRange();
    }

    private int GetPulseSourcedIndex()
    {
      // Only the first pulse-sourced setup is returned; any later ones are treated as ordinary
      // sources in Step.
      for (int i = 0; i < this.sequence.Count; i++)
      {
        if (this.sequence[i].PulseSourced)
          return i;
      }

      return -1;
    }

    private bool IsPowerCompliant()
    {
      for (int i = 0; i < this.sequence.Count; i++)
      {
        if (this.sequence[i].PowerCompliant)
          return true;
      }

      return false;
    }

    private void Preset()
    {
      this.sequence.Preset(this.Context);
    }

    /// <summary>
    /// Gets Channels from my setup.
    /// </summary>
    /// <returns><see cref="Ag2::Intrinsics.ChannelCollection"/></returns>
    public Ag2::Intrinsics.ChannelCollection GetChannels()
    {
      ArrayList list = new ArrayList();

      for (int i = 0; i < this.sequence.Count; ++i)
      {
        SmuIvListSweepSetup setup = this.sequence[i];

        list.Add(setup.ChannelUnit.Channel);
      }

      Ag2::Intrinsics.Channel[] pth = (Ag2::Intrinsics.Channel[])list.ToArray(typeof(Ag2::Intrinsics.Channel));

      return new Ag2::Intrinsics.ChannelCollection(pth);
    }
  }
}
