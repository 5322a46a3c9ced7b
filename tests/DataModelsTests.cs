/*
 * Checks the data models that setups and the reader depend on. It covers unique names in
 * descriptor sets and in the IEEE-754 reader, finding descriptors by exact name and by identity,
 * whether clones share state, and rounding of qualified doubles to their resolution. Two tests
 * open offline sessions only to get control-unit IO objects.
 */
using System;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives;
using Example;
using Xunit;

namespace Tests
{
	/// <summary>
	/// L1: the data models the setups and the reader rest on.
	/// </summary>
	public class DataModelsTests
	{
		[Fact]
		public void DatumNamesAreUniqueInASetAndInTheReader()
		{
			DatumDescriptorSet set = new DatumDescriptorSet();
			set.Add(new DatumDescriptor("V1", null, PhysicalUnit.Voltage, null));
			set.Add(new DatumDescriptor("I1", null, PhysicalUnit.Current, null));
			// A second "V1" is refused even with a different unit, so the name alone decides what
			// counts as a duplicate.
			Assert.Throws<ArgumentException>(() => set.Add(new DatumDescriptor("V1", null, PhysicalUnit.Current, null)));
			// IndexOf matches a fresh descriptor by name, and the match is case-sensitive, so "i1"
			// gives -1.
			Assert.Equal(1, set.IndexOf(new DatumDescriptor("I1")));
			Assert.Equal(-1, set.IndexOf(new DatumDescriptor("i1")));

			// The offline session (second argument true) supplies control-unit IO objects, used
			// here both as response readers and as command writers.
			IControlUnitIO[] cuios = Session.Open("B2902A", true, 1000).Context.Cuios.ToArray();
			// Two decoders on different channels with the same datum name make the reader
			// constructor throw, and the message quotes the name.
			DuplicateDataNameException e = Assert.Throws<DuplicateDataNameException>(() => new DataFmtIEEE754Reader(cuios, cuios,
				new HpSmuVmDataDecoder(Channel.Ch1, new DatumDescriptor("V1", null, PhysicalUnit.Voltage, null)),
				new HpSmuVmDataDecoder(Channel.Ch2, new DatumDescriptor("V1", null, PhysicalUnit.Voltage, null))));
			Assert.Contains("\"V1\"", e.Message);
		}

		[Fact]
		public void DescriptorsAreFoundByNameAndHeldOnce()
		{
			// Find returns the held instance itself and compares names case-sensitively, so
			// "double" gives null.
			Assert.Same(SweepMode.DoubleLocus, DescriptorFinder.Find("DOUBLE", SweepMode.Loci));
			Assert.Null(DescriptorFinder.Find("double", SweepMode.Loci));
			Assert.Equal(1, SweepMode.Loci.IndexOf(SweepMode.DoubleLocus));
			// IndexOf on Loci goes by identity: a new Descriptor named "DOUBLE" is not found, even
			// though Find by that name succeeds.
			Assert.Equal(-1, SweepMode.Loci.IndexOf(new Descriptor("DOUBLE")));

			DescriptorSet set = new DescriptorSet();
			set.Add(SweepMode.SingleLocus);
			// Adding the same instance twice throws ArgumentException.
			Assert.Throws<ArgumentException>(() => set.Add(SweepMode.SingleLocus));
		}

		[Fact]
		public void ClonesShareNoStateAndKeepTheAlias()
		{
			QualifiedDouble original = new QualifiedDouble(1.5, int.MaxValue, 1e-3, new ValidValidityQualifier());
			QualifiedDouble copy = (QualifiedDouble)original.Clone();
			// Changing the copy's value and validity leaves the original at 1.5 and still valid,
			// so the clone shares neither field.
			copy.Value = 2.0;
			copy.ValidityBase = new InvalidValidityQualifier();
			Assert.Equal(1.5, original.Value);
			Assert.IsType<ValidValidityQualifier>(original.ValidityBase);

			// NaN with the flag true gives a value that prints "OFF" yet reads 0.0, and its clone
			// still prints "OFF".
			IQualifiedDouble off = SetupIntrinsic.CreatePwrCmp(new HpSmu(), double.NaN, true);
			Assert.Equal("OFF", off.ToString());
			Assert.Equal(0.0, off.Value);
			Assert.Equal("OFF", ((ICloneable)off).Clone().ToString());

			// Empty reader and writer arrays are enough, since this reader is never read.
			DataFmtIEEE754Reader reader = new DataFmtIEEE754Reader(new IResponseReader[0], new ICommandWriter[0],
				new HpSmuVmDataDecoder(Channel.Ch1, new DatumDescriptor("V1", null, PhysicalUnit.Voltage, null)));
			// CloneDatumDscrs returns a separate set: adding to it leaves the reader's own set
			// with one entry.
			reader.CloneDatumDscrs().Add(new DatumDescriptor("I1"));
			Assert.Equal(1, reader.DatumDscrs.Count);
		}

		[Fact]
		public void QualifiedDoublesRoundToTheirResolution()
		{
			// A sampling time stamp: hold 0.1 s plus two intervals of 0.01 s reads 0.12, not 0.12000000000000001.
			Assert.Equal(0.12, new QualifiedDouble(0.1 + 0.01 * 2, int.MaxValue, 1e-6, new ValidValidityQualifier()).Value);
			// At resolution 1e-3, -0.12345 becomes -0.123.
			QualifiedDouble value = new QualifiedDouble(-0.12345, int.MaxValue, 1e-3, new ValidValidityQualifier());
			Assert.Equal(-0.123, value.Value);
			// The setter rounds as well: 1.23456 becomes 1.235 because the digits after the third
			// decimal, 0.00056, round up.
			value.Value = 1.23456;
			Assert.Equal(1.235, value.Value);
			// The one-argument constructor keeps the value unrounded.
			Assert.Equal(1.23456, new QualifiedDouble(1.23456).Value);
			// NaN passes through rounding unchanged.
			Assert.True(double.IsNaN(new QualifiedDouble(double.NaN, int.MaxValue, 1e-3, new InvalidValidityQualifier()).Value));
		}
	}
}
