/*
 * Produces qualified SMU source voltages whose resolution comes from the channel traits. The
 * abstract base first takes the auto-ranging resolution for the value and replaces it with the
 * configured range's resolution when that range accepts the value. The bias generator computes its
 * value once, when it is constructed.
 */
using System;
using Core = Agilent.B1500.DataModels;
using CondGroups = Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
	public abstract class SmuVsDataGenerator : SmuSourceDataGenerator
	{
		readonly CondGroups.SmuVsRanging ranging;

		protected SmuVsDataGenerator(Core.DatumDescriptor datumDscr, SmuTraits traits, CondGroups.SmuVsRanging ranging) : base(datumDscr, traits)
		{
			this.ranging = Verify.NotNull(ranging);
		}

		protected Core.QualifiedDouble CreateVsValue(double value)
		{
			double res = traits.CreateAutoRangingVsValue(value).Resolution;
			// Only `ArgumentOutOfRangeException` is caught. In that case the auto-ranging
			// resolution is kept, and other exceptions propagate.
			try { res = traits.GetVsRange(ranging, value).Resolution; } catch (ArgumentOutOfRangeException) { }
			return new Core.QualifiedDouble(value, int.MaxValue, res, NormalState);
		}
	}
	
	public class SmuVBiasDataGenerator : SmuVsDataGenerator
	{
		readonly Core.QualifiedDouble source;

		public SmuVBiasDataGenerator(Core.DatumDescriptor datumDscr, SmuTraits traits, CondGroups.SmuVsRanging ranging, double value)
			: base(datumDscr, traits, ranging)
		{
			// Computed once, so each `Generate` call returns this same instance.
			source = CreateVsValue(value);
		}

		public override Core.IQualifiedDouble Generate()
		{
			return source;
		}
	}
}
