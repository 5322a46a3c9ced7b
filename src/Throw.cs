using System;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
	/// <summary> 例外を送出する便宜クラス
	/// </summary>
	internal class Throw
	{
		/// <summary> ヌルならば ArgumentNullException を送出する
		/// </summary>
		public static void ForNull(object obj)
		{
			if(obj == null){
				throw new ArgumentNullException();
			}
		}

		/// <summary> 一つでもヌルならば ArgumentNullException を送出する
		/// </summary>
		public static void ForNullArgs(params object[] objs)
		{
			// A null params array is ignored; only null elements throw.
			if(objs == null){
				return;
			}
			foreach(object obj in objs){
				ForNull(obj);
			}
		}

		/// <summary> 配列の要素がヌルならば ArgumentException を送出する
		/// </summary>
		public static void ForNullItem(Array array)
		{
			// A null array throws ArgumentNullException, while a null element throws
			// ArgumentException.
			ForNull(array);
			foreach(object obj in array){
				if(obj == null){
					throw new ArgumentException();
				}
			}
		}
	}
}
