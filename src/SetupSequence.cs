/*
 * Ordered, editable list of Setup objects used as the base of typed sequences such as
 * BiasSetupSequence, which add typed creation and lookup on top. The list and the context live
 * here. Entries are held in an ArrayList, and the context starts as a NullSetupContext until
 * Preset replaces it and passes it to each entry. Cloning copies each entry through its own Clone
 * but keeps the same context.
 */
using System;
using System.Collections;
using Agilent.B1500.InterOpModels;
using Agilent.B1500.Instrumentation;
using Ag2900ASetupService = Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.ServiceInterface;
using Spa = Agilent.B1500.Instrumentation.Models.Spa.Primitives;
using SpaSetupService = Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Spa2900A = Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
    public abstract class SetupSequence : AutoMarshalByRefObject, ICloneable
    {
        #region Constructor
        protected SetupSequence()
        {
            this.setups = new ArrayList();
            this.context = new NullSetupContext();
        }

        protected SetupSequence(Setup[] setups)
        {
            // Items are copied into a new list, so later changes to the caller's array do not
            // affect the sequence.
            this.setups = new ArrayList(setups);
            this.context = new NullSetupContext();
        }

        protected SetupSequence(SetupSequence x)
        {
            this.setups = new ArrayList(x.CloneSetups());
            this.context = x.context;
        }
        #endregion

        #region Properties
        public int Count
        {
            get 
            { 
                return this.setups.Count; 
            }
        }

        protected ISetupContext Context
        {
            get
            {
                return this.context;
            }
        }

        public Setup this[int index]
        {
            get
            {
                return (Setup)this.setups[index];
            }
        }
        #endregion
        
        #region Methods
        public void Preset(ISetupContext context)
        {
            this.context = Verify.NotNull(context);
            foreach (Setup s in this.setups)
            {
                s.Preset(this.context);
            }
        }

        #region Member Actions
        public int IndexOf(Setup setup)
        {
            return this.setups.IndexOf(setup);
        }

        public int IndexOf(IPredicate predicate)
        {
            Throw.ForNull(predicate);

            for (int i = 0; i < this.setups.Count; i++)
            {
                // Returns the first matching index, or -1 when none match or the list is empty.
                if (predicate.Test((Setup)this.setups[i])) return i;
            }

            return -1;
        }

        public void Sort(IComparer comparer)
        {
            // A null comparer makes ArrayList fall back to each entry's IComparable
            // implementation.
            this.setups.Sort(comparer);
        }

        public int Move(Setup setup, int step)
        {
            int index = this.setups.IndexOf(setup);
            // An unknown setup is rejected before CirculateIndex runs, so the modulo never sees an
            // empty list.
            if (index < 0) throw new ArgumentException();

            // Steps wrap around the list. With 4 entries, index 3 and step 2 give 5 % 4 = 1, and
            // index 0 with step -1 gives -1, which maps to 3. The result is used after removal, so
            // the largest value, Count - 1, inserts at the end.
            int newIndex = this.CirculateIndex(index + step);
            object obj = this.setups[index];
            this.setups.RemoveAt(index);
            this.setups.Insert(newIndex, obj);
            return newIndex;
        }

        public void Move(int from, int to)
        {
            if (from < 0 || from >= this.setups.Count ||
                to < 0 || to >= this.setups.Count)
            {
                throw new ArgumentOutOfRangeException();
            }

            object obj = this.setups[from];
            this.setups.RemoveAt(from);
            // Because the item is removed first, to is an index in the shortened list; a to equal
            // to Count - 1 puts the item last.
            this.setups.Insert(to, obj);
        }

        public void Remove(Setup setup)
        {
            this.setups.Remove(setup);
        }

        public void RemoveAt(int index)
        {
            this.setups.RemoveAt(index);
        }

        public void RemoveRange(int index, int count)
        {
            this.setups.RemoveRange(index, count);
        }

        public void Clear()
        {
            this.setups.Clear();
        }

        protected void Insert(int index, Setup setup)
        {
            Throw.ForNull(setup);
            this.setups.Insert(index, setup);
        }

        protected void Add(Setup setup)
        {
            Throw.ForNull(setup);
            this.setups.Add(setup);
        }

        protected void AddRange(Setup[] array)
        {
            Throw.ForNullItem(array);
            this.setups.AddRange(array);
        }

        protected Array ToArray(Type type)
        {
            return this.setups.ToArray(type);
        }

        public abstract object Clone();

        private Setup[] CloneSetups()
        {
            Setup[] setups = new Setup[this.setups.Count];
            for (int i = 0; i < setups.Length; i++)
            {
                // Each entry's Clone decides how deep the copy goes; AdcSetup, for example, also
                // clones its inner ADC setup.
                setups[i] = (Setup)(this.setups[i] as Setup).Clone();
            }
            return setups;
        }

        private int CirculateIndex(int index)
        {
            // C# % keeps the sign of the dividend, so a negative result is shifted up by Count.
            index %= this.setups.Count;
            if (index >= 0) return index;
            else return this.setups.Count + index;
        }
        #endregion

        #region Nested Types
        public interface IPredicate
        {
            bool Test(Setup x);
        }
        #endregion
        #endregion

        #region Field
        private ArrayList setups;
        private ISetupContext context;
        #endregion
    }
}
