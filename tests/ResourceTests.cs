/*
 * Checks when SMU descriptors made in different ways count as equal in a descriptor set, and how a
 * session's resource map keeps its descriptors when a slot is masked. After Mask the test reads
 * session.Configuration.Map again instead of reusing the earlier reference.
 */
using System;
using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.ServiceInterface;
using Example;
using Xunit;

namespace Tests
{
	/// <summary>
	/// L2: how resource descriptors compare and are found in a set, as the resource map uses them.
	/// </summary>
	public class ResourceTests
	{
		[Fact]
		public void ResourceSetHoldsEqualDescriptorsOnceAndFindsThemByName()
		{
			ResourceDescriptorSet set = new ResourceDescriptorSet(new ResourceDescriptor[] { SmuDescriptor.CreateHp(1), SmuDescriptor.CreateHp(2) });
			// A 2910 descriptor for channel 2 equals the HP one already held, and parsed "SMU1"
			// equals CreateHp(1), so both duplicates throw. A virtual descriptor with the same
			// number is not found, and a ranging descriptor of another type gives −1 rather than
			// throwing.
			Assert.Throws<ArgumentException>(() => set.Add(SmuDescriptor.CreateHp2910(2)));
			Assert.Throws<ArgumentException>(() => new ResourceDescriptorSet(new ResourceDescriptor[] { SmuDescriptor.CreateHp(1), SmuDescriptor.Parse("SMU1") }));
			Assert.Equal(1, set.IndexOf(SmuDescriptor.Parse("SMU2")));
			Assert.Equal(-1, set.IndexOf(SmuDescriptor.CreateVirtual(2)));
			Assert.Equal(-1, set.IndexOf(SmuVsRanging.VsAuto));
			Assert.True(set.Contains(SmuDescriptor.CreateHp2910(1)));
		}

		[Fact]
		public void ResourceMapKeepsItsDescriptorsAcrossMasksAndCopies()
		{
			Session session = Session.Open("B2912A", true, 1000);
			ResourceMap map = session.Configuration.Map;
			// Adding to the set GetResourceDescriptors returns does not reach the map, which still
			// reports two descriptors.
			map.GetResourceDescriptors().Add(SmuDescriptor.CreateVirtual(9));
			Assert.Equal(2, map.ResourceDescriptors.Count);
			// Indexing by a parsed name returns the very Smu object GetSmus holds at that
			// position.
			Assert.Same(map.GetSmus()[1], map[(IResourceDescriptor)SmuDescriptor.Parse("SMU2")]);

			session.Configuration.Mask(ModuleSlot.Slot1);
			map = session.Configuration.Map;
			// With slot 1 masked only SMU2 remains, now at index 0. Indexing by SMU1 throws
			// ArgumentOutOfRangeException.
			Assert.Equal(0, map.ResourceDescriptors.IndexOf(SmuDescriptor.Parse("SMU2")));
			Assert.Equal(-1, map.ResourceDescriptors.IndexOf(SmuDescriptor.Parse("SMU1")));
			Assert.Throws<ArgumentOutOfRangeException>(() => map[(IResourceDescriptor)SmuDescriptor.Parse("SMU1")]);
		}
	}
}
