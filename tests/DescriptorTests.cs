using System;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.ServiceInterface;
using Example;
using Xunit;

namespace Tests
{
	/// <summary>
	/// L4: the SMU descriptors, how the configuration finds SMUs by them, and the setup exceptions.
	/// </summary>
	public class DescriptorTests
	{
		[Fact]
		public void SmuDescriptorsParseFromTheirTextAndFormatBack()
		{
			// Each accepted form formats back to exactly its text, including two-digit numbers and
			// the V and N prefixes.
			foreach (string text in new[] { "SMU1", "SMU12", "VSMU0", "NSMU3" })
			{
				Assert.Equal(text, SmuDescriptor.Parse(text).ToString());
			}
			// A parsed "SMU2" equals CreateHp2910(2) but not a virtual descriptor with the same
			// number, so equality covers the kind as well as the number.
			Assert.Equal(SmuDescriptor.CreateHp2910(2), SmuDescriptor.Parse("SMU2"));
			Assert.NotEqual(SmuDescriptor.CreateVirtual(2), SmuDescriptor.Parse("SMU2"));
			Assert.Equal("NV3", SmuDescriptor.Parse("NSMU3").VName);
			Assert.Equal("I2", SmuDescriptor.CreateHp2910(2).IName);
			// No number, lower case, a leading zero, a sign, a trailing space, a non-digit, and a
			// number too large for an int are all refused with FormatException.
			foreach (string text in new[] { "GNDU", "SMU", "smu1", "SMU01", "SMU-1", "SMU1 ", "VSMUx", "SMU99999999999" })
			{
				Assert.Throws<FormatException>(() => SmuDescriptor.Parse(text));
			}
		}

		[Fact]
		public void TheMapFindsSmusByTheirDescriptors()
		{
			// For this model the map lists exactly SMU1 and SMU2, in that order.
			ResourceMap map = Session.Open("B2912A", true, 1000).Configuration.Map;
			SmuDescriptorSet smus = map.GetSmuDescriptors();
			Assert.Equal(new[] { "SMU1", "SMU2" }, Array.ConvertAll(smus.ToArray(), d => d.ToString()));
			// The indexer gives the Hp2910Smu whose channel number matches the descriptor's
			// number.
			Smu smu = map[(ISmuDescriptor)SmuDescriptor.Parse("SMU2")];
			Assert.IsType<Hp2910Smu>(smu);
			Assert.Equal(2, smu.Channel.Number);
			// A virtual descriptor has no SMU in the map, so the indexer throws
			// ArgumentOutOfRangeException rather than returning null.
			Assert.Throws<ArgumentOutOfRangeException>(() => map[(ISmuDescriptor)SmuDescriptor.CreateVirtual(1)]);
		}

		[Fact]
		public void BiasRefusesValuesBeyondTheLimitNamingSmuAndLimit()
		{
			Session session = Session.Open("B2902A", true, 1000);
			SmuIvBiasSetup bias = new SmuIvBiasSetup(session.Context, session.Configuration.Map.GetSmuDescriptor(0));
			// The range check runs on assignment: 250 is beyond the 210 V limit quoted in the
			// message.
			SetupException e = Assert.Throws<SmuVSrcOutOfRangeException>(() => bias.VBias.Source = new QualifiedDouble(250));
			Assert.Contains("HpSmu", e.Message);
			Assert.Contains("210 V", e.Message);

			// 100 V and a 1 A compliance are both accepted on assignment. The power check runs
			// only in Inspect, where the compliance limit at 100 V is 0.105 A.
			bias.VBias.Source = new QualifiedDouble(100);
			bias.VBias.Compliance = new QualifiedDouble(1);
			e = Assert.Throws<SmuICmpOutOfPowerRangeException>(() => bias.VBias.Inspect());
			Assert.Contains("HpSmu", e.Message);
			Assert.Contains("0.105 A", e.Message);
		}
	}
}
