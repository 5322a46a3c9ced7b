using System;
using Agilent.B1500.Instrumentation.Bus.Simulation;
using Agilent.B1500.Instrumentation.Models.DalroVik.Primitives;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives;

namespace Example
{
	/// <summary>
	/// What the host builds before it runs a setup: the session on the instrument (the simulated one
	/// of stubs/ online, the library's own NullControlUnitIO offline), the mainframe, the unit
	/// configuration and the setup context, which becomes the global one.
	/// </summary>
	public class Session
	{
		/// <summary>
		/// Gets the simulated instrument, or null offline.
		/// </summary>
		public SimulatedInstrument Device { get; private set; }

		/// <summary>
		/// Gets the session every setup writes through.
		/// </summary>
		public IControlUnitIO Cuio { get; private set; }

		/// <summary>
		/// Gets the mainframe.
		/// </summary>
		public MainFrame MainFrame { get; private set; }

		/// <summary>
		/// Gets the unit configuration.
		/// </summary>
		public UnitConfiguration Configuration { get; private set; }

		/// <summary>
		/// Gets the setup context, also set as the global one.
		/// </summary>
		public SetupContext Context { get; private set; }

		/// <summary>
		/// Opens a session on a model: online on the simulated instrument with the given load on
		/// every channel, or offline.
		/// </summary>
		public static Session Open(string model, bool offline, double load)
		{
			Session session = new Session();
			if (offline)
			{
				session.Cuio = new NullControlUnitIO();
			}
			else
			{
				session.Device = new SimulatedInstrument(model);
				for (int channel = 1; channel <= session.Device.ChannelCount; channel++)
				{
					session.Device.SetLoad(channel, load);
				}
				session.Cuio = new ControlUnitIO(session.Device);
			}
			session.MainFrame = new MainFrame(model, session.Cuio);
			session.Configuration = new UnitConfiguration(session.MainFrame, session.Cuio);
			ControlUnitIOCollection cuios = new ControlUnitIOCollection();
			cuios.Add(session.Cuio);
			session.Context = new SetupContext(session.Configuration, cuios, new MatrixSetupContext(new MatrixConfiguration()));
			Setup.PresetGlobal(session.Context);
			return session;
		}
	}
}
