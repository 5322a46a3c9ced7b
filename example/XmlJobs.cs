using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using Agilent.B1500.Instrumentation.Models.DalroVik.Primitives;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.ServiceInterface;

namespace Example
{
	/// <summary>
	/// J16: the setups of a measurement saved to an XML file and run from it.
	/// </summary>
	public static partial class Program
	{
		#region J16 save and restore setups as XML
		/// <summary>
		/// Builds the setup of kind=sweep|multisweep|bias as that job does (with the job's values)
		/// and writes it with the unit configuration to file=&lt;path&gt;.
		/// </summary>
		private static void RunSave()
		{
			string kind = Text("kind", "sweep").ToLowerInvariant();
			Setup setup;
			switch (kind)
			{
				case "sweep":
					setup = BuildSweep(session.Context);
					break;
				case "multisweep":
					setup = BuildMultisweep(session.Context);
					break;
				case "bias":
					setup = BuildBias(session.Context);
					break;
				default:
					throw new ArgumentException("no setup of kind " + kind);
			}
			using (XmlWriter writer = XmlWriter.Create(Text("file", kind + ".xml"), new XmlWriterSettings { Indent = true }))
			{
				Save(writer, kind, session.Configuration, setup);
			}
			Console.WriteLine("saved " + kind + " (" + setup.GetType().Name + ") to " + Text("file", kind + ".xml"));
		}

		/// <summary>
		/// Reads file=&lt;path&gt;, builds the context on the restored unit configuration, presets the
		/// restored setup on it and runs its measurement as the job of its kind does.
		/// </summary>
		private static void RunLoad()
		{
			UnitConfiguration configuration;
			Setup setup;
			string kind;
			using (XmlReader reader = XmlReader.Create(Text("file", "sweep.xml")))
			{
				kind = Load(reader, out configuration, out setup);
			}
			SetupContext context = new SetupContext(configuration, session.Context.Cuios, new MatrixSetupContext(new MatrixConfiguration()));
			Setup.PresetGlobal(context);
			setup.Preset(context);
			Console.WriteLine("loaded " + kind + " (" + setup.GetType().Name + ") on slots " + string.Join("; ", configuration.SlotConfiguration));
			switch (kind)
			{
				case "sweep":
					IvSweepSourceSetup source = (IvSweepSourceSetup)setup;
					DataFmtIEEE754Reader data;
					MeasureStaircaseSweep(context, source, new SmuIvPulseSetup(context, source.Primary.Sweep.SmuDscr), Number("hold", 0), Number("delay", 0), out data);
					break;
				case "multisweep":
					MeasureMultisweep(context, (MultiChannelIvSweepSourceSetup)setup);
					break;
				case "bias":
					MeasureBias(context, (MultiChannelBiasSetup)setup);
					break;
			}
		}

		/// <summary>
		/// Writes a measurement element of the kind holding the unit configuration and the setup,
		/// each as its XmlSerializer writes it.
		/// </summary>
		public static void Save(XmlWriter writer, string kind, UnitConfiguration configuration, Setup setup)
		{
			writer.WriteStartElement("Measurement");
			writer.WriteAttributeString("kind", kind);
			new XmlSerializer(typeof(UnitConfiguration)).Serialize(writer, configuration);
			new XmlSerializer(setup.GetType()).Serialize(writer, setup);
			writer.WriteEndElement();
		}

		/// <summary>
		/// Reads what Save wrote: returns the kind and gives the restored configuration and setup.
		/// </summary>
		public static string Load(XmlReader reader, out UnitConfiguration configuration, out Setup setup)
		{
			reader.MoveToContent();
			string kind = reader.GetAttribute("kind");
			reader.ReadStartElement("Measurement");
			reader.MoveToContent();
			configuration = (UnitConfiguration)new XmlSerializer(typeof(UnitConfiguration)).Deserialize(reader);
			reader.MoveToContent();
			setup = (Setup)new XmlSerializer(typeof(Setup).Assembly.GetType(typeof(Setup).Namespace + "." + reader.LocalName, true)).Deserialize(reader);
			return kind;
		}
		#endregion
	}
}
