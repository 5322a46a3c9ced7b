/*
 * Models one kind of SMU channel unit for B2900-series instruments, along with a collection of
 * these units, a current-monitor decoder and a provider of standby ports. The collection's Collect
 * method takes a channel and a unit query result. If the model string matches, it builds an HpSmu
 * that carries the queried revision. Each HpSmu returns one static traits object and creates
 * monitor decoders and descriptors bound to its channel. The port provider turns step-bias
 * intrinsics into standby ports and wraps HpSmu or Hp2910Smu units in plain SmuPort objects.
 */
using System;

using Agilent.B1500.DataModels;

using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives;

using Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
	//Class Definitions
	/// <summary>
	/// <c>HpSmu</c> class represents the SMU module which can source/measure voltage and current with high accuracy.
	/// </summary>
	public class HpSmu : Smu, IHpSmu
	{
		//Private staitc field
		static private readonly HpSmuTraits traits = new HpSmuTraits();


		// Constructors
		public HpSmu()
		{
		}

		/// <summary>
		/// Passes a null revision to the two-argument constructor, so the unit is built with the
		/// base class's handling of an unknown revision.
		/// </summary>
		public HpSmu(Channel channel)
			: this(channel, null)
		{
			// Do nothing
		}

		public HpSmu(Channel channel, string revision)
			: base(channel, revision)
		{
			// Do nothing
		}


		// Overrides
		public override SmuTraits Traits
		{
			// All instances return the same static HpSmuTraits object, so they share one traits
			// object.
			get { return traits; }
		}

		/// <summary>
		/// The decoder gets this unit's Channel, so decoded current-monitor data is tied to this
		/// channel.
		/// </summary>
		public override SmuMonitorDataDecoder CreateImDataDecoder(DatumDescriptor datumDscr)
		{
			return new HpSmuImDataDecoder(Channel, datumDscr);
		}

		public override SmuMonitorDataDecoder CreateVmDataDecoder(DatumDescriptor datumDscr)
		{
			return new HpSmuVmDataDecoder(Channel, datumDscr);
		}

		public override SmuDescriptor CreateDescriptor(int number)
		{
			return SmuDescriptor.CreateHp(number);
		}

		protected override string GetModel()
		{
			// This is a fixed literal, so a unit collected as B2901A or B2902B still reports the
			// same model text here.
			return "B2900";
		}
	}

	public class HpSmuCollection : ChannelUnitCollection, IChannelUnitCollectable, IHpSmuCollection
	{
		#region Constructors
		public HpSmuCollection()
		{
		}
		public HpSmuCollection(params HpSmu[] units):base(units)
		{
		}
		protected HpSmuCollection(HpSmuCollection x)
			: base(x)
		{
		}
		#endregion	// Constructors

		#region IHpSmuCollection members
		/// <summary>
		/// The cast throws InvalidCastException if the stored element is not an HpSmu.
		/// </summary>
		IHpSmu IHpSmuCollection.this[int index]
		{
			get { return (HpSmu)base[index]; }
		}
		#endregion	// IHpSmuCollection members

		#region IChannelUnitCollectable members
		ChannelUnit[] IChannelUnitCollectable.ToArray()
		{
			return this.ToArray();
		}
		#endregion	// IChannelUnitCollectable members

		#region addtional indexers
		public new HpSmu this[int index]
		{
			get { return (HpSmu)base[index]; }
		}
		#endregion	// addtional indexers

		#region additinal methods
		/// <summary>
		/// The base copies the elements into an array typed as HpSmu, so the cast to HpSmu[] holds.
		/// </summary>
		public new HpSmu[] ToArray()
		{
			return (HpSmu[])base.ToArray(typeof(HpSmu));
		}
		#endregion	// additional methods

		#region ICloneable members
		public override object Clone()
		{
			return new HpSmuCollection(this);
		}
		#endregion	// ICloneable members

		#region Custm collection related
		/// <summary>
		/// Returns true only when a new unit was added. If the channel is already present, it
		/// returns false and adds no duplicate. The model must exactly match one of five strings:
		/// "B2911A", for example, returns false and adds nothing.
		/// </summary>
		public bool Collect(Channel ch, UntQR untQR)
		{
			try
			{
				if (0 <= this.IndexOf(ch)) return false;	// Already added
				if (untQR.Model == "B2901A" || untQR.Model == "B2902A" || untQR.Model == "B2901BL" || untQR.Model == "B2901B" || untQR.Model == "B2902B")
				{
					this.Add( new HpSmu(ch, untQR.Revision) );
				}
				else
				{
					return false;	// Nothing added
				}
				return true;	// Somethig added
			}
			catch (NullReferenceException)
			{
				// A NullReferenceException thrown here, such as one from reading Model on a null
				// untQR, is reported as an ArgumentNullException without a parameter name.
				throw new ArgumentNullException();
			}
		}

		public void ClearUnits()
		{
			base.ClearUnitsBase();
		}
		#endregion	// Custm collection related
	}

	public class HpSmuImDataDecoder : SmuMonitorDataDecoder
	{
		public HpSmuImDataDecoder()
		{
		}

		/// <summary>
		/// Creates datum decorder.
		/// </summary>
		/// <param name="datumDscr">Datum descriptor carries unit information supposed to be converted.</param>
		public HpSmuImDataDecoder(DatumDescriptor datumDscr)
			: base(datumDscr)
		{
			/* Do nothing */
		}

		/// <summary>
		/// Creates datum decorder.
		/// </summary>
		/// <param name="channel">Channel No.</param>
		/// <param name="datumDscr">Datum descriptor carries unit information supposed to be converted.</param>
		public HpSmuImDataDecoder(Channel channel, DatumDescriptor datumDscr)
			: base(datumDscr)
		{
			// This is assigned after the base constructor has run, so the decoder starts with its
			// datum descriptor set and only then learns its channel.
			this.Channel = channel;
		}
	}

	/// <summary>
	/// <c>HpSmuPortProvider</c> provides <b>Built-in-Standby</b> ports of SMU module.
	/// </summary>
	public class HpSmuPortProvider : ISmuPortProvider
	{
		#region ISmuPortProvider members
		public ChannelUnitPort CreateStandbyOn(SmuVStepBiasIntrinsic intrinsic)
		{
			// A null intrinsic gives a null port instead of an exception. The port is built on the
			// SMU that the intrinsic refers to.
			if (null != intrinsic) return new SmuVStandbyPort(intrinsic.Smu, intrinsic);
			else return null;
		}
		public ChannelUnitPort CreateStandbyOn(SmuIStepBiasIntrinsic intrinsic)
		{
			if (null != intrinsic) return new SmuIStandbyPort(intrinsic.Smu, intrinsic);
			else return null;
		}
		public ChannelUnitPort CreateNonStandbyOn(ChannelUnit unit, ChannelUnitPort currentPort)
		{
			// Only HpSmu and Hp2910Smu units get a port, and any other unit type returns null. The
			// same mapping is repeated in CreateStandbyOff and CreateNonStandbyOff.
			if (unit is HpSmu) return new SmuPort(unit as HpSmu);
			if (unit is Hp2910Smu) return new SmuPort(unit as Hp2910Smu);
			return null;
		}
		public ChannelUnitPort CreateStandbyOff(ChannelUnit unit)
		{
			if (unit is HpSmu) return new SmuPort(unit as HpSmu);
			if (unit is Hp2910Smu) return new SmuPort(unit as Hp2910Smu);
			return null;
		}
		public ChannelUnitPort CreateNonStandbyOff(ChannelUnit unit, ChannelUnitPort currentPort)
		{
			if (unit is HpSmu) return new SmuPort(unit as HpSmu);
			if (unit is Hp2910Smu) return new SmuPort(unit as Hp2910Smu);
			return null;
		}
		#endregion
	}
}
