/*
 * Represents the mainframe reached through one control unit. It holds the model name, reads the
 * identification reply once at construction, and exposes the power line frequency. Reading the
 * line frequency asks only this frame's control unit, while setting it writes the value to every
 * control unit in Setup.GlobalContext. LineFreqOption supplies the two accepted descriptors and
 * the set offered to callers.
 */
namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
	using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
	using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
	using Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;
	using Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.ServiceInterface;
	using Agilent.B1500.DataModels;
	using Agilent.B1500.License;
	using Agilent.B1500.License.ServiceInterface;
	using Agilent.B1500.InterOpModels;

	using System;

	public class MainFrame : AutoMarshalByRefObject, IMainFrame, ICapable
	{
		private IControlUnitIO cuio;
		private string model;
		private IdnQR idnQR;
		
		public string Model {get{return this.model;}}
		public string RomRevision {get{return idnQR.Revision;}}
		public string LicensingHostId {get{return LicenseServiceProvider.GetHostId();}}

		public IDescriptor LineFrequency 
		{
			 get{return this.GetLineFrequency();} 
			 set{this.SetLineFrequency(value);}
		}

		public IDescriptorSet LineFrequencies
		{
			get
			{
				// An offline control unit offers no choices, while a licensing failure still
				// yields both options.
				try
				{
					this.cuio.AssertOnline();
					return LineFreqOption.Set;
				}
				catch (FunctionNotLicensedException)
				{
					return LineFreqOption.Set;
				}
				catch (OfflineOperationException)
				{
					return new DescriptorSet();
				}
	
			}
		}
		
		private IDescriptor GetLineFrequency()
		{
				switch (this.cuio.LineFrequency)
				{
					case SystLfr.Frequencies.F50 : return LineFreqOption.LF50Hz;
					case SystLfr.Frequencies.F60 : return LineFreqOption.LF60Hz;
				}
				// Any frequency other than 50 or 60 Hz has no descriptor and throws.
				throw new System.InvalidOperationException();
		}

		private void SetLineFrequency(IDescriptor value)
		{
			SystLfr.Frequencies frequency;

			if (LineFreqOption.LF50Hz.Equals(value))
			{
				frequency = SystLfr.Frequencies.F50;
			}
			else if (LineFreqOption.LF60Hz.Equals(value))
			{
				frequency = SystLfr.Frequencies.F60;
			}
			else
			{
				// Only the LF50Hz and LF60Hz descriptors are accepted; any other value throws
				// before any control unit is changed.
				throw new ArgumentException();
			}
			foreach (IControlUnitIO unit in Setup.GlobalContext.Cuios)
			{
				unit.LineFrequency = frequency;
			}
		}

		public bool TimeStampCapable {get{return true;}}

		public MainFrame() : this("B2912A", new NullControlUnitIO())
		{
		}

		public MainFrame(string model, IControlUnitIO cuio)
		{
			Throw.ForNull(model);
			this.model = model;
			
			Throw.ForNull(cuio);
			this.cuio = cuio;
			// Clears pending output, then sends the identification query and parses its CSV reply.
			// If any step fails, an empty reply is parsed instead, so the query cannot make
			// construction fail.
			try
			{
				this.cuio.ClearBuffer();
				((ICommandWriter)this.cuio).Write(new IdnQ());
				this.idnQR = IdnQR.Parse(((IResponseReader)this.cuio).ReadCsvAsStringArray());
			}
			catch (Exception)
			{
				this.idnQR = IdnQR.Parse(this.InventEmptyResponse());
			}
		}
		
		private string[] InventEmptyResponse()
		{
			// One empty entry for each IdnQR.Fields value.
			return new string[Enum.GetValues(typeof(IdnQR.Fields)).Length];
		}

		public class LineFreqOption
		{
			public static readonly IDescriptor LF50Hz;
			public static readonly IDescriptor LF60Hz;
			public static readonly IDescriptorSet Set;

			static LineFreqOption()
			{
				DescriptorSet set = new DescriptorSet();
				// Each descriptor is assigned and added in one step, so Set holds the same
				// instances that SetLineFrequency compares against.
				set.Add(LineFreqOption.LF50Hz = new Descriptor("50Hz"));
				set.Add(LineFreqOption.LF60Hz = new Descriptor("60Hz"));
				LineFreqOption.Set = set;
			}
		}
	}
}
