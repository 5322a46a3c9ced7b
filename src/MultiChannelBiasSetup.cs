/*
 * Drives a list of per-channel bias setups as one unit: each query or hardware step walks the
 * sequence in order and forwards to every entry, to entries that are not Dependent, or to
 * SmuIvBiasSetup entries not bound to a NullSmu. The sequence is the single piece of shared state.
 * Preset hands the sequence the setup context. SetUp then writes every real channel and ends with
 * WrapUp on the last one, before refreshing the high-voltage lamp. The trigger methods write arm
 * and trigger commands through Context.Cuios, choosing the entry by each channel's FrameIndex.
 */
using System ;
using System.Collections ;

using Agilent.B1500.DataModels ;
using Agilent.B1500.Instrumentation.Bus.ServiceInterface ;
using Agilent.B1500.Instrumentation.Bus ;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives ;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface ;
using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface ;
using Agilent.B1500.Instrumentation.Models.Generic.Intrinsics ;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics ;
using Agilent.B1500.License ;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
	public class MultiChannelBiasSetup : Setup, IMultiChannelBiasSetup
	{
		//
		// Constructors
		//

		public MultiChannelBiasSetup()
			: this( new NullSetupContext() )
		{
		}

		public MultiChannelBiasSetup( ISetupContext context )
			: this( context, new BiasSetupSequence() )
		{
		}

		protected MultiChannelBiasSetup( ISetupContext context, BiasSetupSequence sequence )
			: base( context )
		{
			// Rejects a null sequence, then presets it with the same context given to the base
			// class, so a newly built setup starts preset.
			Throw.ForNull( sequence ) ;
			( this.sequence = sequence ).Preset( context ) ;
		}

		protected MultiChannelBiasSetup( MultiChannelBiasSetup x )
			: base( x )
		{
			// Calls Clone on the sequence rather than sharing x's reference.
			sequence = (BiasSetupSequence) x.sequence.Clone() ;
		}

		//
		// IMultiChannelBiasSetup method
		//

		IBiasSetupSequence IMultiChannelBiasSetup.Sequence
		{
			get
			{
				return sequence ;
			}
		}

		//
		// Public methods
		//

		public BiasSetupSequence Sequence
		{
			get
			{
				return sequence ;
			}
		}

		/// <summary>
		/// The serialized form of the sequence. Setting it replaces the whole sequence; the new
		/// one is not preset here.
		/// </summary>
		[System.Xml.Serialization.XmlArrayItem( typeof(SmuIvBiasSetup) )]
		public virtual ChannelUnitBiasSetup[] SetupSequenceIO
		{
			get
			{
				return sequence.ToArray() ;
			}
			set
			{
				sequence = new BiasSetupSequence( value ) ;
			}
		}

		public override object Clone()
		{
			return new MultiChannelBiasSetup( this ) ;
		}

		public override void Preset( ISetupContext context )
		{
			// The base preset runs first; the private Preset then passes the Context property, not
			// the argument, to the sequence.
			base.Preset( context ) ;

			Preset() ;
		}

		public void Subordinate( ResourceDescriptorSet dscrs )
		{
			// Every entry is visited here, Dependent ones included.
			for ( int index = 0 ; index < sequence.Count ; ++index ) {
				sequence[index].Subordinate( dscrs ) ;
			}
		}

		public void ConfineSourceRange()
		{
			for ( int index = 0 ; index < sequence.Count ; ++index ) {
				// Dependent entries are skipped; only the remaining ones confine their source
				// range.
				if ( !sequence[index].Dependent ) {
					sequence[index].ConfineSourceRange() ;
				}
			}
		}

		public void CollectData( DatumDescriptorSet collection )
		{
			// A null collection throws before any entry is visited; each non-Dependent entry then
			// adds its descriptors to the same collection.
			Throw.ForNull( collection ) ;

			for ( int index = 0 ; index < sequence.Count ; ++index ) {
				if ( !sequence[index].Dependent ) {
					sequence[index].CollectData( collection ) ;
				}
			}
		}

		public IChannelDataReader SelectData( DatumDescriptorSet selection )
		{
			Throw.ForNull( selection ) ;

			// One generator set is built from the non-Dependent entries; an entry that returns
			// null for the selection adds nothing, so the result can be empty.
			ChannelDataGeneratorSet result = new ChannelDataGeneratorSet() ;

			for ( int index = 0 ; index < sequence.Count ; ++index ) {
				if ( !sequence[index].Dependent ) {
					ChannelDataGenerator generator = sequence[index].SelectDatum( selection ) ;
					if ( null != generator ) {
						try {
							// An ArgumentException from Add is rethrown as
							// DuplicateDataNameException carrying the datum name, so two entries
							// selecting the same name fail the whole selection.
							result.Add( generator ) ;
						} catch ( ArgumentException ) {
							throw new DuplicateDataNameException( generator.DatumDscr.Name ) ;
						}
					}
				}
			}

			return result ;
		}

		public void CollectCurrentCompliance( CurrentComplianceTable table )
		{
			for ( int index = 0 ; index < sequence.Count ; ++index ) {
				// Only SmuIvBiasSetup entries contribute to the compliance table; other entry
				// types are passed over.
				SmuIvBiasSetup setup = sequence[index] as SmuIvBiasSetup ;
				if ( null != setup ) {
					setup.CollectCurrentCompliance( table ) ;
				}
			}
		}

		public ChannelCollection CollectChannels()
		{
			// Channels are listed in sequence order, taken only from SmuIvBiasSetup entries whose
			// unit is not a NullSmu; with none, the collection is empty.
			ArrayList channels = new ArrayList() ;

			for ( int index = 0 ; index < sequence.Count ; ++index ) {
				if ( !( sequence[index].ChannelUnit is NullSmu ) ) {
					SmuIvBiasSetup setup = sequence[index] as SmuIvBiasSetup ;
					if ( null != setup ) {
						channels.Add( setup.ChannelUnit.Channel ) ;
					}
				}
			}

			return new ChannelCollection( (Channel[]) channels.ToArray( typeof(Channel) ) ) ;
		}

		public void ApplyTriggerCount( int steps )
		{
			// Each collected channel gets an arm count of 1 and a trigger count of steps, so steps
			// = 10 gives every channel arm 1 and trigger 10.
			ChannelCollection channels = CollectChannels() ;

			ArmTranCoun armCount = new ArmTranCoun() ;
			armCount.Count = 1 ;

			TrigTranCoun trigCount = new TrigTranCoun() ;
			trigCount.Count = steps ;

			foreach ( Channel channel in channels ) {
				int index = channel.FrameIndex ;
				// The same two command objects are reused, with Channel reassigned before each
				// pair of writes; the frame index picks the Cuios entry.
				armCount.Channel = trigCount.Channel = channel ;
				Context.Cuios[index].Write( armCount ) ;
				Context.Cuios[index].Write( trigCount ) ;
			}
		}

		public void ApplyTriggerForSampling( SmuSamplingSetup setup )
		{
			CollectChannels() ;

			// Each entry whose unit is not a NullSmu is set for one arm with zero delay and one
			// timer-sourced trigger.
			ArmTranCoun armCount = new ArmTranCoun() ;
			armCount.Count = 1 ;

			ArmTranSourDio2 armSource = new ArmTranSourDio2() ;

			ArmTranDel armTrigDelay = new ArmTranDel() ;
			armTrigDelay.Delay = 0 ;

			TrigTranCoun trigCount = new TrigTranCoun() ;
			trigCount.Count = 1 ;

			TrigTranSourTimer trigSource = new TrigTranSourTimer() ;

			TrigTranTim trigTimer = new TrigTranTim() ;
			TrigTranDel trigDelay = new TrigTranDel() ;

			for ( int index = 0 ; index < sequence.Count ; ++index ) {
				if ( sequence[index].ChannelUnit is NullSmu ) {
					continue ;
				}
				SmuIvBiasSetup item = sequence[index] as SmuIvBiasSetup ;

				Channel channel = item.ChannelUnit.Channel ;
				int frameIndex = channel.FrameIndex ;

				armCount.Channel = armSource.Channel = armTrigDelay.Channel = channel ;
				Context.Cuios[frameIndex].Write( armCount ) ;
				Context.Cuios[frameIndex].Write( armSource ) ;
				Context.Cuios[frameIndex].Write( armTrigDelay ) ;

				trigCount.Channel = trigSource.Channel = trigTimer.Channel = trigDelay.Channel = channel ;
				Context.Cuios[frameIndex].Write( trigCount ) ;
				Context.Cuios[frameIndex].Write( trigSource ) ;
				// The timer period comes from the entry's GetMinPriod for this channel.
				trigTimer.Period = item.GetMinPriod( trigTimer.Channel ) ;
				Context.Cuios[frameIndex].Write( trigTimer ) ;
				// Only entries whose bias is sampling wait the sampling setup's base hold time;
				// the others use a zero trigger delay.
				trigDelay.Delay = item.Bias.Sampling ? setup.BaseHoldTime.Value : 0 ;
				Context.Cuios[frameIndex].Write( trigDelay ) ;
			}
		}

		public void Inspect()
		{
			for ( int index = 0 ; index < sequence.Count ; ++index ) {
				sequence[index].Inspect() ;
			}
		}

		public override void SetUp()
		{
			Preset() ;

			// A temporary sequence holds only entries whose unit is not a NullSmu; the stored
			// sequence is left as it is.
			ArrayList sequenceIOList = new ArrayList() ;
			
			for ( int index = 0 ; index < sequence.Count ; ++index ) {
				if ( !( sequence[index].ChannelUnit is NullSmu ) ) {
					sequenceIOList.Add( sequence[index] ) ;
				}
			}

			BiasSetupSequence sequenceIO = new BiasSetupSequence( (ChannelUnitBiasSetup[]) sequenceIOList.ToArray( typeof(ChannelUnitBiasSetup) ) ) ;

			// count is the index of the last real entry, or -1 when there is none. With 3 entries,
			// indices 0 and 1 run SetUp and index 2 runs WrapUp. Each entry's errors are thrown
			// before the next one starts.
			int count = sequenceIO.Count - 1 ;
			if ( 0 <= count ) {
				for ( int index = 0 ; index < count ; ++index ) {
					ChannelUnitBiasSetup setup = sequenceIO[index] ;
					setup.SetUp() ;
					setup.ThrowOnError() ;
				}

				ChannelUnitBiasSetup setupEnd = sequenceIO[count] ;

				ResetTimeStamp() ;
				setupEnd.WrapUp() ;

				setupEnd.ThrowOnError() ;
			}

			UpdateHighVoltageLamp() ;
		}

		public int SetUp( int outputOrder )
		{
			// Follows the same flow as SetUp, but threads outputOrder through SmuIvBiasSetup
			// entries: each returns the value handed to the next, and the final value is returned.
			// Other entry types leave it unchanged.
			Preset() ;

			ArrayList sequenceIOList = new ArrayList() ;
			
			for ( int index = 0 ; index < sequence.Count ; ++index ) {
				if ( !( sequence[index].ChannelUnit is NullSmu ) ) {
					sequenceIOList.Add( sequence[index] ) ;
				}
			}

			BiasSetupSequence sequenceIO = new BiasSetupSequence( (ChannelUnitBiasSetup[]) sequenceIOList.ToArray( typeof(ChannelUnitBiasSetup) ) ) ;

			int count = sequenceIO.Count - 1 ;
			if ( 0 <= count ) {
				for ( int index = 0 ; index < count ; ++index ) {
					ChannelUnitBiasSetup setup = sequenceIO[index] ;
					SmuIvBiasSetup setup2 = setup as SmuIvBiasSetup ;
					if ( null != setup2 ) {
						outputOrder = setup2.SetUp( outputOrder ) ;
					} else {
						setup.SetUp() ;
					}
					setup.ThrowOnError() ;
				}

				ChannelUnitBiasSetup setupEnd = sequenceIO[count] ;
				SmuIvBiasSetup setupEnd2 = setupEnd as SmuIvBiasSetup ;
				if ( null != setupEnd2 ) {
					outputOrder = setupEnd2.WrapUp( outputOrder ) ;
				} else {
					setupEnd.WrapUp() ;
				}

				setupEnd.ThrowOnError() ;
			}

			UpdateHighVoltageLamp() ;

			return outputOrder ;
		}

		public override void ThrowOnError()
		{
			// The argument scales with the entry count: 3 entries pass 30000, and an empty
			// sequence passes 10000 rather than 0.
			ThrowOnError( 10000 * ( 0 == sequence.Count ? 1 : sequence.Count ) ) ;
		}

		//
		// Private Methods
		//

		private void ResetTimeStamp()
		{
			bool hasTimer = Context.Configuration.MainFrame.TimeStampCapable ;
		}

		private void Preset()
		{
			// Presets the sequence with the context currently held by the base class.
			sequence.Preset( Context ) ;
		}

		//
		// Private fields
		//
		private BiasSetupSequence sequence ;
	}
}
