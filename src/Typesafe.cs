/*
 * Provides generic helpers: an identity Cast, a null check that returns its argument, and a Clone
 * that casts the ICloneable result back to T.
 */
using System;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
	internal class Typesafe
	{
		/// <summary> 型が明確化されていないオブジェクトのキャストを許容する
		/// </summary>
		public static T Cast<T>(T x)
		{
			return x;
		}

		/// <summary> 型が明確化されていないオブジェクトがヌルであるかどうかを検査する
		/// </summary>
		public static T ThrowForNull<T>(T x)
		{
			if(x == null){
				throw new ArgumentNullException();
			}
			return x;
		}

		// <summary> オブジェクトのクローンを作る
		// </summary>
		public static T Clone<T>(T x) where T : ICloneable
		{
			// This throws InvalidCastException if Clone returns an object that is not a T.
			return (T) x.Clone();
		}
	}
}
