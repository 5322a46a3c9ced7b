/*
 * Builds, once in the constructor, a table that maps resource descriptors to channel units. It
 * takes the SMUs from two collections, sorts them, drops those whose slot is in the mask and, when
 * the static UseNullSmus switch is on, adds one NullSmu for each kept SMU. The four Init steps
 * must run in the order the constructor calls them. The null SMUs are sized from the real ones,
 * and both the combined descriptor set and the unit array put real entries before null ones, so
 * the two stay index-aligned. The indexers look units up in the shared hashtable, the Get methods
 * hand out copies, and BuildProc writes each mapped descriptor with its channel number.
 */
using System;
using System.Collections;

using Agilent.B1500.InterOpModels;
using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives {

	/// <summary>
    /// 基本単位の模型の集合の関係の模型です。
    /// </summary>
	public class ResourceMap: AutoMarshalByRefObject {

		// ●メンバ変数
		/// <summary>
        ///	<para>模型記述子を引数に模型を参照する間接参照サイトです。</para>
        /// </summary>
		private Hashtable map;

        /// <summary>
        ///	<para>統合感知器で用いられる模型記述子の配列。</para>
        /// </summary>
        private SmuDescriptorSet smuDescriptors;

        /// <summary>
        /// SMUs that passed the mask, in sorted order, kept in the same order as smuDescriptors.
        /// </summary>
        private Smu[] smus;

        /// <summary>
        /// Static, so it is shared by every ResourceMap; it is read only during construction, so
        /// changing it affects maps built afterwards, not existing ones.
        /// </summary>
        private static bool useNullSmus;

        /// <summary>
        /// Stays empty when useNullSmus was false at construction time.
        /// </summary>
        private SmuDescriptorSet nullSmuDescriptors;

        /// <summary>
        /// Holds one NullSmu for each entry of smus, at the same index, or an empty array when null
        /// SMUs are off.
        /// </summary>
        private NullSmu[] nullSmus;

        /// <summary>
        /// Holds smuDescriptors followed by nullSmuDescriptors; position k here matches position k
        /// in units.
        /// </summary>
        private ResourceDescriptorSet resourceDescriptors;
        
        /// <summary>
        /// Holds smus followed by nullSmus, in the same order as resourceDescriptors.
        /// </summary>
        private ChannelUnit[] units;

        /// <summary>
        /// 基本単位の模型の集合の関係の模型のインスタンスを初期化します。
        /// </summary>
        /// <param name="hpSmus">B1500に実装されている統合感知器（HPSMU）の集合。</param>
        /// <param name="mask">集合マスク。</param>
        public ResourceMap(HpSmuCollection hpSmus, Hp2910SmuCollection hp2910Smus, Slot[] mask)
        {
            // Must exist before the Init calls, because both SMU initialisers store their
            // descriptor-to-unit pairs in it.
            this.map = new Hashtable();

            InitSmuDescriptorsAndSmus(hpSmus, hp2910Smus, mask);
            // Has to follow the SMU step, because it creates one null SMU per entry of smus.
            InitNullSmuDescriptorsAndNullSmus();
            InitDescriptors();
            InitUnits();
        }

        // ●プロパティ(インデクサ含む)
        /// <summary>
        /// 模型記述子の集合。
        /// </summary>
        public IResourceDescriptorSet ResourceDescriptors
        {
            get
            { return resourceDescriptors; }
        }

        /// <summary>
        /// 統合感知器の模型記述子の配列。
        /// </summary>
        public Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface.ISmuDescriptorSet SmuDescriptors
        {
            get
            { return smuDescriptors; }
        }

        public Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface.ISmuDescriptorSet NullSmuDescriptors
        {
            get { return nullSmuDescriptors; }
        }

        /// <summary>
        /// An unknown descriptor throws ArgumentOutOfRangeException rather than yielding null; a
        /// match depends on the descriptor's own equality and hash code.
        /// </summary>
        public ChannelUnit this[IResourceDescriptor dsc]
        {
            get
            {
                if (!map.ContainsKey(dsc))
                { throw new ArgumentOutOfRangeException(); }
                return (ChannelUnit)map[dsc];
            }
        }

        /// <summary>
        /// Same lookup as the other indexer, but the stored unit is cast to Smu, so an entry that
        /// is not a Smu makes the cast throw InvalidCastException.
        /// </summary>
        public Smu this[Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface.ISmuDescriptor dsc]
        {
            get
            {
                if (!map.ContainsKey(dsc))
                { throw new ArgumentOutOfRangeException(); }
                return (Smu)map[dsc];
            }
        }

        /// <summary>
        /// 指定したセルの模型記述子を求めます。
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public ResourceDescriptor GetResourceDescriptor(int index)
        { return resourceDescriptors[index]; }

        /// <summary>
        /// 模型記述子の集合のコピーを取得します。
        /// </summary>
        /// <returns></returns>
        public ResourceDescriptorSet GetResourceDescriptors()
        { return (ResourceDescriptorSet)resourceDescriptors.Clone(); }

        /// <summary>
        /// Array.Clone is shallow: callers get their own array, but the ChannelUnit objects in it
        /// are the ones this map holds.
        /// </summary>
        public ChannelUnit[] GetChannelUnits()
        { return (ChannelUnit[])units.Clone(); }

        /// <summary>
        /// 指定したセルの統合感知器の模型記述子を求めます。
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public SmuDescriptor GetSmuDescriptor(int index)
        { return smuDescriptors[index]; }

        /// <summary>
        /// 統合感知器の模型記述子の集合のコピーを求めます。
        /// </summary>
        /// <returns></returns>
        public SmuDescriptorSet GetSmuDescriptors()
        { return (SmuDescriptorSet)smuDescriptors.Clone(); }

        /// <summary>
        /// 統合感知器の模型の配列のコピーを求めます。
        /// </summary>
        /// <returns></returns>
        public Smu[] GetSmus()
        { return (Smu[])smus.Clone(); }

        public SmuDescriptorSet GetNullSmuDescriptors()
        { return (SmuDescriptorSet)nullSmuDescriptors.Clone(); }

        /// <summary>
        /// セットアップコマンドを構築する処理です。
        /// </summary>
        public void BuildProc()
        {
            //■"sourceName/channelNo"→"hpSmu/channelNo"
            using (ModuleDescriptorsWriter writer = new ModuleDescriptorsWriter())
            {
                // Descriptors without a map entry are skipped rather than written.
                for (int i = 0; i < resourceDescriptors.Count; i++)
                {
                    IResourceDescriptor dsc = resourceDescriptors[i];
                    if (map.ContainsKey(dsc))
                    { writer.Append(dsc, ((ChannelUnit)map[dsc]).Channel.Number); }
                }
            }
        }

        private void InitSmuDescriptorsAndSmus(HpSmuCollection hpSmus, Hp2910SmuCollection hp2910Smus, Slot[] mask)
        {
            smuDescriptors = new SmuDescriptorSet();

            // Both collections are merged into one sequence and sorted together, so numbering
            // follows the sorted order, not the collection each SMU came from.
            ChannelUnitSequence seq = new ChannelUnitSequence();
            seq.AddRange(hpSmus.ToArray());
            seq.AddRange(hp2910Smus.ToArray());
            seq.Sort();

			ArrayList lstSmu = new ArrayList();

            for (int i = 0; i < seq.Count; i++)
            {
                // Array.IndexOf returns -1 when the slot is absent, so only units whose slot is
                // not in the mask are kept.
                if (Array.IndexOf(mask, (Slot)seq[i].Slot) < 0)
                {
                    // Every kept element must be a Smu, or this cast throws.
                    Smu smu = (Smu)seq[i];
                    lstSmu.Add(smu);

                    // The number is the position in the full sorted sequence plus one, not in the
                    // filtered list, so masked units leave gaps: with three units and the second
                    // masked, the kept ones get numbers 1 and 3.
                    SmuDescriptor dsc = smu.CreateDescriptor(i+1);
                    map[dsc] = smu;
                    smuDescriptors.Add(dsc);
                }
            }

			smus = (Smu[])lstSmu.ToArray(typeof(Smu));
        }

        public static bool UseNullSmus
        {
            get { return useNullSmus; }
            set { useNullSmus = value; }
        }

        private void InitNullSmuDescriptorsAndNullSmus()
        {
            nullSmuDescriptors = new SmuDescriptorSet();
            if (useNullSmus)
            {

                // Sized from smus, which is why InitSmuDescriptorsAndSmus must have run first.
                nullSmus = new NullSmu[smus.Length];
                for (int i = 0; i < nullSmus.Length; i++)
                {
                    // The enumeration is indexed by i, so it must supply at least as many slots as
                    // there are real SMUs.
                    ModuleSlot destSlot = ModuleSlot.NullEnumerate()[i];
                    Channel smuChannel = smus[i].Channel;
                    // The null channel keeps the real SMU's frame index and slot number but takes
                    // the enumerated destination slot.
                    Channel nullSmuChannel = new ChannelWithFrame(smuChannel.FrameIndex, smuChannel.SlotNumber, destSlot);
                    NullSmu nullSmu = new NullSmu(nullSmuChannel);
                    // Null SMU descriptors are numbered from 1 in their own sequence, with no
                    // gaps.
                    SmuDescriptor dsc = nullSmu.CreateDescriptor(i + 1);
                    map[dsc] = nullSmu;
                    nullSmuDescriptors.Add(dsc);
                    nullSmus[i] = nullSmu;
                }
            }
            else
            {
                // An empty array rather than null lets InitUnits copy it without a check.
                nullSmus = new NullSmu[0];
            }
        }

        private void InitDescriptors()
        {
            int l = 0;
            l += smuDescriptors.Count;
            l += nullSmuDescriptors.Count;

            ResourceDescriptor[] arr = new ResourceDescriptor[l];
            int index = 0;
            // Real SMU descriptors fill the first part of the array and null ones follow, matching
            // the order InitUnits uses.
            System.Array.Copy(smuDescriptors.ToArray(), 0, arr, index, smuDescriptors.Count);
            index += smuDescriptors.Count;
            System.Array.Copy(nullSmuDescriptors.ToArray(), 0, arr, index, nullSmuDescriptors.Count);
            index += nullSmuDescriptors.Count;

            resourceDescriptors = new ResourceDescriptorSet(arr);
        }

        private void InitUnits()
        {
            int l = 0;
            l += smus.Length;
            l += nullSmus.Length;

            units = new ChannelUnit[l];
            int index = 0;
            // Same order as InitDescriptors, so units and resourceDescriptors line up by index.
            System.Array.Copy(smus, 0, units, index, smus.Length);
            index += smus.Length;
            System.Array.Copy(nullSmus, 0, units, index, nullSmus.Length);
            index += nullSmus.Length;       
        }
    }
}
