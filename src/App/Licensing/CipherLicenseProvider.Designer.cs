namespace App.Licensing
{
    using System.ComponentModel;
    
    
    internal partial class CipherLicenseProvider : LicenseProvider
    {
        private uint bitMask = (uint)(1);
        
        public CipherLicenseProvider()
        {
        }
        
        internal static string ComputeLicenseKey()
        {
            ComputeHardwareId();
            LicenseKey = StringTable.StringLookup.GetString(16882);
            if ((CipherLicenseProvider.ProductName.Length > 0))
            {
                LicenseKey = (CipherLicenseProvider.ProductName + LicenseKey);
            }
            LicenseKey = CipherLicenseProvider.DecryptString(LicenseKey);
            byte[] keyBytes = System.Text.Encoding.Unicode.GetBytes(LicenseKey);
            LicenseKey = "";
            for (int i = 0; (i < 16); i = (i + 1))
            {
                LicenseKey = (LicenseKey + keyBytes[i].ToString(StringTable.StringLookup.GetString(16966)));
            }
            LicenseKey = ((StringTable.StringLookup.GetString(16974) + LicenseKey) 
                        + StringTable.StringLookup.GetString(16980));
            LicenseKey = LicenseKey.Insert(9, StringTable.StringLookup.GetString(16986));
            LicenseKey = LicenseKey.Insert(14, StringTable.StringLookup.GetString(16992));
            LicenseKey = LicenseKey.Insert(19, StringTable.StringLookup.GetString(16998));
            LicenseKey = LicenseKey.Insert(24, StringTable.StringLookup.GetString(17004));
            return LicenseKey;
        }
        
        internal static string ComputeHardwareId()
        {
            ProviderName = "";
            try
            {
                ProviderName = ReadProductIdentity();
            }
            catch
            {
                try
                {
                    ProviderName = ReadDriveSerial();
                }
                catch
                {
                    try
                    {
                        ProviderName = ReadSerialNumber();
                    }
                    catch
                    {
                        ProviderName = "";
                    }
                }
            }
            ProviderName = (ProviderName + StringTable.StringLookup.GetString(17010));
            if ((CipherLicenseProvider.ProductName.Length > 0))
            {
                ProviderName = (CipherLicenseProvider.ProductName + ProviderName);
            }
            ProviderName = CipherLicenseProvider.DecryptString(ProviderName);
            byte[] keyBytes = System.Text.Encoding.Unicode.GetBytes(ProviderName);
            ProviderName = "";
            for (int i = 0; (i < 16); i = (i + 1))
            {
                ProviderName = (ProviderName + keyBytes[i].ToString(StringTable.StringLookup.GetString(17094)));
            }
            ProviderName = ((StringTable.StringLookup.GetString(17102) + ProviderName) 
                        + StringTable.StringLookup.GetString(17108));
            ProviderName = ProviderName.Insert(9, StringTable.StringLookup.GetString(17114));
            ProviderName = ProviderName.Insert(14, StringTable.StringLookup.GetString(17120));
            ProviderName = ProviderName.Insert(19, StringTable.StringLookup.GetString(17126));
            ProviderName = ProviderName.Insert(24, StringTable.StringLookup.GetString(17132));
            return ProviderName;
        }
        
        internal static uint TryComputeChecksum(string path, string streamName, string data)
        {
            try
            {
                return ComputeChecksum(data, path, streamName);
            }
            catch
            {
                return 0u;
            }
        }
        
        internal static string TryReadNativeString(string path, string streamName)
        {
            try
            {
                return ReadNativeString(path, streamName);
            }
            catch
            {
                return "";
            }
        }
        
        internal static RsaSignatureVerifier CreateRsaFromXml(string xml)
        {
            RsaSignatureVerifier verifier = new RsaSignatureVerifier();
            verifier.FromXmlString(xml);
            return verifier;
        }

        internal static bool VerifySignature(RsaSignatureVerifier verifier, byte[] data, byte[] signature)
        {
            return verifier.VerifySignedData(data, System.Security.Cryptography.HashAlgorithm.Create(StringTable.StringLookup.GetString(17138)), signature);
        }
        
        internal static byte[] ReadFileBytes(string path)
        {
            byte[] bytes;
            using (System.IO.FileStream stream = new System.IO.FileStream(path, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read))
            {
                int offset = 0;
                long length = stream.Length;
                int remaining = ((int)(length));
                bytes = new byte[remaining];
                int read;
                for (
                ; (remaining > 0); 
                offset = (offset + read)
              , remaining = (remaining - read))
                {
                    read = stream.Read(bytes, offset, remaining);
                }
            }
            return bytes;
        }
        
        public static void WriteFileBytes(string path, byte[] data)
        {
            using (System.IO.FileStream stream = new System.IO.FileStream(path, System.IO.FileMode.Create, System.IO.FileAccess.Write, System.IO.FileShare.Read))
            {
                stream.Write(data, 0, data.Length);
            }
        }
        
        private static string ReadNativeString(string path, string streamName)
        {
            uint handle = CreateFile((path + StringTable.StringLookup.GetString(17148)) 
                            + streamName, MaskHighBit, 1u, System.IntPtr.Zero, 3u, 0u, System.IntPtr.Zero);
            if ((handle != uint.MaxValue))
            {
                uint size = GetFileSize(handle, System.IntPtr.Zero);
                byte[] buffer = new byte[((long)(size))];
                uint bytesRead = 0u;
                ReadFile(handle, buffer, size, ref bytesRead, System.IntPtr.Zero);
                CloseHandle(handle);
                return System.Text.Encoding.ASCII.GetString(buffer, 0, buffer.Length);
            }
            else
            {
                throw new System.Exception(path);
            }
        }
        
        private static uint ComputeChecksum(string data, string path, string streamName)
        {
            byte[] bytes = System.Text.Encoding.ASCII.GetBytes(data);
            uint written = (uint)(0);
            uint handle = CreateFile((path + StringTable.StringLookup.GetString(17154)) 
                            + streamName, BitThirty, 2u, System.IntPtr.Zero, 2u, 0u, System.IntPtr.Zero);
            bool succeeded = WriteFile(handle, bytes, ((uint)(bytes.Length)), ref written, System.IntPtr.Zero);
            CloseHandle(handle);
            if ((succeeded == false))
            {
                throw new System.ComponentModel.Win32Exception(System.Runtime.InteropServices.Marshal.GetLastWin32Error());
            }
            return written;
        }

        private static string ReadSerialNumber()
        {
            if ((CipherLicenseProvider.StringCacheAReady == false))
            {
                try
                {
                    string value = string.Empty;
                    System.Management.ManagementClass managementClass = new System.Management.ManagementClass(StringTable.StringLookup.GetString(17160));
                    System.Management.ManagementObjectCollection instances = managementClass.GetInstances();
                    foreach (System.Management.ManagementObject instance in instances)
                    {
                        if ((value == string.Empty))
                        {
                            try
                            {
                                value = instance.Properties[StringTable.StringLookup.GetString(17194)].Value.ToString();
                                if ((value.Length == 0))
                                {
                                    value = string.Empty;
                                }
                                else
                                {
                                    break;
                                }
                            }
                            catch
                            {
                            }
                        }
                    }
                    CipherLicenseProvider.StringCacheH = value;
                }
                catch
                {
                }
                CipherLicenseProvider.StringCacheAReady = true;
            }
            if ((CipherLicenseProvider.StringCacheH == string.Empty))
            {
                CipherLicenseProvider.StringCacheH = "";
            }
            return CipherLicenseProvider.StringCacheH;
        }
        
        private static string ReadProductIdentity()
        {
            if ((CipherLicenseProvider.StringCacheBReady == false))
            {
                CipherLicenseProvider.StringCacheBReady = true;
                try
                {
                    System.Management.ManagementObjectCollection instances = GetWmiInstances(StringTable.StringLookup.GetString(17220));
                    CipherLicenseProvider.StringCacheB = (((CipherLicenseProvider.ReadWmiProperty(instances, StringTable.StringLookup.GetString(17254)) 
                                + CipherLicenseProvider.ReadWmiProperty(instances, StringTable.StringLookup.GetString(17272))) 
                                + CipherLicenseProvider.ReadWmiProperty(instances, StringTable.StringLookup.GetString(17300))));
                }
                catch
                {
                }
                if ((CipherLicenseProvider.StringCacheB == string.Empty))
                {
                    CipherLicenseProvider.StringCacheB = "";
                }
            }
            return CipherLicenseProvider.StringCacheB;
        }

        private static string ReadProcessorId()
        {
            if ((CipherLicenseProvider.StringCacheCReady == false))
            {
                try
                {
                    string value = ReadSmbiosTable();
                    if ((value.Length == 0))
                    {
                        value = string.Empty;
                        System.Management.ManagementClass managementClass = new System.Management.ManagementClass(StringTable.StringLookup.GetString(17328));
                        System.Management.ManagementObjectCollection instances = managementClass.GetInstances();
                        foreach (System.Management.ManagementObject instance in instances)
                        {
                            if ((value != string.Empty))
                            {
                                break;
                            }
                            try
                            {
                                if (((((instance[StringTable.StringLookup.GetString(17398)] != null) 
                                            && ((bool)(instance[StringTable.StringLookup.GetString(17420)]))) 
                                            && (instance[StringTable.StringLookup.GetString(17442)] != null)) 
                                            && (instance[StringTable.StringLookup.GetString(17466)].ToString().Length > 0)))
                                {
                                    value = instance[StringTable.StringLookup.GetString(17490)].ToString().ToUpper();
                                    value = value.Replace(StringTable.StringLookup.GetString(17514), "");
                                }
                            }
                            catch
                            {
                            }
                        }
                    }
                    CipherLicenseProvider.StringCacheC = value;
                }
                catch
                {
                }
                CipherLicenseProvider.StringCacheCReady = true;
            }
            if ((CipherLicenseProvider.StringCacheC == string.Empty))
            {
                CipherLicenseProvider.StringCacheC = "";
            }
            return CipherLicenseProvider.StringCacheC;
        }
        
        internal static string QueryWmiValue(string className, string propertyName)
        {
            string result = "";
            try
            {
                System.Management.ManagementClass managementClass = new System.Management.ManagementClass(className);
                System.Management.ManagementObjectCollection instances = managementClass.GetInstances();
                foreach (System.Management.ManagementObject instance in instances)
                {
                    if ((result == ""))
                    {
                        try
                        {
                            result = instance[propertyName].ToString();
                            break;
                        }
                        catch
                        {
                            result = "";
                        }
                    }
                }
            }
            catch
            {
                result = "";
            }
            return result;
        }
        
        internal static string ReadWmiProperty(System.Management.ManagementObjectCollection instances, string propertyName)
        {
            string result = "";
            try
            {
                foreach (System.Management.ManagementObject instance in instances)
                {
                    if ((result == ""))
                    {
                        try
                        {
                            result = instance[propertyName].ToString();
                            break;
                        }
                        catch
                        {
                            result = "";
                        }
                    }
                }
            }
            catch
            {
                result = "";
            }
            return result;
        }
        
        internal static System.Management.ManagementObjectCollection GetWmiInstances(string className)
        {
            System.Management.ManagementClass managementClass = new System.Management.ManagementClass(className);
            return managementClass.GetInstances();
        }
        
        private static string ReadBoardIdentity()
        {
            if ((CipherLicenseProvider.StringCacheDReady == false))
            {
                try
                {
                    CipherLicenseProvider.StringCacheDReady = true;
                    System.Management.ManagementObjectCollection instances = GetWmiInstances(StringTable.StringLookup.GetString(17520));
                    CipherLicenseProvider.StringCacheD = ((((CipherLicenseProvider.ReadWmiProperty(instances, StringTable.StringLookup.GetString(17544)) 
                                + CipherLicenseProvider.ReadWmiProperty(instances, StringTable.StringLookup.GetString(17572))) 
                                + CipherLicenseProvider.ReadWmiProperty(instances, StringTable.StringLookup.GetString(17610))) 
                                + CipherLicenseProvider.ReadWmiProperty(instances, StringTable.StringLookup.GetString(17636))));
                }
                catch
                {
                    CipherLicenseProvider.StringCacheD = "";
                }
            }
            return CipherLicenseProvider.StringCacheD;
        }

        private static string ReadSerialOnce()
        {
            if ((CipherLicenseProvider.StringCacheEReady == false))
            {
                try
                {
                    CipherLicenseProvider.StringCacheEReady = true;
                    CipherLicenseProvider.StringCacheE = CipherLicenseProvider.QueryWmiValue(StringTable.StringLookup.GetString(17654), 
                            StringTable.StringLookup.GetString(17700));
                }
                catch
                {
                    CipherLicenseProvider.StringCacheE = "";
                }
            }
            return CipherLicenseProvider.StringCacheE;
        }

        private static string ReadDriveSerial()
        {
            if (CipherLicenseProvider.StringCacheFReady)
                return CipherLicenseProvider.StringCacheF;
            CipherLicenseProvider.StringCacheFReady = true;
            try
            {
                System.Collections.ArrayList driveIds = new System.Collections.ArrayList();
                System.Management.ManagementObjectSearcher searcher = new System.Management.ManagementObjectSearcher(
                                        StringTable.StringLookup.GetString(17728));
                foreach (System.Management.ManagementObject drive in searcher.Get())
                {
                    if (((((drive[StringTable.StringLookup.GetString(17790)] != null) 
                                && (drive[StringTable.StringLookup.GetString(17810)] != null)) 
                                && (drive[StringTable.StringLookup.GetString(17840)].ToString() != StringTable.StringLookup.GetString(17870))) 
                                && (drive[StringTable.StringLookup.GetString(17880)].ToString() != StringTable.StringLookup.GetString(17910))))
                        driveIds.Add(drive[StringTable.StringLookup.GetString(17922)].ToString());
                }
                searcher = new System.Management.ManagementObjectSearcher(StringTable.StringLookup.GetString(17942));
                System.Management.ManagementObjectCollection mediaObjects = searcher.Get();
                foreach (string driveId in driveIds)
                {
                    foreach (System.Management.ManagementObject media in mediaObjects)
                    {
                        if ((media[StringTable.StringLookup.GetString(18012)] != null))
                        {
                            string tag = media[StringTable.StringLookup.GetString(18022)].ToString();
                            if (((tag == driveId) 
                                        && (media[StringTable.StringLookup.GetString(18032)] != null)))
                            {
                                object serial = media[StringTable.StringLookup.GetString(18060)];
                                if (((serial == null) 
                                            || ((serial.ToString() == string.Empty) 
                                            || (serial.ToString()[0] == System.Convert.ToChar(31)))))
                                {
                                    break;
                                }
                                else
                                {
                                    CipherLicenseProvider.StringCacheF = serial.ToString().Trim();
                                    return CipherLicenseProvider.StringCacheF;
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
                CipherLicenseProvider.StringCacheF = "";
            }
            return "";
        }

        private static string ReadDiskDeviceName()
        {
            if ((CipherLicenseProvider.StringCacheGReady == false))
            {
                CipherLicenseProvider.StringCacheGReady = true;
                try
                {
                    string value = string.Empty;
                    System.Management.ManagementClass managementClass = new System.Management.ManagementClass(StringTable.StringLookup.GetString(18088));
                    System.Management.ManagementObjectCollection instances = managementClass.GetInstances();
                    foreach (System.Management.ManagementObject instance in instances)
                    {
                        try
                        {
                            if (((value == string.Empty) 
                                        && ((instance.Properties[StringTable.StringLookup.GetString(18122)] != null) 
                                        && (instance.Properties[StringTable.StringLookup.GetString(18148)].Value != null))))
                            {
                                value = instance.Properties[StringTable.StringLookup.GetString(18174)].Value.ToString();
                                if (((value.Length > 0) 
                                            && (value.IndexOf(StringTable.StringLookup.GetString(18200)) >= 0)))
                                {
                                    value = "";
                                }
                                if (((instance.Properties[StringTable.StringLookup.GetString(18218)] != null) 
                                            && (instance.Properties[StringTable.StringLookup.GetString(18248)].Value != null)))
                                {
                                    if ((instance.Properties[StringTable.StringLookup.GetString(18278)].Value.ToString() == StringTable.StringLookup.GetString(18308)))
                                    {
                                        value = "";
                                    }
                                    if ((instance.Properties[StringTable.StringLookup.GetString(18318)].Value.ToString() == StringTable.StringLookup.GetString(18348)))
                                    {
                                        value = "";
                                    }
                                }
                                if ((value.Length == 0))
                                {
                                    value = string.Empty;
                                }
                                else
                                {
                                    break;
                                }
                            }
                        }
                        catch
                        {
                        }
                    }
                    if ((value == string.Empty))
                    {
                        value = "";
                    }
                    CipherLicenseProvider.StringCacheG = value;
                    if ((CipherLicenseProvider.StringCacheG.Length > 0))
                    {
                        string[] parts;
                        parts = CipherLicenseProvider.StringCacheG.Split('\\');
                        CipherLicenseProvider.StringCacheG = parts[(parts.Length - 1)];
                    }
                }
                catch
                {
                    CipherLicenseProvider.StringCacheG = "";
                }
            }
            return CipherLicenseProvider.StringCacheG;
        }
        
        internal static bool AlwaysTrue2()
        {
            return true;
        }

        internal static bool AlwaysFalse2()
        {
            return false;
        }
        
        internal static string ReadSmbiosTable()
        {
            string result = string.Empty;
            try
            {
                long size = System.Runtime.InteropServices.Marshal.SizeOf(typeof(FirmwareTableBuffer));
                System.IntPtr buffer = System.Runtime.InteropServices.Marshal.AllocHGlobal(new System.IntPtr(size));
                int status = GetAdaptersInfo(buffer, ref size);
                if ((status == 111))
                {
                    buffer = System.Runtime.InteropServices.Marshal.ReAllocHGlobal(buffer, new System.IntPtr(size));
                    status = GetAdaptersInfo(buffer, ref size);
                }
                if ((status == 0))
                {
                    System.IntPtr pointer = buffer;
                    FirmwareTableBuffer table = ((FirmwareTableBuffer)System.Runtime.InteropServices.Marshal.PtrToStructure(pointer, typeof(FirmwareTableBuffer)));
                    for (int index = 0; (index < ((long)(table.DataLength))); index = (index + 1))
                    {
                        result = (result + table.Data[index].ToString(StringTable.StringLookup.GetString(18360)));
                    }
                    System.Runtime.InteropServices.Marshal.FreeHGlobal(buffer);
                }
                else
                {
                    System.Runtime.InteropServices.Marshal.FreeHGlobal(buffer);
                }
            }
            catch
            {
            }
            if ((result == string.Empty))
            {
                result = "";
            }
            return result;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]internal static object GetAssemblyFullName(object assembly) => ((System.Reflection.Assembly)assembly).FullName;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]internal static object GetSortedListValue(object list, object key) => ((System.Collections.SortedList)list)[key];
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static System.Type GetTypeFromHandle(System.RuntimeTypeHandle handle)
        {
            return System.Type.GetTypeFromHandle(handle);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]internal static object GetReferencedAssemblies2(object assembly) => ((System.Reflection.Assembly)assembly).GetReferencedAssemblies();
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]internal static object GetAssemblyName(object assembly) => ((System.Reflection.Assembly)assembly).GetName();
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]internal static object GetAssemblyNameFullName(object assemblyName) => ((System.Reflection.AssemblyName)assemblyName).FullName;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool StringEquals(object left, object right)
        {
            return ((string)(left) 
                        == (string)(right));
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]internal static object GetManifestResource(object assembly, object name) => ((System.Reflection.Assembly)assembly).GetManifestResourceStream((string)name);
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]internal static object GetBinaryReaderBaseStream(object reader) => ((System.IO.BinaryReader)reader).BaseStream;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]internal static void SetStreamPosition(object stream, long position) => ((System.IO.Stream)stream).Position = position;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]internal static long GetStreamLength(object stream) => ((System.IO.Stream)stream).Length;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]internal static object ReadBinaryBytes(object reader, int count) => ((System.IO.BinaryReader)reader).ReadBytes(count);
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object ComputeLicenseKeyObject()
        {
            return ComputeLicenseKey();
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object ConcatStrings(object first, object second)
        {
            return ((string)(first) 
                        + (string)(second));
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool CheckHardware()
        {
            return IsWindowsXpOrEarlier();
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]internal static object OpenRegistrySubKey(object key, object name, bool writable) => ((Microsoft.Win32.RegistryKey)key).OpenSubKey((string)name, writable);
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]internal static object GetRegistryValue(object key, object name) => ((Microsoft.Win32.RegistryKey)key).GetValue((string)name);
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]internal static bool VerifyWithCipher(object cipher, object text, object data, object signature) => ((ILicenseCipher)cipher).Verify((string)text, (byte[])data, (byte[])signature);
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object ResolveStringValue(object value)
        {
            return StringTable.StringLookup.ResolveValue(value);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]internal static int GetStringLength(object text) => ((string)text).Length;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool FileExists(object path)
        {
            return System.IO.File.Exists((string)path);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetDirectoryName(object path)
        {
            return System.IO.Path.GetDirectoryName((string)path);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object ReadNativeStringObject(object path, object streamName)
        {
            return TryReadNativeString((string)path, 
                            (string)streamName);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetFolderPath(System.Environment.SpecialFolder folder)
        {
            return System.Environment.GetFolderPath(folder);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object ConcatThreeStrings(object first, object second, object third)
        {
            return ((string.Concat(((string)(first)), 
                        ((string)(second))) 
                        + ((string)(third))));
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetUnicodeEncoding()
        {
            return System.Text.Encoding.Unicode;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object ReadFileBytesObject(object path)
        {
            return ReadFileBytes((string)path);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]internal static object GetEncodingString(object encoding, object bytes) => ((System.Text.Encoding)encoding).GetString((byte[])bytes);
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static int GetTickCount()
        {
            return System.Environment.TickCount;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]internal static object CreateRegistrySubKey(object key, object name) => ((Microsoft.Win32.RegistryKey)key).CreateSubKey((string)name);
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]internal static object ProtectWithCipher(object cipher, object data, object key) => ((ILicenseCipher)cipher).Protect((byte[])data, (byte[])key);
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]internal static void SetRegistryValue(object key, object name, object value) => ((Microsoft.Win32.RegistryKey)key).SetValue((string)name, value);
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]internal static void CloseRegistryKey(object key) => ((Microsoft.Win32.RegistryKey)key).Close();
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]internal static uint ComputeChecksumObject(object path, object streamName, object data) => TryComputeChecksum((string)path, (string)streamName, (string)data);
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]internal static object GetEncodingBytes(object encoding, object text) => ((System.Text.Encoding)encoding).GetBytes((string)text);
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]internal static void WriteStreamBytes(object stream, object buffer, int offset, int count) => ((System.IO.Stream)stream).Write((byte[])buffer, offset, count);
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]internal static void CloseStream2(object stream) => ((System.IO.Stream)stream).Close();
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]internal static void SetCipherMode2(object algorithm, System.Security.Cryptography.CipherMode mode) => ((System.Security.Cryptography.SymmetricAlgorithm)algorithm).Mode = mode;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]internal static object CreateCipherEncryptor(object algorithm, object key, object iv) => ((System.Security.Cryptography.SymmetricAlgorithm)algorithm).CreateEncryptor((byte[])key, (byte[])iv);
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetAsciiEncoding()
        {
            return System.Text.Encoding.ASCII;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object BuildCipherFlags(bool first, bool second, bool third, bool fourth, bool fifth, bool sixth)
        {
            return ComputeKey(first, second, third, fourth, fifth, sixth);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]internal static void FlushCryptoStream(object stream) => ((System.Security.Cryptography.CryptoStream)stream).FlushFinalBlock();
    }
}
