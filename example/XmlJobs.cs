using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using Agilent.B1500.Instrumentation.Models.DalroVik.Primitives;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.ServiceInterface;

namespace Example
{
	/// <summary>
	/// The setups of a measurement saved to an XML file and run from it.
	/// </summary>
	public static partial class Program
	{
		#region Save and restore setups as XML
		/// <summary>
		/// Builds the setups of kind=sweep|multisweep|multipulse|bias|listsweep as that job does, from the
		/// job's values, and writes them with the unit configuration to file=&lt;path&gt;.
		/// </summary>
		private static void RunSave()
		{
			string kind = Text("kind", "sweep").ToLowerInvariant(), file = Text("file", kind + ".xml");
			Setup[] setups;
			switch (kind)
			{
				case "sweep":
					setups = new Setup[] { BuildSweep(session.Context) };
					break;
				case "multisweep":
					setups = new Setup[] { BuildMultisweep(session.Context) };
					break;
				case "multipulse":
					SmuDescriptorSet smus = session.Configuration.Map.GetSmuDescriptors();
					MultiChannelBiasSetup bias;
					MultiChannelIvPulseSetup pulse;
					BuildMultiPulse(session.Context, smus, MultiPulseChannels(smus), Number("compliance", 0.01), Number("period", 0.01), Number("mdelay", 0), Number("averaging", 1), out bias, out pulse);
					setups = new Setup[] { bias, pulse };
					break;
				case "bias":
					setups = new Setup[] { BuildBias(session.Context) };
					break;
				case "listsweep":
					setups = new Setup[] { BuildListSweep(session.Context) };
					break;
				default:
					throw new ArgumentException("no setups of kind " + kind);
			}
			using (XmlWriter writer = XmlWriter.Create(file, new XmlWriterSettings { Indent = true }))
			{
				Save(writer, kind, session.Configuration, setups);
			}
			Console.WriteLine("saved " + kind + " (" + string.Join(", ", Array.ConvertAll(setups, s => s.GetType().Name)) + ") to " + file);
		}

		/// <summary>
		/// Reads file=&lt;path&gt;, builds the context on the restored unit configuration and the
		/// session's control units, presets the restored setups on it and runs the measurement as
		/// the job of the kind does (hold=&lt;s&gt; and delay=&lt;s&gt; time a sweep, select=&lt;name,...&gt;
		/// picks the data of a list sweep).
		/// </summary>
		private static void RunLoad()
		{
			UnitConfiguration configuration;
			Setup[] setups;
			string kind;
			using (XmlReader reader = XmlReader.Create(Text("file", "sweep.xml")))
			{
				kind = Load(reader, out configuration, out setups);
			}
			SetupContext context = new SetupContext(configuration, session.Context.Cuios, new MatrixSetupContext(new MatrixConfiguration()));
			Setup.PresetGlobal(context);
			foreach (Setup setup in setups) setup.Preset(context);
			Console.WriteLine("loaded " + kind + " (" + string.Join(", ", Array.ConvertAll(setups, s => s.GetType().Name)) + ") on slots " + string.Join("; ", configuration.SlotConfiguration));
			switch (kind)
			{
				case "sweep":
					IvSweepSourceSetup source = (IvSweepSourceSetup)setups[0];
					DataFmtIEEE754Reader data;
					MeasureStaircaseSweep(context, source, new SmuIvPulseSetup(context, source.Primary.Sweep.SmuDscr), Number("hold", 0), Number("delay", 0), out data);
					break;
				case "multisweep":
					MeasureMultisweep(context, (MultiChannelIvSweepSourceSetup)setups[0]);
					break;
				case "multipulse":
					MeasureMultiPulse(context, (MultiChannelBiasSetup)setups[0], (MultiChannelIvPulseSetup)setups[1]);
					break;
				case "bias":
					MeasureBias(context, (MultiChannelBiasSetup)setups[0]);
					break;
				case "listsweep":
					ShowListSweep(context, (IvListSweepSourceSetup)setups[0]);
					break;
			}
		}

		/// <summary>
		/// Writes a measurement element of the kind holding the unit configuration and the setups,
		/// each as XmlSerializer writes it.
		/// </summary>
		public static void Save(XmlWriter writer, string kind, UnitConfiguration configuration, params Setup[] setups)
		{
			writer.WriteStartElement("Measurement");
			writer.WriteAttributeString("kind", kind);
			new XmlSerializer(typeof(UnitConfiguration)).Serialize(writer, configuration);
			foreach (Setup setup in setups) new XmlSerializer(setup.GetType()).Serialize(writer, setup);
			writer.WriteEndElement();
		}

		/// <summary>
		/// Reads what Save wrote: returns the kind and gives the restored configuration and setups
		/// (each setup's type is the one its element names).
		/// </summary>
		public static string Load(XmlReader reader, out UnitConfiguration configuration, out Setup[] setups)
		{
			reader.MoveToContent();
			string kind = reader.GetAttribute("kind");
			reader.ReadStartElement("Measurement");
			reader.MoveToContent();
			configuration = (UnitConfiguration)new XmlSerializer(typeof(UnitConfiguration)).Deserialize(reader);
			List<Setup> restored = new List<Setup>();
			while (reader.MoveToContent() == XmlNodeType.Element)
			{
				Type type = typeof(Setup).Assembly.GetType(typeof(Setup).Namespace + "." + reader.LocalName, true);
				restored.Add((Setup)new XmlSerializer(type).Deserialize(reader));
			}
			setups = restored.ToArray();
			return kind;
		}
		#endregion
	}
}
