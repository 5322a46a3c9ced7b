/*
 * Base class for instrument setups. It holds the context used to reach the control units, turns
 * the units' error queues into exceptions and waits on operation-complete queries. Static state is
 * shared across all instances: a global default context, the translator-set lookup, the digital
 * output word, and the list of high-voltage ports that drives the lamp. Subclasses get a context
 * at construction or later through Preset, and they implement SetUp against it.
 */
using System;
using Agilent.B1500.InterOpModels;
using Agilent.B1500.Instrumentation;
using Agilent.B1500.ObjectModels;
using Ag2900ASetupService = Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.ServiceInterface;
using GenericService = Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;
using Spa = Agilent.B1500.Instrumentation.Models.Spa.Primitives;
using SpaSetupService = Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Spa2900A = Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives;
using Intrinsics2900a = Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;
using B2900 = Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
    public abstract class Setup : VolatileObject, Spa::ISetup
    {
        #region Field storages
        /// <summary>
        /// Value passed to InterlockOpenException when code 331 is reported.
        /// </summary>
        protected const double HIGH_VOLTAGE = 42.0;

        public const int DefaultOpcQueryTimeout = 10000;
        public const int DefaultErrorQueryTimeout = 10000;

        /// <summary>
        /// Default context for setups built with the parameterless constructor. It is read at
        /// construction time, so PresetGlobal affects only setups created afterwards.
        /// </summary>
        private static ISetupContext globalContext = new NullSetupContext();
        /// <summary>
        /// Never null, because SetTranslatorSetQuery maps null back to the fallback, which returns
        /// a new DefaultParameterTranslatorSet on each call.
        /// </summary>
        private static TranslatorSetQuery queryTranslatorSet = TranslatorSetQueryFallback;

        private ISetupContext context;

        /// <summary>
        /// One digital output word shared by all setups. The high-voltage lamp bit and the trigger
        /// bit are both written through it.
        /// </summary>
        private static Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SourDigData sdd = new Intrinsics2900a.SourDigData();
        /// <summary>
        /// Shared set of ports marked high voltage, with at most one per slot; its count decides
        /// the lamp state.
        /// </summary>
        private static ChannelUnitPortCollection highVoltagePorts = new ChannelUnitPortCollection();
        #endregion

        #region Global Settings
        public delegate Spa::IParameterTranslatorSet TranslatorSetQuery(string model);

        public delegate void ExecFunc();

        public static ISetupContext PresetGlobal(ISetupContext context)
        {
            return globalContext = Verify.NotNull(context);
        }

        public static Spa::IParameterTranslatorSet GetTranslatorSetFrom(string model)
        {
            return queryTranslatorSet(model);
        }

        public static void SetTranslatorSetQuery(TranslatorSetQuery query)
        {
            queryTranslatorSet = query == null ? TranslatorSetQueryFallback : query;
        }
        #endregion

        #region Constructor, Cloner
        protected Setup()
            : this(globalContext)
        {
        }

        protected Setup(ISetupContext context)
        {
            this.context = Verify.NotNull(context);
        }

        protected Setup(Setup x)
        {
            // The copy shares the source's context object rather than cloning it.
            this.context = x.context;
        }
        #endregion

        #region Properties
        public static ISetupContext GlobalContext
        {
            get
            {
                return globalContext;
            }
        }

        protected ISetupContext Context
        {
            get
            {
                return context;
            }
        }

        protected GenericService.IResourceDescriptorSet ResDscrsInCtxt
        {
            get 
            { 
                return context.Configuration.Map.ResourceDescriptors; 
            }
        }

        protected SpaSetupService.ISmuDescriptorSet SmuDscrsInCtxt
        {
            get 
            { 
                return context.Configuration.Map.SmuDescriptors; 
            }
        }
        #endregion

        #region Methods
        public abstract void SetUp();

        /// <summary>
        /// 強制的にコンテキストをセットします．
        /// <para>NullSetupContext のままSetup.SetUp()を呼ぶと，</para>
        /// <para>NullReferenceExceptionが発生するため</para>
        /// </summary>
        public virtual void Preset(ISetupContext context)
        {
            // SetupSequence.Preset calls this on each contained setup, so a whole sequence can be
            // switched to a new context at once.
            this.context = Verify.NotNull(context);
        }

        /// <summary>
        /// Cuio.LockContext()で，一連の動作をロックしてアトミックに実行する．
        /// <para>引数が済むまで，ロックがかかる</para>
        /// </summary>
        public void ExecWithCuioLockContext(int frameID, ExecFunc func)
        {
            // The using block releases the lock even when func throws.
            using (this.context.Cuios[frameID].LockContext())
            {
                func.Invoke();
            }
        }

        /// <summary>
        /// 重いコマンド（コンパイルなど）の処理完了を待つメソッド
        /// </summary>
        public virtual void WaitForCompletion()
        {
            this.WaitForCompletion(DefaultOpcQueryTimeout);
        }

        public void WaitForCompletion(int timeout)
        {
            // Buffers are cleared before querying, so stale input is not read as the reply.
            Context.Cuios.ClearAllBuffers();

            foreach (IControlUnitIO io in Context.Cuios)
            {
                // Each control unit is asked in turn and its reply parsed, so the call returns
                // only after every unit has answered.
                Intrinsics2900a.OpcQR.Parse(io.QueryAsString(new Intrinsics2900a.OpcQ(), timeout));
            }
        }

        /// <summary>
        /// Error をクリアし，検出されたエラータイプへ例外を詰めて返す．
        /// </summary>
        public virtual void ThrowOnError()
        {
            this.ThrowOnError(DefaultErrorQueryTimeout);
        }

        public void ThrowOnError(int timeout)
        {
            Context.Cuios.ClearAllBuffers();
            this.ThrowOnErrorNoClearBuffer(timeout);
        }

        public void ThrowOnErrorNoClearBuffer()
        {
            this.ThrowOnErrorNoClearBuffer(DefaultErrorQueryTimeout);
        }

        public void ThrowOnErrorNoClearBuffer(int timeout)
        {
            try
            {
                Intrinsics2900a.SystErrQR reply;
                // The first unit reporting a non-zero code raises its exception, and units after
                // it are not queried.
                foreach (IControlUnitIO io in Context.Cuios)
                {
                    reply = Intrinsics2900a.SystErrQR.Parse(io.QueryCsvAsStringArray(new Intrinsics2900a.SystErrQ(), timeout));
                    if (reply.Code != 0)
                    {
                        ThrowSetupException(reply.Code, reply.Message, this.context);
                        break;
                    }
                }
            }
            finally
            {
                // Error はいかなる場合もクリアしなくてはならない．タイムアウトも含めて．
                Context.Cuios.ClearAllErrors();
            }
        }
        
        /// <summary>
        /// NOTE:Workaroundとして暫定的に導入されたメソッド、エラーキューはクリアせず、検出されたエラータイプへ例外を詰めて返す．
        /// </summary>
        public void ThrowOnErrorNoClear()
        {
            // Delegates to the static overload with no mask and DefaultOpcQueryTimeout.
            ThrowOnError(context);
        }

        /// <summary>
        /// Error をクリアし，検出されたエラータイプへ例外を詰めて返す．
        /// </summary>
        public static void ThrowOnError(ISetupContext context)
        {
            ThrowOnError(context, null);
        }

        /// <summary>
        /// Error をクリアし，検出されたエラータイプへ例外を詰めて返す．
        /// </summary>
        public static void ThrowOnError(ISetupContext context, params Intrinsics2900a.ErrorCode[] mask)
        {
            // The mask-only overloads funnel here, using DefaultOpcQueryTimeout as the wait for
            // each unit.
            ThrowOnError(context, Setup.DefaultOpcQueryTimeout, mask);
        }

        /// <summary>
        /// Error をクリアし，検出されたエラータイプへ例外を詰めて返す．
        /// </summary>
        public static void ThrowOnError(ISetupContext context, int timeout, Intrinsics2900a.ErrorCode[] mask)
        {
            Throw.ForNull(context);

            // Unlike the instance overloads, this path does not clear the error queues afterwards.
            context.Cuios.ClearAllBuffers();

            Intrinsics2900a.SystErrQR reply;
            foreach (IControlUnitIO io in context.Cuios)
            {
                reply = Intrinsics2900a.SystErrQR.Parse(io.QueryCsvAsStringArray(new Intrinsics2900a.SystErrQ(), timeout));
                if (reply.Code != 0)
                {
                    bool masked = false;
                    // Codes listed in mask are ignored, and null entries in the mask are skipped.
                    // Example: when a mask entry's Number equals the reply's code, masked becomes
                    // true and no exception is thrown for that unit.
                    if (mask != null)
                    {
                        foreach (Intrinsics2900a.ErrorCode mCode in mask)
                        {
                            if (mCode != null)
                            {
                                int errCode;
                                errCode = mCode.Number;
                                if (errCode == reply.Code) masked = true;
                            }
                        }
                    }
                    if (!masked) ThrowSetupException(reply.Code, reply.Message, context);
                }
            }
        }
        #endregion

        #region Protected Members
        #region Methods
        protected GenericService.ResourceDescriptor GetResDscrInCtxt(int index)
        {
            return context.Configuration.Map.GetResourceDescriptor(index);
        }

        protected Ag2900ASetupService.SmuDescriptor GetSmuDscrInCtxt(int index)
        {
            return context.Configuration.Map.GetSmuDescriptor(index);
        }

        protected ChannelUnit MapInCtxt(GenericService.IResourceDescriptor descriptor)
        {
            return context.Configuration.Map[descriptor];
        }

        protected Smu MapInCtxt(SpaSetupService.ISmuDescriptor descriptor)
        {
            return context.Configuration.Map[descriptor];
        }

        protected Smu SecureSmu(SpaSetupService.ISmuDescriptor descriptor)
        {
            try
            {
                return this.MapInCtxt(descriptor);
            }
            catch (ArgumentOutOfRangeException)
            {
                // When the map throws ArgumentOutOfRangeException because it has no entry for the
                // descriptor, a new unmapped Smu matching the qualifier type is returned instead.
                return Setup.CreateSmu(descriptor.Qualifier);
            }
        }

        public static Smu CreateSmu(SpaSetupService.ISmuQualifier qualifier)
        {
            if (qualifier is Ag2900ASetupService.HpSmuQualifier)
            {
                return new HpSmu();
            }
            else if (qualifier is Ag2900ASetupService.Hp2910SmuQualifier)
            {
                return new Hp2910Smu();
            }
            else if (qualifier is Ag2900ASetupService.VirtualSmuQualifier)
            {
                return new VirtualSmu();
            }
            else if (qualifier is Ag2900ASetupService.NullSmuQualifier)
            {
                return new NullSmu();
            }
            else
            {
                // Qualifiers of any other type, including null, are rejected.
                throw new ArgumentException();
            }
        }

        protected string QueryErrorNotes(Intrinsics2900a.Slot slot, int timeout)
        {
            string notes = string.Empty;
            // Slot numbers pack frame and channel as frame * 100 + channel. For example, 203 gives
            // frame 2 and searches messages for '; Channel3'.
            int fno = slot.Number / 100;
            int cno = slot.Number % 100;

            string lookFor = "; Channel" + cno.ToString();
            // Reads the error queue entry by entry until it reports code 0, keeping only messages
            // that name this channel. Entries for other channels are consumed and dropped.
            while (true)
            {
                Context.Cuios[fno].Write(new Intrinsics2900a.SystErrQ());
                Intrinsics2900a.SystErrQR reply = Intrinsics2900a.SystErrQR.Parse(Context.Cuios[fno].ReadCsvAsStringArray(timeout));
                if (reply.Code == 0) break;
                else if (reply.Message.Contains(lookFor)) notes += ComposeErrorNote(reply.Code, reply.Message);
            }

            return notes;
        }
        #endregion
        #endregion

        #region Private Members
        #region Methods
        private static void ThrowSetupException(int code, string message, ISetupContext context)
        {
            // A negative code asks the control unit for a pseudo timeout exception, which is
            // wrapped into GenericSetupException with this code and message. If no timeout
            // exception comes back, the switch below still throws the generic exception.
            if (code < 0) // error thrown by Agilent.B1500.Bus.TimeoutException
            {
                try
                {
                    context.Cuio.ThrowPseudoTimeoutException();
                }
                catch (Bus.ServiceInterface.TimeoutException ex)
                {
                    throw new SpaSetupService.GenericSetupException(
                        code, message, ex);
                }
            }

            switch (code)
            {
                case 0:
                    break;  // No Error
                // Code 331 is reported as InterlockOpenException carrying HIGH_VOLTAGE, and every
                // other non-zero code becomes GenericSetupException.
                case 331:
                    throw new Ag2900ASetupService.InterlockOpenException(
                        Setup.HIGH_VOLTAGE);
                default:
                    throw new SpaSetupService.GenericSetupException(
                        code, message);
            }
        }

        private static string ComposeErrorNote(int code, string message)
        {
            // Example: code 5 and message 'x' give '(5) x; ', so notes for several errors join end
            // to end.
            return "(" + code.ToString() + ") " + message + "; ";
        }

        private static Spa::IParameterTranslatorSet TranslatorSetQueryFallback(string model)
        {
            return new DefaultParameterTranslatorSet();
        }
        #endregion
        #endregion


        // === IVデータ取得時のHV Portチェック用関数========================================================
        #region High Voltage Port check functions
        // High Voltage Port情報の更新
        protected void UpdateHighVoltagePort(ChannelUnitPort p, bool isHighVoltage)
        {
            if (isHighVoltage == true)
            {
                addHighVoltagePort(p);  // High Voltage Port ON
            }
            else
            {
                deleteHighVoltagePort(p);   // High Voltage Port OFF
            }
        }

        // High Voltage Portの追加
        private void addHighVoltagePort(ChannelUnitPort p)
        {
            bool isExist = false;

            // Ports are matched by slot with ==, so a second port on an already recorded slot is
            // not added.
            foreach (ChannelUnitPort cup in highVoltagePorts)
            {
                if (cup.Channel.Slot == p.Channel.Slot)
                {
                    isExist = true;
                    break;
                }
            }

            if (isExist == false)
            {
                highVoltagePorts.Add(p);
            }
        }

        // High Voltage Portの削除
        private void deleteHighVoltagePort(ChannelUnitPort p)
        {
            // Only the first port with the same slot is removed, and the loop stops right after
            // changing the collection it enumerates.
            foreach (ChannelUnitPort cup in highVoltagePorts)
            {
                if (cup.Channel.Slot == p.Channel.Slot)
                {
                    highVoltagePorts.Remove(cup);
                    break;
                }
            }
        }

        // High Voltageランプ点灯指示
        protected void UpdateHighVoltageLamp()
        {
            var messageCommand = new Intrinsics2900a.SourDigExtFuncDio(14);
            context.Cuio.Write(messageCommand);
            // Assignment replaces the whole shared word. Bit 13 (value 8192) is set while any
            // high-voltage port is recorded, and every other bit, including the trigger bit,
            // becomes 0.
            sdd.Data = (highVoltagePorts.Count == 0 ? 0 : 1) << 13;
            context.Cuio.Write(sdd);
        }
        #endregion

        #region TestTrigger関連
        #region Methods
        public void AssertDioTrigger()
        {
            // Waits 500 ms, then drives bit 0 of the shared word low, high and low again, writing
            // each state. The other bits keep their current values while this single pulse goes
            // out.
            System.Threading.Thread.Sleep(500);

            sdd.Data &= ~0x01;
            context.Cuio.Write(sdd);
            sdd.Data |= 0x01;
            context.Cuio.Write(sdd);
            sdd.Data &= ~0x01;
            context.Cuio.Write(sdd);
        }

        public double GetMinPriod(Intrinsics2900a.Channel ch)
        {
            // Sends TrigTranTimMinQ to the unit of the channel's frame and returns the parsed
            // MinPeriod.
            Intrinsics2900a.TrigTranTimMinQR reply = Intrinsics2900a.TrigTranTimMinQR.Parse(context.Cuios[ch.FrameIndex].QueryAsString(new Intrinsics2900a.TrigTranTimMinQ(), DefaultOpcQueryTimeout));
            return (double)reply.MinPeriod;
        }
        #endregion
        #endregion
    }
}
