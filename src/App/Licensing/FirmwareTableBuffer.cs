using System;
using System.Runtime.InteropServices;

namespace App.Licensing
{
	/// <summary>
	/// One adapter record laid out as GetAdaptersInfo fills it (IP_ADAPTER_INFO). ReadSmbiosTable
	/// reads the adapter's address: DataLength bytes of Data.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
	internal struct FirmwareTableBuffer
	{
		internal IntPtr Next;
		internal int ComboIndex;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
		internal string AdapterName;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 132)]
		internal string Description;
		internal uint DataLength;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
		internal byte[] Data;
		internal int Index;
		internal uint Type;
		internal uint DhcpEnabled;
		internal IntPtr CurrentIpAddress;
		internal AddressString IpAddressList;
		internal AddressString GatewayList;
		internal AddressString DhcpServer;
		internal int HaveWins;
		internal AddressString PrimaryWinsServer;
		internal AddressString SecondaryWinsServer;
		internal long LeaseObtained;
		internal long LeaseExpires;

		/// <summary>
		/// IP_ADDR_STRING: one entry of an address list inside the record.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
		internal struct AddressString
		{
			internal IntPtr Next;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
			internal string IpAddress;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
			internal string IpMask;
			internal int Context;
		}
	}
}
