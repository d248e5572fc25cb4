/*
 * Decodes standard Base64 text into bytes. Trailing whitespace is trimmed first, the output length
 * is computed from the count of non-space, non-'=' characters, and the decoder then fills an array
 * of exactly that size. Inner whitespace is skipped, '=' is only accepted at the very end, and
 * malformed input throws FormatException.
 */
using System;

namespace lorvilia
{
	internal static class Convert
	{
		public static unsafe byte[] FromBase64String(string s)
		{
			if (s == null)
			{
				throw new ArgumentNullException("s");
			}
			fixed (char* ptr = s)
			{
				return FromBase64CharPtr(ptr, s.Length);
			}
		}

		private static unsafe byte[] FromBase64CharPtr(char* inputPtr, int inputLength)
		{
			// Trimming trailing space, newline, carriage return and tab lets the '=' checks in the
			// decoder treat padding as the true last characters.
			while (inputLength > 0)
			{
				int lastChar = inputPtr[inputLength - 1];
				if (lastChar != 32 && lastChar != 10 && lastChar != 13 && lastChar != 9)
				{
					break;
				}
				inputLength--;
			}
			int resultLength = FromBase64_ComputeResultLength(inputPtr, inputLength);
			byte[] decoded = new byte[resultLength];
			fixed (byte* ptr = decoded)
			{
				FromBase64_Decode(inputPtr, inputLength, ptr, resultLength);
			}
			return decoded;
		}

		private static unsafe int FromBase64_ComputeResultLength(char* inputPtr, int inputLength)
		{
			char* endPtr = inputPtr + inputLength;
			int usefulLength = inputLength;
			int padding = 0;
			while (inputPtr < endPtr)
			{
				uint c = (uint)(*inputPtr);
				inputPtr++;
				if (c <= 32)
				{
					usefulLength--;
				}
				else if (c == 61)
				{
					usefulLength--;
					padding++;
				}
			}
			// One '=' means the final group holds 2 bytes, and two '=' mean it holds 1 byte; three
			// or more throw.
			if (padding != 0)
			{
				if (padding == 1)
				{
					padding = 2;
				}
				else if (padding == 2)
				{
					padding = 1;
				}
				else
				{
					throw new FormatException("Format_BadBase64Char");
				}
			}
			// For example, 8 characters ending in one '=' leave 7 useful characters, giving 7 / 4
			// * 3 + 2 = 5 bytes.
			return usefulLength / 4 * 3 + padding;
		}

		private static unsafe int FromBase64_Decode(char* startInputPtr, int inputLength, byte* startDestPtr, int destLength)
		{
			char* inputPtr = startInputPtr;
			byte* destPtr = startDestPtr;
			char* endInputPtr = inputPtr + inputLength;
			byte* endDestPtr = destPtr + destLength;
			// The 0xFF seed acts as a counter: after four 6-bit shifts it reaches bit 31, which
			// marks a full 24-bit group.
			uint currentBlock = 255u;
			while (inputPtr < endInputPtr)
			{
				uint currentChar = (uint)(*inputPtr);
				inputPtr++;
				// Unsigned subtraction wraps below-range characters to huge values, so one
				// comparison checks both bounds.
				if (currentChar - 65 <= 25)
				{
					currentChar -= 65;
				}
				else if (currentChar - 97 <= 25)
				{
					currentChar -= 71;
				}
				else if (currentChar - 48 <= 9)
				{
					currentChar += 4;
				}
				else if (currentChar == 43u)
				{
					currentChar = 62u;
				}
				else if (currentChar == 47u)
				{
					currentChar = 63u;
				}
				else if (currentChar - 9 <= 1 || currentChar == 13 || currentChar == 32)
				{
					continue;
				}
				else if (currentChar == 61u)
				{
					// A single trailing '=' means three characters are held, and one more 6-bit
					// shift completes the group; only the top two bytes are real.
					if (inputPtr == endInputPtr)
					{
						currentBlock <<= 6;
						if ((currentBlock & 2147483648u) == 0u)
						{
							throw new FormatException("Format_BadBase64CharArrayLength");
						}
						if ((int)(endDestPtr - destPtr) < 2)
						{
							return -1;
						}
						*destPtr = (byte)(currentBlock >> 16);
						destPtr++;
						*destPtr = (byte)(currentBlock >> 8);
						destPtr++;
						currentBlock = 255u;
						break;
					}
					while (inputPtr < endInputPtr - 1)
					{
						int nextChar = (int)(*inputPtr);
						if (nextChar != 32 && nextChar != 10 && nextChar != 13 && nextChar != 9)
						{
							break;
						}
						inputPtr++;
					}
					// Two '=' mean two characters are held, so a 12-bit shift completes the group,
					// yielding one byte.
					if (inputPtr == endInputPtr - 1 && *inputPtr == '=')
					{
						currentBlock <<= 12;
						if ((currentBlock & 2147483648u) == 0u)
						{
							throw new FormatException("Format_BadBase64CharArrayLength");
						}
						if ((int)(endDestPtr - destPtr) < 1)
						{
							return -1;
						}
						*destPtr = (byte)(currentBlock >> 16);
						destPtr++;
						currentBlock = 255u;
						break;
					}
					throw new FormatException("Format_BadBase64Char");
				}
				else
				{
					throw new FormatException("Format_BadBase64Char");
				}

				currentBlock = (currentBlock << 6 | currentChar);
				if ((currentBlock & 2147483648u) != 0u)
				{
					// Returns -1 if the destination is too small. The caller sizes it exactly and
					// ignores the returned count.
					if ((int)(endDestPtr - destPtr) < 3)
					{
						return -1;
					}
					*destPtr = (byte)(currentBlock >> 16);
					destPtr[1] = (byte)(currentBlock >> 8);
					destPtr[2] = (byte)currentBlock;
					destPtr += 3;
					currentBlock = 255u;
				}
			}
			// Anything other than the seed means a group of 1 to 3 characters was left without
			// padding.
			if (currentBlock != 255u)
			{
				throw new FormatException("Format_BadBase64CharArrayLength");
			}
			return (int)(destPtr - startDestPtr);
		}
	}
}
