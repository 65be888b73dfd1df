/*
 * Static helpers: coroutine-based delays wrapped in Task, 4-bit packing and single-bit access,
 * range and angle checks, readable size strings, and file writes that go through a ".bak" file
 * first. The two deserializers read the target path and fall back to that ".bak" file when the
 * target is missing. The last two methods map CollisionType values to booleans.
 */
using UnityEngine;
using System.Collections;
using System;
using System.IO;
using ICSharpCode.SharpZipLib.GZip;
using Terraria.Structs;
using Debug = UnityEngine.Debug;

namespace Utilities
{
	public static class Utils
	{
		public static void DeferredCall(float time, Action onCompleted)
		{
			new Task(WaitAndRun(time, onCompleted), true);
		}

		private static IEnumerator WaitAndRun(float time, Action onCompleted)
		{
			yield return new WaitForSeconds(time);
			onCompleted?.Invoke();
		}

		public static Task SkipFrames(int framesCount, Action onSkip)
		{
			return new Task(SkipFramesCor(framesCount, onSkip), true);
		}

		private static IEnumerator SkipFramesCor(int frames, Action onSkip)
		{
			// When the frame count is zero or negative, the callback runs on the coroutine's first
			// step without waiting a frame.
			if (frames <= 0)
			{
				onSkip?.Invoke();
			}
			else
			{
				for (int i = 0; i < frames; i++)
				{
					yield return null;
				}

				onSkip?.Invoke();
			}
		}

		/// <summary>
		/// Two 4-bit values share one byte. An even index returns data shifted into the high half
		/// and ignores arr, while an odd index ORs data into arr[index / 2], so the even result
		/// must be stored there first. For example, index 4 with data 3 gives 0x30, and after
		/// storing it, index 5 with data 7 gives 0x37.
		/// </summary>
		public static byte CodeByte(byte[] arr, int index, byte data)
		{
			if (index % 2 == 0)
			{
				return (byte) (data << 4);
			}

			return (byte) (arr[index / 2] | data);
		}

		/// <summary>
		/// Reverses CodeByte: with 0x37, an even index yields 3 (high half) and an odd index yields
		/// 7 (low half).
		/// </summary>
		public static byte DecodeByte(byte b, int index)
		{
			if (index % 2 == 0)
			{
				return (byte) (b >> 4);
			}

			return (byte) (b & 0xf);
		}

		public static byte ToLuminance(byte source, byte scale)
		{
			// Scales source by scale/255 with rounding; for example, source 200 with scale 128
			// gives round(100.39) = 100.
			return (byte) Mathf.RoundToInt((source * scale) / 255f);
		}

		public static void SetBit(ref byte aByte, int pos, bool value)
		{
			if (value)
			{
				aByte = (byte) (aByte | (1 << pos));
			}
			else
			{
				aByte = (byte) (aByte & ~(1 << pos));
			}
		}

		public static bool GetBit(byte aByte, int pos)
		{
			return ((aByte & (1 << pos)) != 0);
		}

		/// <summary>
		/// Returns true when the interval [source - distance, source + distance] overlaps [minPos,
		/// maxPos], with touching ends counting; for example, source 0 and distance 5 still reach
		/// minPos 5.
		/// </summary>
		public static bool IsSegmentReachable(float source, float distance, float minPos, float maxPos)
		{
			if (minPos > maxPos)
			{
				return false;
			}

			if (source + distance < minPos)
			{
				return false;
			}

			if (source - distance > maxPos)
			{
				return false;
			}

			return true;
		}

		public static float ClampAngleTo360(float angle)
		{
			// Steps by whole turns into [0, 360): -30 becomes 330 and 725 becomes 5; the number of
			// loop passes grows with the input's size.
			for (; angle < 0; angle += 360f)
			{
			}

			for (; angle >= 360; angle -= 360f)
			{
			}

			return angle;
		}

		public static string ToReadableSIUnit(this int fileSize)
		{
			string[] units = {string.Empty, "K", "M", "G", "T", "B", "E"};

			int power = 0;
			double newSize = fileSize;
			// The loop divides by 1000 per unit step: 1500 becomes 1.5 with power 1 and prints
			// "1.50K", while 2000 is an exact multiple and prints "2K". 1234567 is truncated, not
			// rounded, to "1.23M", and values under 1000 print unchanged.
			for (; newSize >= 1000.0d && power < units.Length - 1; newSize /= 1000.0, ++power)
			{
			}

			return string.Format("{0}{1}", fileSize < 1000 || fileSize % 1000 == 0
				               ? newSize.ToString()
				               : (Math.Truncate(100 * newSize) / 100).ToString("0.00"), units[power]);
		}

		public static void DoubleBufferSerialization(string fileName, byte[] source, int offset,
			bool compress = false)
		{
			// Only the first offset bytes of source are written. They go to the ".bak" file, and
			// the existing file is replaced only after that write has finished.
			string tmpFileName = string.Format("{0}.bak", fileName);
			if (compress)
			{
				// сжимаем через zip, пишем во временный файл
				byte[] buf = new byte[4096];
				using (var memoryStream = new MemoryStream(source, 0, offset))
				{
					memoryStream.Seek(0, SeekOrigin.Begin);
					using (Stream file = new GZipOutputStream(File.Create(tmpFileName)))
					{
						ICSharpCode.SharpZipLib.Core.StreamUtils.Copy(memoryStream, file, buf);
					}
				}
			}
			else
			{
				// пишем во временный файл
				var f = File.Create(tmpFileName);
				f.Write(source, 0, offset);
				f.Close();
			}

			if (File.Exists(tmpFileName))
			{
				if (File.Exists(fileName))
				{
					//if old file exists, overwrite it with temp file and delete temp file
					File.Copy(tmpFileName, fileName, true);
					File.Delete(tmpFileName);
				}
				else
				{
					//if we doesn't have old file, move temp file and left it
					File.Move(tmpFileName, fileName);
				}
			}
		}

		public static byte[] DoubleBufferDeserialization(string path)
		{
			// The ".bak" fallback finds data left behind when the replace step did not complete;
			// null means neither file exists.
			if (!File.Exists(path))
			{
				path += ".bak";
				if (!File.Exists(path))
				{
					return null;
				}
			}

			return File.ReadAllBytes(path);
		}

		public static MemoryStream DoubleBufferDeserializationCompressed(string path)
		{
			if (!File.Exists(path))
			{
				path += ".bak";
				if (!File.Exists(path))
				{
					return null;
				}
			}

			byte[] buf = new byte[4096];

			// The stream comes from the shared pool. If decompression fails it is handed back with
			// PutBuffer and null is returned; on success it passes to the caller.
			var result = WELDAZO.Utilities.Buffers.BufferPool.GetMemoryStreamBuffer(2 * 1024 * 1024);

			try
			{
				using (GZipInputStream file = new GZipInputStream(File.Open(path, FileMode.Open)))
				{
					ICSharpCode.SharpZipLib.Core.StreamUtils.Copy(file, result, buf);
				}
			}
			catch (Exception ex)
			{
				Debug.LogError(string.Format("Decompress error. Path {0}. Exception {1}", path, ex));
				WELDAZO.Utilities.Buffers.BufferPool.PutBuffer(result);
				return null;
			}

			return result;
		}

		public static bool IsCollided(this CollisionType collision)
		{
			return collision == CollisionType.True;
		}

		/// <summary>
		/// Unlike IsCollided, platforms count as collisions here as well as CollisionType.True.
		/// </summary>
		public static bool IsCollidedPlatform(this CollisionType collision)
		{
			return collision == CollisionType.True || collision == CollisionType.Platform;
		}
	}
}
