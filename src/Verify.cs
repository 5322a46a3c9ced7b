/*
 * Provides argument guards that throw standard argument exceptions when a condition fails.
 * Otherwise they return the checked value or index, so a check can sit inside an expression such
 * as a constructor chain. Membership checks return the index they found, and range checks throw
 * ArgumentOutOfRangeException. The many NotNull overloads differ only in parameter type, so
 * callers keep their static type. The Channel overload also rejects the Channel.Null value.
 */
using System;
using System.Collections;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Bus;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
	/// <summary> 範囲や規定との比較を調べて、条件を満たさない場合は例外を発生させる
	/// </summary>
	internal class Verify
	{
		public static int ContainedIn(Array array, object item)
		{
			// Array.IndexOf compares by equality. For example, item 2 in {1, 2} returns 1, while
			// item 5 throws ArgumentException.
			int index = Array.IndexOf(array, item);
			if(index < 0){
				throw new ArgumentException();
			}
			return index;
		}

		public static int ContainedIn(IDescriptorSet set, IDescriptor item)
		{
			// Membership is decided by the set's own IndexOf, and any negative result is treated
			// as not found.
			int index = set.IndexOf(item);
			if(index < 0){
				throw new ArgumentException();
			}
			return index;
		}

		public static int InRangeOf(Array array, int index)
		{
			try
			{
				// The valid range is 0 to Length minus 1. For a 3-element array, 2 is returned and
				// 3 throws.
				if(index < 0 || index >= array.Length){
					throw new ArgumentOutOfRangeException();
				}
				return index;
			}
			catch(NullReferenceException){
				throw new ArgumentNullException();
			}
		}

		public static ICollection ContainsNoNull(ICollection collection)
		{		
			// A null collection throws ArgumentNullException, and a null element throws
			// ArgumentException. An empty collection passes and is returned.
			if(collection == null){
				throw new ArgumentNullException();
			}
			foreach(object obj in collection){
				if(obj == null){
					throw new ArgumentException();
				}
			}
			return collection;
		}

		public static Channel NotNull(Channel channel)
		{
			ThrowForNull(channel);
			// Both a null reference and the Channel.Null value are rejected. The value is detected
			// through Channel.Equals.
			if(channel.Equals(Channel.Null)){
				throw new ArgumentException();
			}
			return channel;
		}

		public static DatumDescriptor NotNull(DatumDescriptor descriptor)
		{
			ThrowForNull(descriptor);
			return descriptor;
		}

		public static IDeviceIO NotNull(IDeviceIO io)
		{
			ThrowForNull(io);
			return io;
		}

		public static ICommandWriter NotNull(ICommandWriter writer)
		{
			ThrowForNull(writer);
			return writer;
		}

		public static IResponseReader NotNull(IResponseReader reader)
		{
			ThrowForNull(reader);
			return reader;
		}

		public static IControlUnitIO NotNull(IControlUnitIO cuio)
		{
			ThrowForNull(cuio);
			return cuio;
		}

		public static ISetupContext NotNull(ISetupContext context)
		{
			ThrowForNull(context);
			return context;
		}

		public static ICloneable NotNull(ICloneable cloneable)
		{
			ThrowForNull(cloneable);
			return cloneable;
		}

		public static ChannelUnit NotNull(ChannelUnit unit)
		{
			ThrowForNull(unit);
			return unit;
		}

		public static MainFrame NotNull(MainFrame mainframe)
		{
			ThrowForNull(mainframe);
			return mainframe;
		}

		public static Instrumentation.Models.TelbeTo.Primitives.ServiceInterface.SmuDescriptor NotNull(Instrumentation.Models.TelbeTo.Primitives.ServiceInterface.SmuDescriptor dscr)
		{
			ThrowForNull(dscr);
			return dscr;
		}

		public static SmuTraits NotNull(SmuTraits traits)
		{
			ThrowForNull(traits);
			return traits;
		}

		public static Smu NotNull(Smu smu)
		{
			ThrowForNull(smu);
			return smu;
		}

		public static SmuIsRanging NotNull(SmuIsRanging ranging)
		{
			ThrowForNull(ranging);
			return ranging;
		}

		public static SmuVsRanging NotNull(SmuVsRanging ranging)
		{
			ThrowForNull(ranging);
			return ranging;
		}

		public static Generic.Primitives.ServiceInterface.ResourceDescriptorSet NotNull(Generic.Primitives.ServiceInterface.ResourceDescriptorSet set)
		{
			ThrowForNull(set);
			return set;
		}

		public static Switch NotNull(Switch value)
		{
			ThrowForNull(value);
			return value;
		}

		public static IQualifiedDouble NotNull(IQualifiedDouble value)
		{
			ThrowForNull(value);
			return value;
		}

		/// <summary>
		/// Overload resolution picks this version only when the argument's static type is object.
		/// </summary>
		public static object NotNull(object obj)
		{
			ThrowForNull(obj);
			return obj;
		}

		/// <summary>
		/// For any static type that has no typed overload above, this generic version is chosen
		/// over the object one. A non-nullable value type never fails the check.
		/// </summary>
		public static T NotNull<T>(T x)
		{
			ThrowForNull(x);
			return x;
		}

		private static void ThrowForNull(object obj) 
		{
			if(obj == null){
				throw new ArgumentNullException();
			}
		}
	}
}
