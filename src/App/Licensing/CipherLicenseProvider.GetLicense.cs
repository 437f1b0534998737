/*
 * Supplies licenses through the LicenseProvider entry point, using a flag and a lock to guard a
 * shared core routine, and offers one-time startup licensing for the watcher assembly. Helpers
 * build license file paths in the assembly folder or the temp folder, produce MD5 hex digests, and
 * derive a license key from MD5 hashes of machine identifiers. A xorshift-style generator keeps
 * its state in four shared fields that every Next method advances in place without locking, so
 * SeedRandom fixes the sequence that follows. Other helpers read or search assembly metadata, and
 * ShowMessage sends text to a handler type found by attribute or to a message box.
 */
using System;
using System.IO;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Management;
using EventWatcher = Automation.EventWatcherLibrary.GlobalMembers;

namespace App.Licensing
{
	internal partial class CipherLicenseProvider : LicenseProvider
	{
		public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
		{
			// The flag is set before the lock is taken, so a call that arrives while another is in
			// progress gets an evaluation license straight away instead of waiting or recursing
			// into the core routine.
			if (IsInitialized)
			{
				return new EvaluationLicense(this, String.Empty);
			}
			IsInitialized = true;
			object thisLock;
			Monitor.Enter(thisLock = LicenseLock);
			try
			{
				License license = GetLicenseCore(context, type, instance, allowExceptions, false, false, false, String.Empty, String.Empty, null, false, false, false);
				// The flag is cleared only after a normal return, which reopens the provider for
				// the next caller.
				IsInitialized = false;
				return license;
			}
			finally
			{
				Monitor.Exit(thisLock);
			}
		}

		internal static void InitializeLicensing()
		{
			// One-shot guard: later calls return at once, and the result of the core call below is
			// discarded, so this runs only for its side effects.
			if (IsLoaded)
			{
				return;
			}
			IsLoaded = true;
			new CipherLicenseProvider().GetLicenseCore(null, typeof(EventWatcher), true, true, false, false, false, String.Empty, String.Empty, null, false, false, false);
		}

		internal static string FormatLicenseInfo(string fileName)
		{
			// Combines the license directory with the watcher assembly's simple name, a separator
			// from the string table and the given file name. The format string also comes from the
			// table.
			string str = GetLicenseDirectory(LicenseManager.CurrentContext);
			return string.Format(StringTable.StringLookup.GetString(14786), str, typeof(EventWatcher).Assembly.GetName().Name + StringTable.StringLookup.GetString(14812) + fileName);
		}

		internal static string GetTempLicensePath(string fileName)
		{
			// Same shape as FormatLicenseInfo, but rooted at the user's temp folder instead of the
			// assembly folder.
			return string.Format(StringTable.StringLookup.GetString(14818), Path.GetTempPath(), typeof(EventWatcher).Assembly.GetName().Name + StringTable.StringLookup.GetString(14844) + fileName);
		}

		internal static string ComputeMd5Hex(string value)
		{
			// Null or empty input gives an empty string instead of a digest.
			if (value == null || value.Length == 0)
			{
				return String.Empty;
			}
			MD5 mD = new MD5CryptoServiceProvider();
			// Encoding.Default is the system ANSI code page, so non-ASCII input can hash
			// differently on machines with different code pages.
			byte[] bytes = Encoding.Default.GetBytes(value);
			byte[] array = mD.ComputeHash(bytes);
			// BitConverter.ToString writes each byte as two uppercase hex digits joined by
			// separators. The Replace then strips a looked-up substring from that text.
			return BitConverter.ToString(array).Replace(StringTable.StringLookup.GetString(14850), String.Empty);
		}

		internal static string GetLicenseDirectory(LicenseContext context)
		{
			string text = null;
			// At design time the context can supply a type resolution service that knows where the
			// assembly lives. Otherwise the path falls back to the runtime location below.
			if (context != null)
			{
				ITypeResolutionService typeResolutionService = (ITypeResolutionService)context.GetService(typeof(ITypeResolutionService));
				if (typeResolutionService != null)
				{
					text = Path.GetDirectoryName(typeResolutionService.GetPathOfAssembly(typeof(EventWatcher).Assembly.GetName()));
				}
			}
			if (text != null)
			{
				return text;
			}
			text = typeof(EventWatcher).Assembly.CodeBase;
			// A CodeBase with the looked-up prefix has that prefix stripped to leave a path. Any
			// other form falls back to the module's fully qualified file name.
			if (text.StartsWith(StringTable.StringLookup.GetString(14856)))
			{
				text = text.Replace(StringTable.StringLookup.GetString(14876), String.Empty);
			}
			else
			{
				text = typeof(EventWatcher).Module.FullyQualifiedName;
			}
			return Path.GetDirectoryName(text);
		}

		internal void SeedRandom(int seed)
		{
			// Only the first state word takes the seed. The other three are fixed, so equal seeds
			// always replay the same sequence.
			RandomStateA = (uint)seed;
			RandomStateB = 842502087u;
			RandomStateC = 3579807591u;
			RandomStateD = 273326509u;
		}

		internal int NextInt()
		{
			// One xorshift step: t = a ^ (a << 11), then the words shift down one place and the
			// new last word is d ^ (d >> 19) ^ t ^ (t >> 8).
			uint num = RandomStateA ^ RandomStateA << 11;
			RandomStateA = RandomStateB;
			RandomStateB = RandomStateC;
			RandomStateC = RandomStateD;
			RandomStateD = (RandomStateD ^ RandomStateD >> 19 ^ (num ^ num >> 8));
			uint num2 = RandomStateD & 2147483647u;
			// Masking to 31 bits can yield int.MaxValue. That value is rejected by drawing again,
			// so results lie in 0 to int.MaxValue - 1, and each rejection uses up an extra step.
			if (num2 == 2147483647u)
			{
				return NextInt();
			}
			return (int)num2;
		}

		internal int NextIntBelow(int maxValue)
		{
			// A negative bound throws. A bound of zero always gives 0, because the scaled product
			// is then zero.
			if (maxValue >= 0)
			{
				uint num = RandomStateA ^ RandomStateA << 11;
				RandomStateA = RandomStateB;
				RandomStateB = RandomStateC;
				RandomStateC = RandomStateD;
				// The 31-bit value is scaled by Int31Scale and maxValue, and the cast to int
				// truncates toward zero.
				return (int)((double)(int.MaxValue & (int)(RandomStateD = (RandomStateD ^ RandomStateD >> 19 ^ (num ^ num >> 8)))) * Int31Scale * (double)maxValue);
			}
			throw new Exception(StringTable.StringLookup.GetString(14896) + maxValue.ToString() + StringTable.StringLookup.GetString(14922));
		}

		internal int NextIntInRange(int minValue, int maxValue)
		{
			int result = NextRangeValue(minValue, maxValue);
			// Any result outside the inclusive range is clamped to maxValue rather than rejected.
			if (result < minValue || result > maxValue)
			{
				return maxValue;
			}
			return result;
		}

		private int NextRangeValue(int minValue, int maxValue)
		{
			// minValue greater than maxValue throws. Equal bounds make the span zero, so the
			// result is minValue.
			if (minValue <= maxValue)
			{
				uint num = RandomStateA ^ RandomStateA << 11;
				RandomStateA = RandomStateB;
				RandomStateB = RandomStateC;
				RandomStateC = RandomStateD;
				int num2 = maxValue - minValue;
				// The int subtraction wraps when the span exceeds int.MaxValue. For example, min
				// -2000000000 and max 2000000000 give 4000000000, which wraps negative. That case
				// scales the full 32-bit word by InverseUIntRange over the span computed in long.
				if (num2 < 0)
				{
					return minValue + (int)(InverseUIntRange * (double)(RandomStateD = (RandomStateD ^ RandomStateD >> 19 ^ (num ^ num >> 8))) * ((long)maxValue - (long)minValue));
				}
				return minValue + (int)((double)(int.MaxValue & (int)(RandomStateD = (RandomStateD ^ RandomStateD >> 19 ^ (num ^ num >> 8)))) * Int31Scale * (double)num2);
			}
			throw new Exception(StringTable.StringLookup.GetString(14974));
		}

		internal double NextDouble()
		{
			uint num = RandomStateA ^ RandomStateA << 11;
			RandomStateA = RandomStateB;
			RandomStateB = RandomStateC;
			RandomStateC = RandomStateD;
			// Scales a 31-bit value by Int31Scale, using exactly one generator step.
			return (double)(int.MaxValue & (int)(RandomStateD = (RandomStateD ^ RandomStateD >> 19 ^ (num ^ num >> 8)))) * Int31Scale;
		}

		internal void NextBytes2(byte[] buffer)
		{
			// Works on local copies of the state and writes them back at the end. The sequence is
			// the same as stepping the fields directly.
			uint num = RandomStateA;
			uint num2 = RandomStateB;
			uint num3 = RandomStateC;
			uint num4 = RandomStateD;
			int i = 0;
			uint num5;
			// Each pass takes one step and stores its word in little-endian byte order. The limit
			// Length - 3 lets a pass run only while four or more bytes remain.
			for (int limit = buffer.Length - 3; i < limit; num = num2, num2 = num3, num3 = num4, num4 = (num4 ^ num4 >> 19 ^ (num5 ^ num5 >> 8)), buffer[i++] = (byte)num4, buffer[i++] = (byte)(num4 >> 8), buffer[i++] = (byte)(num4 >> 16), buffer[i++] = (byte)(num4 >> 24))
			{
				num5 = num ^ num << 11;
			}
			// One to three leftover bytes use one extra step and take its low bytes in order. For
			// a 6-byte buffer, the loop fills bytes 0 to 3, then bytes 4 and 5 come from the low
			// two bytes of the next word. An empty buffer leaves the state unchanged.
			if (i < buffer.Length)
			{
				num5 = num ^ num << 11;
				num = num2;
				num2 = num3;
				num3 = num4;
				num4 = (num4 ^ num4 >> 19 ^ (num5 ^ num5 >> 8));
				buffer[i++] = (byte)num4;
				if (i < buffer.Length)
				{
					buffer[i++] = (byte)(num4 >> 8);
					if (i < buffer.Length)
					{
						buffer[i++] = (byte)(num4 >> 16);
						if (i < buffer.Length)
						{
							buffer[i] = (byte)(num4 >> 24);
						}
					}
				}
			}
			RandomStateA = num;
			RandomStateB = num2;
			RandomStateC = num3;
			RandomStateD = num4;
		}

		internal uint NextUInt()
		{
			uint num = RandomStateA ^ RandomStateA << 11;
			RandomStateA = RandomStateB;
			RandomStateB = RandomStateC;
			RandomStateC = RandomStateD;
			// Returns all 32 bits of the new word with no masking.
			return RandomStateD = (RandomStateD ^ RandomStateD >> 19 ^ (num ^ num >> 8));
		}

		internal int NextInt31()
		{
			uint num = RandomStateA ^ RandomStateA << 11;
			RandomStateA = RandomStateB;
			RandomStateB = RandomStateC;
			RandomStateC = RandomStateD;
			// Unlike NextInt, this keeps int.MaxValue, so the range is 0 to int.MaxValue
			// inclusive.
			return int.MaxValue & (int)(RandomStateD = (RandomStateD ^ RandomStateD >> 19 ^ (num ^ num >> 8)));
		}

		internal bool NextBit()
		{
			// Bits are served from a buffered word starting at the top bit. A new word is drawn
			// only when the mask has shifted down to 1, so one step serves 32 calls.
			if (bitMask == 1)
			{
				uint num = RandomStateA ^ RandomStateA << 11;
				RandomStateA = RandomStateB;
				RandomStateB = RandomStateC;
				RandomStateC = RandomStateD;
				RandomStateE = (RandomStateD = (RandomStateD ^ RandomStateD >> 19 ^ (num ^ num >> 8)));
				bitMask = 2147483648u;
				// Returns true when the tested bit is zero, not when it is set.
				return (RandomStateE & bitMask) == 0;
			}
			return (RandomStateE & (bitMask >>= 1)) == 0;
		}

		private void EmptyInit()
		{
		}

		private string GetAssemblyAttributeValue(Assembly assembly, Type attributeType)
		{
			try
			{
				if (attributeType == typeof(AssemblyCompanyAttribute))
				{
					// Indexing [0] throws when the assembly lacks the attribute. The catch turns
					// that into an empty string.
					AssemblyCompanyAttribute assemblyCompanyAttribute = (AssemblyCompanyAttribute)assembly.GetCustomAttributes(attributeType, false)[0];
					return assemblyCompanyAttribute.Company.ToString();
				}
				if (attributeType == typeof(AssemblyCopyrightAttribute))
				{
					AssemblyCopyrightAttribute assemblyCopyrightAttribute = (AssemblyCopyrightAttribute)assembly.GetCustomAttributes(attributeType, false)[0];
					return assemblyCopyrightAttribute.Copyright.ToString();
				}
				if (attributeType == typeof(AssemblyDescriptionAttribute))
				{
					AssemblyDescriptionAttribute assemblyDescriptionAttribute = (AssemblyDescriptionAttribute)assembly.GetCustomAttributes(attributeType, false)[0];
					return assemblyDescriptionAttribute.Description.ToString();
				}
				if (attributeType == typeof(AssemblyProductAttribute))
				{
					AssemblyProductAttribute assemblyProductAttribute = (AssemblyProductAttribute)assembly.GetCustomAttributes(attributeType, false)[0];
					return assemblyProductAttribute.Product.ToString();
				}
				if (attributeType == typeof(AssemblyTitleAttribute))
				{
					AssemblyTitleAttribute assemblyTitleAttribute = (AssemblyTitleAttribute)assembly.GetCustomAttributes(attributeType, false)[0];
					return assemblyTitleAttribute.Title.ToString();
				}
				if (attributeType == typeof(AssemblyTrademarkAttribute))
				{
					AssemblyTrademarkAttribute assemblyTrademarkAttribute = (AssemblyTrademarkAttribute)assembly.GetCustomAttributes(attributeType, false)[0];
					return assemblyTrademarkAttribute.Trademark.ToString();
				}
				if (attributeType == typeof(Version))
				{
					Version version = assembly.GetName().Version;
					// The version text has two looked-up substrings removed before it is returned.
					return version.ToString().Replace(StringTable.StringLookup.GetString(16192), String.Empty).Replace(StringTable.StringLookup.GetString(16200), String.Empty);
				}
				if (attributeType == typeof(string))
				{
					// Passing typeof(string) selects the assembly's simple name. Any type not
					// listed here yields an empty string.
					return assembly.GetName().Name;
				}
			}
			catch
			{
				return String.Empty;
			}
			return String.Empty;
		}

		private bool HasAssemblyAttributeValue(Type attributeType, string value)
		{
			bool flag = false;
			// Scans every assembly loaded in the current domain and never stops early. The result
			// is true if at least one assembly matches exactly.
			Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
			foreach (Assembly assembly in assemblies)
			{
				try
				{
					if (attributeType == typeof(AssemblyCompanyAttribute))
					{
						AssemblyCompanyAttribute assemblyCompanyAttribute = (AssemblyCompanyAttribute)assembly.GetCustomAttributes(attributeType, false)[0];
						if (assemblyCompanyAttribute.Company.ToString() == value)
						{
							flag = true;
						}
					}
					else if (attributeType == typeof(AssemblyCopyrightAttribute))
					{
						AssemblyCopyrightAttribute assemblyCopyrightAttribute = (AssemblyCopyrightAttribute)assembly.GetCustomAttributes(attributeType, false)[0];
						if (assemblyCopyrightAttribute.Copyright.ToString() == value)
						{
							flag = true;
						}
					}
					else if (attributeType == typeof(AssemblyDescriptionAttribute))
					{
						AssemblyDescriptionAttribute assemblyDescriptionAttribute = (AssemblyDescriptionAttribute)assembly.GetCustomAttributes(attributeType, false)[0];
						if (assemblyDescriptionAttribute.Description.ToString() == value)
						{
							flag = true;
						}
					}
					else if (attributeType == typeof(AssemblyProductAttribute))
					{
						AssemblyProductAttribute assemblyProductAttribute = (AssemblyProductAttribute)assembly.GetCustomAttributes(attributeType, false)[0];
						if (assemblyProductAttribute.Product.ToString() == value)
						{
							flag = true;
						}
					}
					else if (attributeType == typeof(AssemblyTitleAttribute))
					{
						AssemblyTitleAttribute assemblyTitleAttribute = (AssemblyTitleAttribute)assembly.GetCustomAttributes(attributeType, false)[0];
						if (assemblyTitleAttribute.Title.ToString() == value)
						{
							flag = true;
						}
					}
					else if (attributeType == typeof(AssemblyTrademarkAttribute))
					{
						AssemblyTrademarkAttribute assemblyTrademarkAttribute = (AssemblyTrademarkAttribute)assembly.GetCustomAttributes(attributeType, false)[0];
						if (assemblyTrademarkAttribute.Trademark.ToString() == value)
						{
							flag = true;
						}
					}
					else if (attributeType == typeof(Version))
					{
						// Both sides have the same substrings removed before comparing, so version
						// text that differs only in those parts still matches.
						if (assembly.GetName().Version.ToString().Replace(StringTable.StringLookup.GetString(16206), String.Empty).Replace(StringTable.StringLookup.GetString(16214), String.Empty) == value.Replace(StringTable.StringLookup.GetString(16220), String.Empty).Replace(StringTable.StringLookup.GetString(16228), String.Empty))
						{
							flag = true;
						}
					}
					else if (attributeType == typeof(string) && assembly.GetName().Name.ToString() == value)
					{
						flag = true;
					}
				}
				catch
				{
				}
			}
			return flag;
		}

		internal static bool IsWindowsXpOrEarlier()
		{
			bool result = false;
			OperatingSystem oSVersion = Environment.OSVersion;
			// Returns true for the Win32Windows platform. On NT it returns true only for version
			// 5.1, so NT 4, 5.0, 5.2 and major versions 6 and above give false.
			if (oSVersion.Platform == PlatformID.Win32Windows)
			{
				result = true;
			}
			else if (oSVersion.Platform == PlatformID.Win32NT)
			{
				if (oSVersion.Version.Major == 4)
				{
					result = false;
				}
				else if (oSVersion.Version.Major == 5)
				{
					result = oSVersion.Version.Minor == 1;
				}
			}
			return result;
		}

		internal static void ShowMessage(string message)
		{
			try
			{
				try
				{
					// Looks for a type in the watcher assembly that carries an attribute with the
					// fixed full type name. The first match gets the message through a static
					// member named in the string table.
					Type[] types = typeof(EventWatcher).Assembly.GetTypes();
					for (int i = 0; i < types.Length; i++)
					{
						object[] customAttributes = types[i].GetCustomAttributes(false);
						foreach (object obj in customAttributes)
						{
							if (!(obj.GetType().FullName == "eXeVrW5Ksa5Frc0EfWQ.efqGDC5ByipnLhWNaKP"))
							{
								continue;
							}
							object[] array = new object[1]
							{
								message
							};
							types[i].InvokeMember(StringTable.StringLookup.GetString(16234), BindingFlags.InvokeMethod, null, null, array);
							return;
						}
					}
				}
				catch
				{
				}
				// Runs when no handler type was found or its call failed. The message box is the
				// second route, and a failure there moves on to WriteFallbackMessage with wrapping
				// text added.
				try
				{
					MessageBox.Show(message);
				}
				catch
				{
					WriteFallbackMessage(StringTable.StringLookup.GetString(16260) + message + StringTable.StringLookup.GetString(16340));
				}
			}
			catch
			{
			}
		}

		internal static void WriteFallbackMessage(string message)
		{
		}

		private static string GetEntryAssemblyLocation()
		{
			try
			{
				// Computed once and cached. Later calls return the cached value even if the entry
				// assembly changes.
				if (StringCacheA == null)
				{
					Assembly entryAssembly = Assembly.GetEntryAssembly();
					if (entryAssembly == null)
					{
						try
						{
							StringBuilder stringBuilder = new StringBuilder(260);
							// A zero module handle asks for the path of the current process's
							// executable. 260 characters is the classic Windows path limit.
							GetModuleFileName(IntPtr.Zero, stringBuilder, stringBuilder.Capacity);
							StringCacheA = Path.GetFullPath(stringBuilder.ToString());
						}
						catch
						{
							string text = entryAssembly.EscapedCodeBase;
							Uri uri = new Uri(text);
							// Only a URI whose scheme matches the looked-up value is turned into a
							// local path. Other schemes keep the full URI text.
							if (uri.Scheme == StringTable.StringLookup.GetString(16370))
							{
								StringCacheA = UriToLocalPath(text);
							}
							else
							{
								StringCacheA = uri.ToString();
							}
						}
					}
					else
					{
						string text2 = entryAssembly.EscapedCodeBase;
						Uri uri2 = new Uri(text2);
						if (uri2.Scheme == StringTable.StringLookup.GetString(16382))
						{
							StringCacheA = UriToLocalPath(text2);
						}
						else
						{
							StringCacheA = uri2.ToString();
						}
					}
				}
				return StringCacheA;
			}
			catch
			{
				// Any failure while resolving gives an empty string, and the cache is left unset,
				// so the next call tries again.
				return String.Empty;
			}
		}

		internal static string UriToLocalPath(string uriString)
		{
			Uri uri = new Uri(uriString);
			// Uri splits text after a '#' into Fragment. Appending it keeps that part of the path
			// that LocalPath alone would drop.
			return uri.LocalPath + uri.Fragment;
		}

		internal static string ComputeLicenseKey(bool useSerialNumber, bool useProcessorId, bool useProductIdentity, bool useDiskDeviceName, bool useMachineIdentity, bool useSerialOnce)
		{
			object thisLock;
			// Serialized on CachedInstance, so concurrent callers compute keys one at a time.
			Monitor.Enter(thisLock = CachedInstance);
			try
			{
				string key;
				MD5 md5 = new MD5CryptoServiceProvider();
				byte[] hash;
				// The key has six sections in a fixed order: board identity, serial number,
				// processor id, product identity, disk device name and serial-once. This order
				// differs from the parameter order.
				if (useMachineIdentity)
				{
					hash = md5.ComputeHash(Encoding.Unicode.GetBytes(ReadBoardIdentity()));
					// An enabled section hashes the UTF-16 text of its source and keeps bytes 3
					// and 11 through a looked-up format. The first five sections each end with a
					// separator.
					key = hash[3].ToString(StringTable.StringLookup.GetString(16394));
					key = key + hash[11].ToString(StringTable.StringLookup.GetString(16402)) + StringTable.StringLookup.GetString(16410);
				}
				else
				{
					key = StringTable.StringLookup.GetString(16416);
				}
				if (useSerialNumber)
				{
					hash = md5.ComputeHash(Encoding.Unicode.GetBytes(ReadSerialNumber()));
					key += hash[3].ToString(StringTable.StringLookup.GetString(16430));
					key = key + hash[11].ToString(StringTable.StringLookup.GetString(16438)) + StringTable.StringLookup.GetString(16446);
				}
				else
				{
					// A disabled section hashes the key built so far and uses different byte
					// positions. Every section still adds two formatted bytes, but changing an
					// earlier source also changes these filler bytes.
					hash = md5.ComputeHash(Encoding.Unicode.GetBytes(key));
					key += hash[6].ToString(StringTable.StringLookup.GetString(16452));
					key = key + hash[7].ToString(StringTable.StringLookup.GetString(16460)) + StringTable.StringLookup.GetString(16468);
				}
				if (useProcessorId)
				{
					hash = md5.ComputeHash(Encoding.Unicode.GetBytes(ReadProcessorId()));
					key += hash[3].ToString(StringTable.StringLookup.GetString(16474));
					key = key + hash[11].ToString(StringTable.StringLookup.GetString(16482)) + StringTable.StringLookup.GetString(16490);
				}
				else
				{
					hash = md5.ComputeHash(Encoding.Unicode.GetBytes(key));
					key += hash[15].ToString(StringTable.StringLookup.GetString(16496));
					key = key + hash[7].ToString(StringTable.StringLookup.GetString(16504)) + StringTable.StringLookup.GetString(16512);
				}
				if (useProductIdentity)
				{
					hash = md5.ComputeHash(Encoding.Unicode.GetBytes(ReadProductIdentity()));
					key += hash[3].ToString(StringTable.StringLookup.GetString(16518));
					key = key + hash[11].ToString(StringTable.StringLookup.GetString(16526)) + StringTable.StringLookup.GetString(16534);
				}
				else
				{
					hash = md5.ComputeHash(Encoding.Unicode.GetBytes(key));
					key += hash[2].ToString(StringTable.StringLookup.GetString(16540));
					key = key + hash[14].ToString(StringTable.StringLookup.GetString(16548)) + StringTable.StringLookup.GetString(16556);
				}
				if (useDiskDeviceName)
				{
					hash = md5.ComputeHash(Encoding.Unicode.GetBytes(ReadDiskDeviceName()));
					key += hash[3].ToString(StringTable.StringLookup.GetString(16562));
					key = key + hash[11].ToString(StringTable.StringLookup.GetString(16570)) + StringTable.StringLookup.GetString(16578);
				}
				else
				{
					hash = md5.ComputeHash(Encoding.Unicode.GetBytes(key));
					key += hash[1].ToString(StringTable.StringLookup.GetString(16584));
					key = key + hash[9].ToString(StringTable.StringLookup.GetString(16592)) + StringTable.StringLookup.GetString(16600);
				}
				// The last section adds no trailing separator, whichever branch runs.
				if (useSerialOnce)
				{
					hash = md5.ComputeHash(Encoding.Unicode.GetBytes(ReadSerialOnce()));
					key += hash[3].ToString(StringTable.StringLookup.GetString(16606));
					key += hash[11].ToString(StringTable.StringLookup.GetString(16614));
				}
				else
				{
					hash = md5.ComputeHash(Encoding.Unicode.GetBytes(key));
					key += hash[6].ToString(StringTable.StringLookup.GetString(16622));
					key += hash[8].ToString(StringTable.StringLookup.GetString(16630));
				}
				return key;
			}
			finally
			{
				Monitor.Exit(thisLock);
			}
		}
	}
}
