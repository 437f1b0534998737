/*
 * Declares part of a license provider as a partial class. It imports native calls that enable or
 * disable a window, read the running module's path, end the current process, do raw file I/O and
 * list network adapters. It also holds static shared state (two lock-style objects, two sorted
 * lists, flags, byte buffers and strings) and five per-instance unsigned state words.
 */
using System;
using System.Collections;
using System.Management;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using System.Security;
using Microsoft.Win32;
using System.Net.Sockets;
namespace App.Licensing
{
	[System.ComponentModel.DesignTimeVisible(false)]
	internal partial class CipherLicenseProvider : System.ComponentModel.LicenseProvider
	{
		/// <summary>
		/// Win32 EnableWindow returns true when the window was disabled before the call.
		/// </summary>
		[DllImport("user32.dll", EntryPoint = "EnableWindow")]
		internal static extern bool EnableWindow(IntPtr p0, bool p1);
		/// <summary>
		/// The third argument is the buffer capacity in characters; a longer path is cut to fit
		/// that capacity.
		/// </summary>
		[DllImport("kernel32.dll", EntryPoint = "GetModuleFileName", SetLastError = true)]
		public static extern uint GetModuleFileName([In]IntPtr p0, [Out]StringBuilder p1, [In][MarshalAs(UnmanagedType.U4)]int p2);
		/// <summary>
		/// Together with the GetCurrentProcess pseudo-handle, this ends the running process with
		/// the exit code in the second argument.
		/// </summary>
		[DllImport("kernel32.dll", EntryPoint = "TerminateProcess", CharSet = CharSet.Auto, SetLastError = true)]
		internal static extern bool TerminateProcess(IntPtr p0, int p1);
		[DllImport("kernel32.dll", EntryPoint = "GetCurrentProcess", CharSet = CharSet.Ansi, SetLastError = true)]
		internal static extern IntPtr GetCurrentProcess();
		[DllImport("kernel32", EntryPoint = "GetFileSize", SetLastError = true)]
		static extern uint GetFileSize(uint p0, IntPtr p1);
		[DllImport("kernel32", EntryPoint = "ReadFile", SetLastError = true)]
		static extern uint ReadFile(uint p0, byte[] p1, uint p2, ref uint p3, IntPtr p4);
		/// <summary>
		/// This overload returns the handle as uint to match the uint handles taken by GetFileSize,
		/// ReadFile, WriteFile and CloseHandle; the IntPtr overload below is separate.
		/// </summary>
		[DllImport("kernel32", EntryPoint = "CreateFile", SetLastError = true)]
		static extern uint CreateFile(string p0, uint p1, uint p2, IntPtr p3, uint p4, uint p5, IntPtr p6);
		[DllImport("kernel32.dll", EntryPoint = "CreateFile")]
		static extern IntPtr CreateFile(string p0, uint p1, int p2, IntPtr p3, int p4, int p5, IntPtr p6);
		[DllImport("kernel32.dll", EntryPoint = "WriteFile", SetLastError = true)]
		static extern bool WriteFile(uint p0, byte[] p1, uint p2, ref uint p3, IntPtr p4);
		[DllImport("kernel32.dll", EntryPoint = "CloseHandle", SetLastError = true)]
		static extern bool CloseHandle(uint p0);
		/// <summary>
		/// If the buffer is too small, the call reports an overflow and writes the needed byte
		/// count into the size argument.
		/// </summary>
		[DllImport("iphlpapi.dll", EntryPoint = "GetAdaptersInfo", CharSet = CharSet.Ansi)]
		internal static extern int GetAdaptersInfo(IntPtr p0, ref long p1);
		internal static object LicenseLock = new object();
		internal static object CachedInstance = new object();
		static SortedList ValueCache;
		static SortedList NameCache;
		static bool IsInitialized;
		static bool IsLoaded;
		/// <summary>
		/// Equals 1/2^31, so a 31-bit value of 2147483647 scales to just under 1.0.
		/// </summary>
		const double Int31Scale = 4.6566128730773925e-10;
		/// <summary>
		/// Equals 1/2^32, so 4294967295u scales to just under 1.0.
		/// </summary>
		const double InverseUIntRange = 2.3283064365386963e-10;
		const uint HashConstantA = 842502087u;
		const uint HashConstantB = 3579807591u;
		const uint HashConstantC = 273326509u;
		const uint BitThirty = 1073741824u;
		const uint MaskHighBit = 2147483648u;
		const uint KindOne = 1u;
		const uint KindTwo = 2u;
		const uint ModeOne = 1u;
		const uint ModeTwo = 2u;
		const uint ModeThree = 3u;
		const uint ModeFour = 4u;
		/// <summary>
		/// Unlike the surrounding static fields, these five words belong to each instance.
		/// </summary>
		uint RandomStateA;
		uint RandomStateB;
		uint RandomStateC;
		uint RandomStateD;
		uint RandomStateE;
		internal static byte[] PayloadBytes;
		internal static byte[] ReadBuffer;
		internal static byte[] WriteBuffer;
		internal static string ProductName;
		/// <summary>
		/// Each cache from A to G has a matching Ready flag, but H has none.
		/// </summary>
		static string StringCacheA;
		internal static string LicenseKey;
		internal static string ProviderName;
		static string StringCacheH;
		static bool StringCacheAReady;
		static string StringCacheB;
		static bool StringCacheBReady;
		static string StringCacheC;
		static bool StringCacheCReady;
		static string StringCacheD;
		static bool StringCacheDReady;
		static string StringCacheE;
		static bool StringCacheEReady;
		static string StringCacheF;
		static bool StringCacheFReady;
		static string StringCacheG;
		static bool StringCacheGReady;
	}
}
