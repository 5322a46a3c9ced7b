using System;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// One value of the binary data format set by <see cref="FormData"/>: an 8-byte IEEE 754 double, least
	/// significant byte first as <see cref="FormBordSwap"/> asks for.
	/// </summary>
	public class DataFmtIEEE754
	{
		/// <summary>
		/// The number of bytes of one value.
		/// </summary>
		private const int Length = 8;

		private readonly byte[] bytes;

		/// <summary>
		/// Initializes a new instance of the <see cref="DataFmtIEEE754"/> class.
		/// </summary>
		/// <param name="bytes">The 8 bytes of the value, least significant first.</param>
		/// <exception cref="ArgumentNullException"><paramref name="bytes"/> is null.</exception>
		/// <exception cref="ArgumentException"><paramref name="bytes"/> does not hold 8 bytes.</exception>
		public DataFmtIEEE754(byte[] bytes)
		{
			if (bytes == null)
			{
				throw new ArgumentNullException("bytes");
			}
			if (bytes.Length != Length)
			{
				throw new ArgumentException("An IEEE 754 double has 8 bytes.", "bytes");
			}
			this.bytes = (byte[])bytes.Clone();
		}

		/// <summary>
		/// Gets the value.
		/// </summary>
		/// <returns>The double the bytes encode.</returns>
		public double ToDouble()
		{
			long bits = 0;
			for (int i = Length - 1; i >= 0; i--)
			{
				bits = (bits << 8) | this.bytes[i];
			}
			return BitConverter.Int64BitsToDouble(bits);
		}
	}
}
