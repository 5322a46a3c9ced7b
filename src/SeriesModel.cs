/*
 * Defines sweep series kinds as descriptors that are told apart by name alone. Equality, ordering,
 * hashing and ToString all rest on GetName, so two instances with the same name count as equal,
 * and Clone can return the same object. LinearSeries and ExponentialSeries supply static helpers
 * that give the value of one sample point. Decadal10Series fixes the exponential point count at 10
 * per decade. SeriesSet is a list-backed descriptor set whose lookups use that name-based
 * equality.
 */
using System;
using System.Xml.Serialization;

using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Agilent.B1500.InterOpModels;
using Agilent.B1500.DataModels;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
	/// <summary>
	/// Abstract class of series model...
	/// </summary>
    [XmlRoot("Series", Namespace = "Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives")]
    public abstract class Series : AutoMarshalByRefObject, IDescriptor
	{
		protected Series()
		{}

        public string Name
		{
			get { return this.GetName(); }
		}

        public string Description
        {
            get { return this.GetDescription(); }
        }

		public string Tag
		{ get { return null; } }

		/// <summary>
		/// Returning the same instance is enough, because a series has no state beyond its name.
		/// </summary>
		public object Clone()
		{ return this; }

		/// <summary>
		/// A null argument casts without error and sorts this instance after it, giving 1; an
		/// object that is not a Series raises ArgumentException. Names are compared with
		/// string.CompareTo, so "LINEAR" sorts before "LOG10".
		/// </summary>
		public int CompareTo(object obj)
		{
			try
			{
				Series smp = (Series)obj;
				return (smp == null) ? 1 : this.GetName().CompareTo(smp.GetName());
			}
			catch (InvalidCastException)
			{ throw new ArgumentException(); }
		}

		public override bool Equals(object obj)
		{
            // Any exception from CompareTo, such as a non-Series argument, yields false instead of
            // propagating.
            try { return this.CompareTo(obj) == 0; }
            catch { return false; }
		}

		/// <summary>
		/// Hashes the name, matching Equals, so series that compare equal fall in the same
		/// hashtable bucket.
		/// </summary>
		public override int GetHashCode()
		{ return this.GetName().GetHashCode(); }

		public override string ToString()
		{ return this.GetName(); }

		protected abstract string GetName();

        protected virtual string GetDescription()
        { return string.Empty; }
    }

    /// <summary>
    /// 直線掃引模型...
    /// </summary>
    [XmlRoot("LinearSeries", Namespace = "Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives")]
    public class LinearSeries : Series
	{
		public LinearSeries()
		{ }

		/// <summary>
		/// 指定距離間幅１範囲の出力値を取得する。
		/// </summary>
		/// <param name="start">距離始点</param>
		/// <param name="stop">距離終点</param>
		/// <param name="count">標本総数</param>
		/// <param name="index">目的標本番号</param>
		/// <returns>指定距離間幅１範囲合致標本値</returns>
		public static double Sample(double start, double stop, int count, int index)
		{
			// The result is a weighted average of start and stop. With start 0, stop 10, count 5
			// and index 2: abc = 4, so (2·0 + 2·10)/4 = 5. Index 0 gives start, index count-1
			// gives stop, and count 1 divides zero by zero, which gives NaN.
			int abc = count - 1;
			return ((abc - index) * start + index * stop) / abc;
		}

		protected override string GetName()
		{ return "LINEAR"; }
	}

    /// <summary>
    /// 指数掃引模型...
    /// </summary>
    [XmlRoot("ExponentialSeries", Namespace = "Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives")]
    public abstract class ExponentialSeries : Series
	{
		protected ExponentialSeries()
		{}

        #region public methods

        /// <summary>
        /// 指定距離間幅１範囲の出力値を取得する。
        /// </summary>
        /// <param name="start">距離始点</param>
        /// <param name="stop">距離終点</param>
        /// <param name="count">標本総数</param>
        /// <param name="index">目的標本番号</param>
        /// <returns>指定距離間幅１範囲合致標本値</returns>
        public static double Sample(double start, double stop, int count, int index)
        {
            // Start and stop must both be nonzero and of the same sign; otherwise the result is
            // NaN.
            if (start * stop <= 0)
            { return double.NaN; }

            int abc = count - 1;
            // Interpolates geometrically and restores the sign of start. With start 1, stop 100,
            // count 3 and index 1: abc = 2, so 1^0.5 · 100^0.5 = 10; start -1 and stop -100 give
            // -10.
            return Math.Pow(Math.Abs(start), (double)(abc - index) / (double)abc)
                * Math.Pow(Math.Abs(stop), (double)index / (double)abc)
                * Math.Sign(start);
        }

        public abstract int CalcSampleCount(double start, double stop);
        #endregion

        #region public static methods

        /// <summary>
        /// これは、指数掃引設定関数（対数設定関数）で使用されます。
        /// </summary>
        /// <param name="start">距離始点</param>
        /// <param name="stop">距離終点</param>
        /// <param name="stepPerDecade">標本倍率</param>
        /// <returns>指定距離間幅１範囲標本数</returns>
        public static int CalcSampleCount(double start, double stop, int stepPerDecade)
        {
            // A zero bound, opposite signs or fewer than 1 step per decade collapse to a single
            // point.
            if (start * stop <= 0 || stepPerDecade < 1)
            { return 1; }

            start = Math.Abs(start);
            stop = Math.Abs(stop);

            double stt10 = Math.Log10(Math.Min(start, stop));
            double stp10 = Math.Log10(Math.Max(start, stop));
            if (start != stop)
            {
                // The span in decades times the steps per decade, rounded up, plus the first
                // point. From 1 to 100 at 10 per decade: 2 · 10 + 1 = 21. From 0.001 to 0.005:
                // log10(5) ≈ 0.699, so ceil(6.99) + 1 = 8.
                return (int)Math.Ceiling((stp10 - stt10) * stepPerDecade) + 1;
            }
            else
            {
                return 1;
            }
        }
        #endregion
    }

    /// <summary>
    /// One decadal exponential sweep series model.
    /// </summary>
    [XmlRoot("Decadal10Series", Namespace = "Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives")]
    public class Decadal10Series : ExponentialSeries
	{
        #region ctor

        public Decadal10Series()
        { }
        #endregion

        #region public methods

        public override int CalcSampleCount(double start, double stop)
        {
            // Fixes the point density at 10 per decade for the shared static calculation.
            return CalcSampleCount(start, stop, 10);
        }
        #endregion

        #region protected methods

        protected override string GetName()
        { return "LOG10"; }
        #endregion
    }

    /// <summary>
    /// Holds series in insertion order in an untyped list. Contains and IndexOf go through Equals,
    /// so any series with the same name counts as a match.
    /// </summary>
    public class SeriesSet : AutoMarshalByRefObject, Agilent.B1500.DataModels.IDescriptorSet
    {
        private System.Collections.ArrayList items;

        public SeriesSet()
        {
            this.items = new System.Collections.ArrayList();
        }

        public SeriesSet(params Series[] items)
        {
            Throw.ForNullArgs(items);
            // The params array is copied into the list, so later changes to the caller's array do
            // not affect this set.
            this.items = new System.Collections.ArrayList(items);
        }

        protected SeriesSet(SeriesSet x)
        {
            // A shallow copy: the list is new but its Series objects are shared, which is harmless
            // because a series has no state beyond its name.
            this.items = (System.Collections.ArrayList)x.items.Clone();
        }

        public int Count
        {
            get { return this.items.Count; }
        }

        Agilent.B1500.DataModels.IDescriptor Agilent.B1500.DataModels.IDescriptorSet.this[int index]
        {
            get { return this[index]; }
        }

        public Series this[int index]
        {
            // Each stored item is cast back to Series on read.
            get { return (Series)this.items[index]; }
        }

        public object Clone()
        {
            return new SeriesSet(this);
        }

        public bool Contains(Agilent.B1500.DataModels.IDescriptor item)
        {
            return items.Contains(item);
        }

        public int IndexOf(Agilent.B1500.DataModels.IDescriptor item)
        {
            return items.IndexOf(item);
        }

        Agilent.B1500.DataModels.IDescriptor[] Agilent.B1500.DataModels.IDescriptorSet.ToArray()
        {
            Agilent.B1500.DataModels.IDescriptor[] arr = new Agilent.B1500.DataModels.IDescriptor[this.items.Count];

            int index = 0;
            // Copies the items into a new array in list order, so callers cannot change the set
            // through the array.
            foreach (Agilent.B1500.DataModels.IDescriptor dsc in this.items)
            { arr[index++] = dsc; }

            return arr;
        }
    }
}
