/*
 * Sorts fixed-width byte keys with a radix sort: one stable counting pass per byte position, from
 * each key's first byte to its last. The result is a permutation in Indices; the data is not
 * moved. CreateHistogram counts all byte positions before the passes, and each pass fills a second
 * array that is then swapped in.
 */
using System;
using System.Runtime.InteropServices;

namespace CRUISE.Util
{
	public unsafe class RadixSort
	{
		private uint[,] histogram;
		public uint[] Indices
		{
			get { return _Indices; }
		}
		private uint[] _Indices;

		private void ResetIndices()
		{
			for (uint i = 0; i < _Indices.Length; i++)
				_Indices[i] = i;
		}

		public void Sort(byte[] data, int count, bool signed)
		{
			// The key width in bytes: three floats give 12 bytes and a width of 4.
			uint width = count == 0 ? 0 : (uint)(data.Length / count);
			// With an unchanged count, the previous order is the starting order. The passes still
			// sort every key, and only equal keys keep that earlier order.
			if (_Indices == null || _Indices.Length != count)
			{
				_Indices = new uint[count];
				ResetIndices();
			}

			// Without keys, or with keys of no bytes, there is nothing to sort.
			if (width == 0 || !CreateHistogram(data, width))
				return;

			uint negativeCount = 0;
			// Keys whose last byte is 128 or more count as negative. Their buckets are placed
			// before all the non-negative buckets.
			if (signed)
			{
				uint i = width - 1;
				for (int j = 128; j < 256; j++)
					negativeCount += histogram[i, j];
			}

			uint[] bucketOffset = new uint[256];
			uint[] tempIndices = new uint[_Indices.Length];
			for (uint i = 0; i < width; i++)
			{
				if (i < width - 1 || !signed)
				{
					bucketOffset[0] = 0;
					for (int j = 1; j < 256; j++)
						bucketOffset[j] = bucketOffset[j - 1] + histogram[i, j - 1];
					for (int j = 0; j < count; j++)
					{
						uint indexIndex;
						indexIndex = _Indices[j] * width + i;
						int byteIndex = data[indexIndex];
						uint nextOffset;
						nextOffset = bucketOffset[byteIndex]++;
						tempIndices[nextOffset] = _Indices[j];
					}
				}
				else
				{
					// Buckets 0 to 127 start after the negatives and fill upward. Buckets 255 down
					// to 128 are laid out from 0, end offsets are taken, and they fill downward.
					// This reverses the earlier order, so larger negative magnitudes come first,
					// as float sign-magnitude order needs.
					bucketOffset[0] = negativeCount;
					for (int j = 1; j < (128); j++)
						bucketOffset[j] = bucketOffset[j - 1] + histogram[i, j - 1];
					bucketOffset[255] = 0;
					for (int j = 0; j < (127); j++)
						bucketOffset[254 - j] = bucketOffset[255 - j] + histogram[i, 255 - j];

					for (int j = 128; j < 256; j++)
						bucketOffset[j] += histogram[i, j];

					for (int j = 0; j < count; j++)
					{
						uint indexIndex = _Indices[j] * width + i;
						byte byteIndex = data[indexIndex];
						if (byteIndex < 128)
						{
							uint nextOffset;
							nextOffset = bucketOffset[(int) byteIndex]++;
							tempIndices[nextOffset] = _Indices[j];
						}
						else
						{
							uint nextOffset;
							nextOffset = --bucketOffset[(int) byteIndex];
							tempIndices[nextOffset] = _Indices[j];
						}
					}
				}
				uint[] temp;
				temp = tempIndices;
				tempIndices = _Indices;
				_Indices = temp;
			}
		}

		/// <summary>
		/// Copies the raw float bytes. On a little-endian machine each float's sign bit is in its
		/// last byte, which is where the signed pass looks for it.
		/// </summary>
		public void Sort(float[] data)
		{
			byte[] bytes = new byte[data.Length * 4];
			Buffer.BlockCopy(data, 0, bytes, 0, bytes.Length);
			Sort(bytes, data.Length, true);
		}

		private bool CreateHistogram(byte[] data, uint width)
		{
			// Reuses the table, cleared, while the key width stays the same. Each key adds one
			// count per byte position.
			if (histogram == null || histogram.GetLength(0) != width)
				histogram = new uint[width, 256];
			else
				Array.Clear(histogram, 0, histogram.Length);
			int l = data.Length;
			int index = 0;
			while (index < l)
				for (uint i = 0; i < width; i++)
					++histogram[i, data[index++]];
			return true;
		}
	}
}
