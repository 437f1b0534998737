using System;
using System.ComponentModel;
using System.IO;

namespace App.Licensing
{
	internal partial class CipherLicenseProvider : LicenseProvider
	{
		/// <summary>
		/// Grants a license only when the licence file (FormatLicenseInfo) holds the key that
		/// ComputeLicenseKey computes for the six hardware flags; otherwise refuses with null. Any
		/// failure while looking is a refusal: it never throws (GetLicense clears IsInitialized only
		/// when this returns) and shows no dialog. The callers pass productName empty and owner null.
		/// </summary>
		internal License GetLicenseCore(LicenseContext context, Type type, object instance, bool allowExceptions, bool useSerialNumber, bool useProcessorId, bool useProductIdentity, string licenseFileName, string productName, object owner, bool useDiskDeviceName, bool useMachineIdentity, bool useSerialOnce)
		{
			try
			{
				string path = FormatLicenseInfo(licenseFileName);
				if (!File.Exists(path))
				{
					return null;
				}
				string key = ComputeLicenseKey(useSerialNumber, useProcessorId, useProductIdentity, useDiskDeviceName, useMachineIdentity, useSerialOnce);
				if (File.ReadAllText(path).Trim() != key)
				{
					return null;
				}
				return new EvaluationLicense(this, key);
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// Belongs to the string hiding whose table is not part of these sources: it decodes
		/// nothing and answers String.Empty.
		/// </summary>
		internal static string DecryptString(string value)
		{
			return String.Empty;
		}
	}
}
