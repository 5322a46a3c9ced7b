/*
 * Models the unit configuration of a control unit: the main frame, per-slot UntQR records, the two
 * SMU collections those records fill, and a list of masked slots. Records come from a parsed
 * string array, from an emulated response built from a model name, or from frames appended one at
 * a time. Each path hands every channel of a slot to the collections in turn, and the first
 * collection whose Collect accepts the channel keeps it. The resource map, the mask-free map and
 * the port map are built lazily from the collections and cached. Changes to records, masks or the
 * null-SMU setting reset these caches so they rebuild on the next read.
 */
using System;
using System.Xml.Serialization;
using System.Collections;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
	// <summary> B1500 のコントロールユニット構成
	// </summary>
	[XmlRoot("UnitConfiguration", Namespace="Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives")]
	public class UnitConfiguration: ICloneable
	{	
		/// <summary>
		/// Holds the per-slot query records in slot order. It stays null until a configuration is
		/// set or a frame is appended.
		/// </summary>
		private UntQR[] slots;
		private MainFrame mainFrame;
		private HpSmuCollection hpSmus;
		private Hp2910SmuCollection hp2910Smus;
		/// <summary>
		/// Lists the slots left out of Map but not out of MasklessMap. Mask keeps the list free of
		/// duplicates.
		/// </summary>
		private ArrayList slotMask;	// <- Slot のコレクション
		/// <summary>
		/// These are lazy caches: null means the cache is rebuilt on its next access.
		/// </summary>
		private ResourceMap map;
		private ResourceMap masklessMap;
		private ChannelUnitPortMap ports;
		/// <summary>
		/// Counts runs of consecutive records with the same frame number. Only Update recomputes
		/// it.
		/// </summary>
		private int numberOfFrames;

		public UnitConfiguration(): this(new MainFrame())
		{
		}

		// <summary> 主フレームのモデルから構成を設定する
		// </summary>
		public UnitConfiguration(MainFrame mainframe, IControlUnitIO cuio): this(Verify.NotNull(mainframe))
		{
			Verify.NotNull(cuio);
			// Frame-0 records are emulated from the main frame's model name and fed to the
			// collections. The cuio argument is only checked for null.
			Collect((slots = GetUntQRs(0, mainframe.Model)));
		}

		// <summary> モーダルな構成であることを想定して構成を設定する
		// </summary>
		public UnitConfiguration(MainFrame mainFrame)
		{
			// Starts with empty collections, no masks and no records. All caches are empty, so the
			// first access builds them.
			this.mainFrame = mainFrame;
			this.hpSmus    = new HpSmuCollection();
			this.hp2910Smus = new Hp2910SmuCollection();
			this.slotMask  = new ArrayList();
			map            = null;
			masklessMap    = null;
			ports          = null;
		}

		// <summary> クローン
		// </summary>
		protected UnitConfiguration(UnitConfiguration x)
		{
			this.mainFrame = x.mainFrame;
			this.hpSmus = (HpSmuCollection) x.hpSmus.Clone();
			this.hp2910Smus = (Hp2910SmuCollection) x.hp2910Smus.Clone();
			// The slot array is copied shallowly, and the collections are cloned. The caches start
			// empty, so the clone builds its own maps from its own collections.
			this.slots = x.slots == null ? null : (UntQR[]) x.slots.Clone();
			this.numberOfFrames = x.numberOfFrames;
			this.slotMask  = new ArrayList(x.slotMask);
			map            = null;
			masklessMap    = null;
			ports          = null;
		}

		[XmlIgnore]
		public bool UseNullSmus
		{
			set
			{
				// ResourceMap.UseNullSmus is static, so this value applies to every configuration,
				// yet only this instance's map caches are cleared here.
				ResourceMap.UseNullSmus = value;
				ClearMap();
				ClearMasklessMap();
			}
		}

		// <summary> CU の現構成からリソースマップを取得する
		// </summary>
		[XmlIgnore]
		public ResourceMap Map
		{
			get
			{
				return GetMap();
			}
		}

		// <summary> マスク機能を使わないリソースマップを取得する
		// </summary>
		[XmlIgnore]
		public ResourceMap MasklessMap
		{
			get
			{
				return GetMasklessMap();
			}
		}
		// <summary> すべてのユニットリソースが割り当てられたポートの配列を取得する。
		// </summary>
		[XmlIgnore]
		public ChannelUnitPortMap Ports
		{ 
			get
			{
				return GetPorts();
			}
		}

		[XmlIgnore]
		public MainFrame MainFrame
		{
			get
			{
				return mainFrame;
			}
		}

		[XmlIgnore]
		public HpSmuCollection HpSmus
		{
			get
			{
				return hpSmus;
			}
		}

		[XmlIgnore]
		public Hp2910SmuCollection Hp2910Smus
		{
			get
			{
				return hp2910Smus;
			}
		}

		public string[] SlotConfiguration
		{
			get
			{
				if(this.slots != null){
					// Turns the records back into response strings, so the XML form stores the
					// slot layout rather than the collections.
					return UntQR.ComposeResponse(slots);
				}
				return null;
			}
			set
			{
				SetSlotConfiguration(value);
			}
		}

		public object Clone()
		{
			return new UnitConfiguration(this);
		}

		// <summary> コントロールユニットのフレーム数を取得する
		// </summary>
		public int NumberOfFrames
		{
			get
			{
				return numberOfFrames;
			}
		}

		// <summary> コントロールユニットの主フレームに搭載されている測定器名を取得する
		// </summary>
		public string GetFirstUnitName()
		{
			// Returns the model of the first record whose frame parses to 0, or an empty string if
			// there is none. Int32.Parse throws on a frame that is not an integer.
			string name = "";
			foreach (UntQR qr in slots){
				if(Int32.Parse(qr.Frame) == 0){
					name = qr.Model;
					break;
				}
			}
			return name;
		}

		// <summary> 指定の測定器名情報を再構成する
		// スロット構成の情報は変わらない
		// </summary>
		public UnitConfiguration Update(string firstUnitName)
		{
			// The slot records are kept as they are. Only the main frame is rebuilt from the name,
			// using a NullControlUnitIO.
			return Update(new MainFrame(firstUnitName, new NullControlUnitIO()));
		}

		// <summary> 指定の構成を再構成する
		// </summary>
		public UnitConfiguration Update(MainFrame mainFrame)
		{
			IChannelUnitCollectable[] concretes = EnumerateConcretes();
			ModuleSlot[] slots = {ModuleSlot.Slot1, ModuleSlot.Slot2};

			// A null argument falls back to a default main frame.
			this.mainFrame = mainFrame == null ? new MainFrame():mainFrame;
			ModuleSlot.Clear();

			// Because lastFrame starts at -1, the first record always counts as a new frame.
			int lastFrame = -1;
			int firstSlot = 1;
			numberOfFrames = 0;

			foreach(IChannelUnitCollectable concrete in concretes){
				// The collections are emptied first so the records below are not collected twice.
				concrete.ClearUnits();
			}

			foreach(UntQR qr in this.slots){
				int frame = Int32.Parse(qr.Frame);
				// A new frame number resets firstSlot to 0, so the first record of each frame goes
				// to Slot1 and the next to Slot2. For example, frames 0, 0, 1 give Slot1 and Slot2
				// in frame 0, then Slot1 in frame 1, with numberOfFrames equal to 2.
				if(lastFrame != frame){
					numberOfFrames++;
					lastFrame = frame;
					firstSlot = 0;
				}
				foreach(Channel ch in Channel.FromSlot(lastFrame, slots[firstSlot])){
					foreach(IChannelUnitCollectable concrete in concretes){
						// The first collection that accepts the channel keeps it, and the rest are
						// skipped.
						if(concrete.Collect(ch, qr)){
							break;
						}
					}
				}
				firstSlot++;
			}

			// 再構成された CHU の情報からリソースマップを再構成する
			ClearMasklessMap();
			ClearMap();
			ClearPorts(); // <- 再生成させます

			return this;
		}

		// <summary> CU が有するコントロールユニットを取得する
		// 出現順
		// </summary>
		public ChannelUnit[] GetChannelUnits()
		{
			return GetMap().GetChannelUnits();
		}

		// <summary> CU が有する測定器を取得する
		// スロット順
		// </summary>
		public Smu[] GetSmus()
		{
			return GetMap().GetSmus();
		}
		
		/// <summary> 指定の測定器情報と一致する測定器を CU から検索し返す
		/// </summary>
		public ChannelUnit Find(ChannelUnit target, IComparer comparer)
		{	
			Verify.NotNull(comparer);

			// Searches Map, which is built with the slot mask, and returns the first unit the
			// comparer reports as equal to target. Null is returned if there is none.
			ChannelUnit[] units = GetMap().GetChannelUnits();
			foreach(ChannelUnit unit in units){
				if(comparer.Compare(unit, target) == 0){
					return unit;
				}
			}
			return null;
		}

		public void Mask(Slot slot)
		{
			// The caches are cleared only when the mask list actually changes. MasklessMap ignores
			// masks, so it is left alone.
			if(slotMask.IndexOf(slot) < 0){ // 重複を許さない
				slotMask.Add(slot);
				ClearMap();
				ClearPorts();
			}
		}

		public void Unmask(Slot slot)
		{
			int index;
			// Mirrors Mask: only a real removal clears Map and Ports.
			if((index = slotMask.IndexOf(slot)) >= 0){ // 存在しないマスクの解除を許さない
				slotMask.RemoveAt(index);
				ClearMap();
				ClearPorts();
			}
		}

		private void SetSlotConfiguration(string[] value)
		{
			// A null value only clears the records: nothing is collected and no cache is touched.
			if(value == null){
				slots = null;
				return;
			}
			// The parsed records are stored and then collected as frame 0, and the caches are
			// dropped so they rebuild from the new units.
			Collect(slots = UntQR.Parse(value));
			ClearMasklessMap();
			ClearMap();
			ClearPorts(); // 同上
		}

		private IChannelUnitCollectable[] EnumerateConcretes()
		{
			// Order matters here: the HP SMU collection gets the first chance at each channel,
			// ahead of the 2910-type collection.
			IChannelUnitCollectable[] concretes = {
				hpSmus, hp2910Smus
			};
			return concretes;
		}

		// <summary> ポートのグループを取得する
		// </summary>
		private ChannelUnitPortMap GetPorts()
		{
			// Ports is built on first read from the current Map and cached until ClearPorts runs.
			return ports != null ? ports:(ports = CreatePorts());
		}

		// <summary> ポートのグループを作る
		// </summary>
		private ChannelUnitPortMap CreatePorts()
		{
			ChannelUnitPortMap map = new ChannelUnitPortMap();
			ChannelUnit[] units = GetMap().GetChannelUnits();
			foreach(ChannelUnit unit in units){
				// Each unit is wrapped according to its concrete type. Both SMU kinds get an
				// SmuPort, null SMUs get a NullSmuPort, and any other unit gets a generic
				// ChannelUnitPort.
				if(unit is HpSmu){
					map.Add(new SmuPort(unit as HpSmu));
				}
				else if(unit is Hp2910Smu){
					map.Add(new SmuPort(unit as Hp2910Smu));
				}
				else if(unit is NullSmu){
					map.Add(new NullSmuPort(unit as NullSmu));
				}
				else{
					map.Add(new ChannelUnitPort(unit));
				}
			}
			return map;
		}

		private void ClearPorts()
		{
			ports = null;
		}

		// <summary> コントロールユニットのフレーム情報を受けて、構成ユニットの情報を取得する
		// </summary>
		private void Collect(UntQR[] untQRs)
		{
			IChannelUnitCollectable[] concretes = EnumerateConcretes();
			ModuleSlot[] slots = { ModuleSlot.Slot1, ModuleSlot.Slot2 };

			// Every record is treated as frame 0, and only the first two records are used, mapped
			// to Slot1 and Slot2. Any further records are ignored.
			for(int i = 0; i < untQRs.Length && i < slots.Length; i++){
				foreach(Channel ch in Channel.FromSlot(0, slots[i])){
					foreach(IChannelUnitCollectable concrete in concretes){
						if(concrete.Collect(ch, untQRs[i])){
							break;
						}
					}
				}
			}
		}

		public void AppendConfiguration(int frameIndex, string model, IControlUnitIO cuio)
		{
			Verify.NotNull(cuio);
			UntQR[] untQRs;
			// The records for this frame are emulated from the model name, just as in the
			// mainframe constructor, but at the given frameIndex.
			untQRs = GetUntQRs(frameIndex, model);

			IChannelUnitCollectable[] concretes = EnumerateConcretes();
			ModuleSlot[] slots = {ModuleSlot.Slot1, ModuleSlot.Slot2};

			for(int i = 0; i < untQRs.Length && i < slots.Length; i++){
				bool accepted = false;
				foreach(Channel ch in Channel.FromSlot(frameIndex, slots[i])){
					foreach(IChannelUnitCollectable concrete in concretes){
						if(concrete.Collect(ch, untQRs[i])){
							accepted = true;
							break;
						}
					}
				}
				// Slots grow by one for each slot that has an accepted channel.
				if(accepted){
					int count = this.slots == null ? 1 : this.slots.Length + 1;
					// Array.Resize on a null array creates a new one, so the first append gives a
					// length of 1.
					Array.Resize(ref this.slots, count);
					this.slots[count - 1] = untQRs[i];
				}
			}

			ClearMasklessMap();
			ClearMap();
			ClearPorts();
		}

		// <summary> ユニット情報からリソースマップを取得する
		// </summary>
		private ResourceMap GetMap()
		{
			return map != null ? map:(map = CreateMap());
		}

		// <summary> ユニット情報からリソースマップを消去する
		// </summary>
		private void ClearMap()
		{
			this.map = null;
		}

		/// <summary> ユニット情報からリソースマップを生成する
		/// </summary>
		private ResourceMap CreateMap()
		{
			// Every entry in the mask list was added as a Slot, so the typed ToArray gives the
			// Slot[] that ResourceMap expects.
			return new ResourceMap(this.hpSmus, this.hp2910Smus, slotMask.ToArray(typeof(Slot)) as Slot[]);
		}

		// <summary> ユニット情報からマスク機能を無効にしたリソースマップを取得する
		// </summary>
		private ResourceMap GetMasklessMap()
		{
			return masklessMap != null ? masklessMap:(masklessMap = CreateMasklessMap());
		}

		// <summary> ユニット情報からマスク機能を無効にしたリソースマップを消去する
		// </summary>
		private void ClearMasklessMap()
		{
			this.masklessMap = null;
		}

		/// <summary> ユニット情報からマスク機能を無効にしたリソースマップを生成する
		/// </summary>
		private ResourceMap CreateMasklessMap()
		{
			// An empty mask array gives a map over all collected units.
			return new ResourceMap(this.hpSmus, this.hp2910Smus, new Slot[0]);
		}

		// <summary> 名称からスロット?QR応答を作る機能
		// </summary>
		private static string[] EmulateSlotConfiguration(int frameIndex, string model)
		{
			// Each response entry has the form frame,model,1. One-channel models yield one entry,
			// and two-channel models yield two identical entries: for example, frame 1 with B2902A
			// gives two entries of 1,B2902A,1. Unknown models leave the result null.
			string[] strings = null;
			switch(model){
				case "B2901A":
					strings = new string[]{ frameIndex +","+ model +",1"};
					break;

				case "B2902A":
					strings = new string[]{ frameIndex +","+ model +",1",  frameIndex +","+ model +",1"};
					break;

				case "B2911A":
					strings = new string[]{ frameIndex +","+ model +",1"};
					break;

				case "B2912A":
					strings = new string[]{ frameIndex +","+ model +",1",  frameIndex +","+ model +",1"};
					break;

				case "B2901BL":
					strings = new string[]{ frameIndex +","+ model +",1"};
					break;

				case "B2901B":
					strings = new string[]{ frameIndex +","+ model +",1"};
					break;

				case "B2902B":
					strings = new string[]{ frameIndex +","+ model +",1",  frameIndex +","+ model +",1"};
					break;

				case "B2910BL":
					strings = new string[]{ frameIndex +","+ model +",1"};
					break;

				case "B2911B":
					strings = new string[]{ frameIndex +","+ model +",1"};
					break;

				case "B2912B":
					strings = new string[]{ frameIndex +","+ model +",1",  frameIndex +","+ model +",1"};
					break;

			}
			return strings;
		}

		// <summary> model と指定の位置によるスロットごとの UntQR の情報を作成する
		// </summary>
		private static UntQR[] GetUntQRs(int frameIndex, string model)
		{
			// Converts the emulated response strings into records by the same parsing that
			// SlotConfiguration uses.
			return UntQR.Parse(EmulateSlotConfiguration(frameIndex, model));
		}

		// <summary> model の情報からユニット構成を作る
		// </summary>
		// <param name="model"> 測定器名
		// </param>
		public static UnitConfiguration CreateTelbeToMockUp(string model, IControlUnitIO cuio)
		{
			// Builds through the modal constructor, then SetSlotConfiguration parses the emulated
			// frame-0 response, collects the units and clears the caches.
			UnitConfiguration unitConfig = new UnitConfiguration(new MainFrame(model, cuio));
			unitConfig.SetSlotConfiguration(EmulateSlotConfiguration(0, model));
			return unitConfig;
		}
	}
}
