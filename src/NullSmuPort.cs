using System.Xml;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
	/// <summary>
	/// NullSmuPort class
	/// </summary>
	[System.Xml.Serialization.XmlRoot("NullSmuPort", Namespace="Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives")]
	public class NullSmuPort : ChannelUnitPort
	{
		/// <summary>
		/// Default constructor
		/// </summary>
		public NullSmuPort() : base()
		{
		}

		/// <summary>
		/// Create port.
		/// </summary>
		/// <param name="unit">unit</param>
		public NullSmuPort(NullSmu unit)
			: base(Verify.NotNull(unit).Channel)
		{
		}

		/// <summary>
		/// Idles the engine.
		/// </summary>
		/// <param name="cuio">The cuio interface.</param>
		protected override void IdleChannel(IControlUnitIO cuio)
		{
			// PASS:
		}

		/// <summary>
		/// Activates the engine.
		/// </summary>
		/// <param name="cuio">The cuio interface.</param>
		protected override void ActivateChannel(IControlUnitIO cuio)
		{
			// PASS:
		}

		/// <summary>
		/// Inactivates the engine.
		/// </summary>
		/// <param name="cuio">The cuio interface.</param>
		protected override void InactivateChannel(IControlUnitIO cuio)
		{
			// PASS:
		}

		/// <summary>
		/// Damps the engine.
		/// </summary>
		/// <param name="cuio">The cuio interface.</param>
		protected override void DampChannel(IControlUnitIO cuio)
		{
			// PASS:
		}

		/// <summary>
		/// Stabilizes the engine.
		/// </summary>
		/// <param name="cuio">The cuio interface.</param>
		protected override void StabilizeChannel(IControlUnitIO cuio)
		{
			// PASS:
		}

		/// <summary>
		/// Resumes the engine.
		/// </summary>
		/// <param name="cuio">The cuio interface.</param>
		protected override void ResumeChannel(IControlUnitIO cuio)
		{
			// PASS:
		}
	}
}
