/*
 * Derives a ten-digit hardware identifier from the serial number of the first disk. GetHardwareId
 * calls GetHddSerialNumber, which tries three readers in turn and keeps the first non-empty
 * serial: a WMI Win32_DiskDrive query, an IDE identify command sent with read-write access, and a
 * read-only storage property query. Each reader writes the serial and model into shared static
 * fields as it runs. GetHardwareId reads the model field only after that call, so a reader must
 * run first. The identify reader also fills the static IdSectorList, which Convert2String turns
 * back into text.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Management;
using System.Runtime.InteropServices;
using System.Text;

namespace Lorlevex.Ixrivo.Framework.Util
{
    public static class Hardware
    {
        /// <summary>
        /// Byte count of the identify reply; the decode loop reads exactly this many bytes as 256
        /// 16-bit words.
        /// </summary>
        private const int IdentifyBufferSize = 512;
        private const int DfpGetVersion = 0x00074080;
        private const int DfpReceiveDriveData = 0x0007c088;
        private const int FileDeviceScsi = 0x0000001b;
        private const int IoctlScsiMiniportIdentify = 0x001b0501;
        private const int IoctlScsiMiniport = 0x0004d008;
        private const int IdeAtapiIdentify = 0xa1;  //  Returns ID sector for ATAPI. 
        private const int IdeAtaIdentify = 0xec;  //  Returns ID sector for ATA. 
        private const int IoctlStorageQueryProperty = 0x002d1400;
        /// <summary>
        /// With Pack = 1, SendCmdOutParams marshals to 17 bytes (4 + 12 + 1), so this evaluates to
        /// 529.
        /// </summary>
        private static readonly int SendIdLength = Marshal.SizeOf(typeof(SendCmdOutParams)) + IdentifyBufferSize;

        private const int FileShareRead = 0x00000001;
        private const int FileShareWrite = 0x00000002;
        private const uint GenericRead = 0x80000000;
        private const uint GenericWrite = 0x40000000;
        //  INVALID_HANDLE_VALUE not defined in .NET framework or 3.0 platform. 
        private const int InvalidHandleValue = -1;
        private const int OpenExisting = 0x3;

        /// <summary>
        /// Model text from the last reader that wrote it; GetHardwareId picks its leading digit
        /// from this, and null or empty selects the 7 prefix.
        /// </summary>
        private static string _strHddModelNumber;

        /// <summary>
        /// Serial text stored by whichever reader last ran, alongside the model.
        /// </summary>
        private static string _hddSerialNumber;

        /// <summary>
        /// Holds the 256 identify words filled by ReadPhysicalDriveInNtWithAdminRights and read by
        /// Convert2String; being static, its contents persist between calls until the next identify
        /// read clears and refills it.
        /// </summary>
        private static readonly List<ushort> IdSectorList = new List<ushort>();

        /// <summary>
        /// A failed open is reported by returning INVALID_HANDLE_VALUE, not by an exception, which
        /// is why callers compare the handle against InvalidHandleValue.
        /// </summary>
        [DllImport("Kernel32.dll", CharSet = CharSet.Auto,
             SetLastError = true)]
        private static extern IntPtr CreateFile(
            string lpFileName,
            uint dwDesiredAccess,
            int dwShareMode,
            IntPtr lpSecurityAttributes,
            int dwCreationDisposition,
            int dwFlagsAndAttributes,
            IntPtr hTemplateFile
            );

        [DllImport("Kernel32.dll", CharSet = CharSet.Auto,
             SetLastError = true)]
        private static extern bool CloseHandle(
            IntPtr hObject
            );

        /// <summary>
        /// Sends a control code with raw unmanaged input and output buffers; callers marshal
        /// structures into and out of AllocHGlobal memory around each call.
        /// </summary>
        [DllImport("Kernel32.dll", CharSet = CharSet.Auto,
             SetLastError = true)]
        private static extern bool DeviceIoControl(
            IntPtr hDevice,
            int dwIoControlCode,
            IntPtr lpInBuffer,
            int nInBufferSize,
            IntPtr lpOutBuffer,
            int nOutBufferSize,
            out int lpBytesReturned,
            IntPtr lpOverlapped
            );

        /// <summary>
        /// Rebuilds text from IdSectorList words startIndex through endIndex inclusive, emitting
        /// two characters per word with the high byte first, then trims surrounding whitespace.
        /// Example: word 0x4142 gives "AB", and a range of ten words yields up to 20 characters.
        /// </summary>
        private static string Convert2String(int startIndex, int endIndex)
        {
            var str = new StringBuilder();
            for (var i = startIndex; i <= endIndex; i++)
            {
                char c = Convert.ToChar(IdSectorList[i] / 256);
                str.Append(c);

                c = Convert.ToChar(IdSectorList[i] % 256);
                str.Append(c);
            }

            return str.ToString().Trim();
        }

        /// <summary>
        /// Keeps only the characters at even indices (0, 2, 4, ...) and replaces any kept character
        /// that is not a letter or digit with '0'; null or empty input returns an empty string.
        /// Example: "AB-CD" keeps 'A', '-', 'D' and returns "A0D".
        /// </summary>
        public static string FlipAndCodeBytes(string source)
        {
            if (string.IsNullOrEmpty(source))
            {
                return string.Empty;
            }

            var output = new StringBuilder();
            // Stepping by 2 drops every odd-index character, so the result has (Length + 1) / 2
            // characters.
            for (var i = 0; i < source.Length; i += 2)
            {
                char c = source[i];

                if (!Char.IsLetterOrDigit(c))
                {
                    c = '0';
                }
                output.Append(c);
            }

            return output.ToString();
        }

        /// <summary>
        /// Returns the first non-empty result in the order WMI, read-write identify, read-only
        /// property query, or an empty string when all three come back empty. Each reader that runs
        /// can overwrite the static model, so the model GetHardwareId sees is the one from the last
        /// reader that set it.
        /// </summary>
        private static string GetHddSerialNumber()
        {
            string serialNumber = ReadUsingWin32DiskDrive();

            if (string.IsNullOrEmpty(serialNumber))
            {
                serialNumber = ReadPhysicalDriveInNtWithAdminRights();
                if (string.IsNullOrEmpty(serialNumber))
                {
                    serialNumber = ReadPhysicalDriveInNtWithZeroRights();
                }
            }

            return serialNumber;
        }

        /// <summary>
        /// Returns null when no serial could be read. Otherwise it returns ten decimal digits: the
        /// first encodes the model family, and the other nine come from the folded serial.
        /// </summary>
        public static string GetHardwareId()
        {
            string hardDiskSerialNumber = GetHddSerialNumber();

            if (string.IsNullOrEmpty(hardDiskSerialNumber))
            {
                return null;
            }
            ulong id = 0;
            // Each character other than '-' multiplies the running value by 10 and then adds a
            // weight. Digits 0–9 add their own value, letters A–Z in either case add 10–35, and
            // any other character adds nothing but still shifts. Example: serial "1A" gives 0*10+1
            // = 1, then 1*10+10 = 20.
            foreach (var ch in hardDiskSerialNumber.Where(ch => ch != '-'))
            {
                // ulong arithmetic is unchecked by default, so long serials wrap modulo 2^64
                // instead of throwing; only the value modulo 10^9 survives below.
                id = id*10;
                switch (ch)
                {
                    case '0':
                        {
                            id += 0;
                        }
                        break;
                    case '1':
                        {
                            id += 1;
                        }
                        break;
                    case '2':
                        {
                            id += 2;
                        }
                        break;
                    case '3':
                        {
                            id += 3;
                        }
                        break;
                    case '4':
                        {
                            id += 4;
                        }
                        break;
                    case '5':
                        {
                            id += 5;
                        }
                        break;
                    case '6':
                        {
                            id += 6;
                        }
                        break;
                    case '7':
                        {
                            id += 7;
                        }
                        break;
                    case '8':
                        {
                            id += 8;
                        }
                        break;
                    case '9':
                        {
                            id += 9;
                        }
                        break;
                    case 'A':
                    case 'a':
                        {
                            id += 10;
                        }
                        break;
                    case 'B':
                    case 'b':
                        {
                            id += 11;
                        }
                        break;
                    case 'C':
                    case 'c':
                        {
                            id += 12;
                        }
                        break;
                    case 'D':
                    case 'd':
                        {
                            id += 13;
                        }
                        break;
                    case 'E':
                    case 'e':
                        {
                            id += 14;
                        }
                        break;
                    case 'F':
                    case 'f':
                        {
                            id += 15;
                        }
                        break;
                    case 'G':
                    case 'g':
                        {
                            id += 16;
                        }
                        break;
                    case 'H':
                    case 'h':
                        {
                            id += 17;
                        }
                        break;
                    case 'I':
                    case 'i':
                        {
                            id += 18;
                        }
                        break;
                    case 'J':
                    case 'j':
                        {
                            id += 19;
                        }
                        break;
                    case 'K':
                    case 'k':
                        {
                            id += 20;
                        }
                        break;
                    case 'L':
                    case 'l':
                        {
                            id += 21;
                        }
                        break;
                    case 'M':
                    case 'm':
                        {
                            id += 22;
                        }
                        break;
                    case 'N':
                    case 'n':
                        {
                            id += 23;
                        }
                        break;
                    case 'O':
                    case 'o':
                        {
                            id += 24;
                        }
                        break;
                    case 'P':
                    case 'p':
                        {
                            id += 25;
                        }
                        break;
                    case 'Q':
                    case 'q':
                        {
                            id += 26;
                        }
                        break;
                    case 'R':
                    case 'r':
                        {
                            id += 27;
                        }
                        break;
                    case 'S':
                    case 's':
                        {
                            id += 28;
                        }
                        break;
                    case 'T':
                    case 't':
                        {
                            id += 29;
                        }
                        break;
                    case 'U':
                    case 'u':
                        {
                            id += 30;
                        }
                        break;
                    case 'V':
                    case 'v':
                        {
                            id += 31;
                        }
                        break;
                    case 'W':
                    case 'w':
                        {
                            id += 32;
                        }
                        break;
                    case 'X':
                    case 'x':
                        {
                            id += 33;
                        }
                        break;
                    case 'Y':
                    case 'y':
                        {
                            id += 34;
                        }
                        break;
                    case 'Z':
                    case 'z':
                        {
                            id += 35;
                        }
                        break;
                }
            }

            // Keeps the low nine decimal digits, so id is below 1,000,000,000, and adding any of
            // the offsets below always gives exactly ten digits. Example: 20 with a "WDC " model
            // becomes 5000000020.
            id = id%1000000000;
            // Sets the leading digit from the model: 7 for no model, 3 for "IBM-", 4 for "MAXTOR"
            // or "Maxtor", 5 for "WDC ", and 6 otherwise. The checks run in this order and are
            // case-sensitive, so a model matching several patterns takes the first.
            if (string.IsNullOrEmpty(_strHddModelNumber))
            {
                id = id + 7000000000;
            }
            else if (_strHddModelNumber.Contains("IBM-"))
            {
                id = id + 3000000000;
            }
            else if (_strHddModelNumber.Contains("MAXTOR") || _strHddModelNumber.Contains("Maxtor"))
            {
                id = id + 4000000000;
            }
            else if (_strHddModelNumber.Contains("WDC "))
            {
                id = id + 5000000000;
            }
            else
            {
                id = id + 6000000000;
            }

            // The value above always has ten digits, so Substring(0, 10) returns the whole string.
            return id.ToString().Substring(0, 10);         
        }

        #region WIN NT

        #region admin

        /// <summary>
        /// Opens the first physical drive for read and write and asks the driver for its version
        /// and IDE device map. If any device is mapped, it sends an identify command and decodes
        /// the 512-byte reply into IdSectorList. It sets both static fields and returns the serial
        /// from words 10–19. It returns an empty string when the drive cannot be opened or the
        /// device map is zero.
        /// </summary>
        public static string ReadPhysicalDriveInNtWithAdminRights()
        {
            var serialNumber = string.Empty;

            IntPtr clientPipeHandle = CreateFile(
                @"\\.\PHYSICALDRIVE0",
                GenericRead | GenericWrite,
                FileShareRead | FileShareWrite,
                IntPtr.Zero,
                OpenExisting,
                0,
                IntPtr.Zero);

            // Unmanaged buffers are allocated and freed only inside this block.
            if (clientPipeHandle != new IntPtr(InvalidHandleValue))
            {
                int size = Marshal.SizeOf(typeof (GetVersionOutParams));
                IntPtr buffer = Marshal.AllocHGlobal(size);

                int returnedBytes;
                DeviceIoControl(
                    clientPipeHandle,
                    DfpGetVersion,
                    IntPtr.Zero,
                    0,
                    buffer,
                    size,
                    out returnedBytes,
                    IntPtr.Zero);

                // Copies the version reply into a managed struct; only bIDEDeviceMap is consulted.
                var output_info = (GetVersionOutParams) Marshal.PtrToStructure(buffer, typeof (GetVersionOutParams));

                // A zero device map skips the identify command, leaving serialNumber empty and the
                // static fields untouched by this reader.
                if (output_info.bIDEDeviceMap > 0)
                {
                    int i = output_info.bIDEDeviceMap & 0x10;
                    byte bIDCmd;

                    // When bit 0x10 of the device map is set this picks 0xA1, the value of
                    // IdeAtapiIdentify; when clear it picks 0xEC, the value of IdeAtaIdentify.
                    bIDCmd = (byte)(i == 0 ? 0xEC : 0xA1);

                    // Input block for the identify command on drive number 0, asking for one
                    // sector into a 512-byte buffer; the register values go to the driver as
                    // given.
                    var scip = new SendCmdInParams
                                   {
                                       cBufferSize = IdentifyBufferSize,
                                       irDriveRegs =
                                           {
                                               bFeaturesReg = 0,
                                               bSectorCountReg = 1,
                                               bCylLowReg = 0,
                                               bCylHighReg = 0,

                                               bDriveHeadReg = Convert.ToByte(160),
                                               bCommandReg = bIDCmd
                                           },
                                       bDriveNumber = Convert.ToByte(0)
                                   };

                    scip.cBufferSize = 512;

                    IntPtr cmdInParam =
                        Marshal.AllocHGlobal(Marshal.SizeOf(typeof (SendCmdInParams)));

                    Marshal.StructureToPtr(scip, cmdInParam, true);

                    // SendCmdOutParams is 17 bytes, so this array holds 528 bytes, just enough for
                    // the decode loop's last read at byte 527.
                    var on_buffer = new byte[Marshal.SizeOf(typeof (SendCmdOutParams)) + IdentifyBufferSize - 1];
                    IntPtr cmdOutParam = Marshal.AllocHGlobal(Marshal.SizeOf(on_buffer.Length) * on_buffer.Length);

                    DeviceIoControl(
                        clientPipeHandle,
                        DfpReceiveDriveData,
                        cmdInParam,
                        Marshal.SizeOf(typeof (SendCmdInParams)) - 1,
                        cmdOutParam,
                        Marshal.SizeOf(typeof (SendCmdOutParams)) + IdentifyBufferSize - 1,
                        out returnedBytes,
                        IntPtr.Zero);

                    // Copies the reply into managed memory so BitConverter can decode it.
                    Marshal.Copy(cmdOutParam, on_buffer, 0, on_buffer.Length);

                    // Clears words left by an earlier call, so the list holds exactly the 256
                    // words of this reply.
                    if (IdSectorList.Count > 0)
                    {
                        IdSectorList.Clear();
                    }

                    // Reads 256 words from bytes 16 through 527, where bBuffer begins in the
                    // packed SendCmdOutParams. BitConverter uses machine byte order, and
                    // Convert2String then emits each word's high byte first.
                    for (int i1 = 0; i1 < IdentifyBufferSize; i1 += 2)
                    {
                        var ushort_val = BitConverter.ToUInt16(on_buffer, i1 + 16);
                        IdSectorList.Add(ushort_val);
                    }

                    // Words 10 through 19 become the serial, up to 20 characters.
                    var s = Convert2String(10, 19).Trim();
                    serialNumber = s;
                    _hddSerialNumber = s;
                    // Words 27 through 46 (0x1b is 27) become the model, up to 40 characters,
                    // which GetHardwareId later matches against its patterns.
                    _strHddModelNumber = Convert2String(0x1b, 46).Trim();

                    // Frees both command buffers before leaving the device-map branch.
                    Marshal.FreeHGlobal(cmdInParam);
                    Marshal.FreeHGlobal(cmdOutParam);
                }

                Marshal.FreeHGlobal(buffer);
            }
            CloseHandle(clientPipeHandle);

            return serialNumber;
        }

        #region DataStructures

        /// <summary>
        /// Register block embedded in SendCmdInParams; with Pack = 1 its eight bytes lie in
        /// declaration order, so reordering fields changes what the driver receives.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        private struct IdeRegs
        {
            public byte bFeaturesReg;
            // Used for specifying SMART "commands".
            public byte bSectorCountReg;
            // IDE sector count register
            private readonly byte bSectorNumberReg;
            // IDE sector number register
            public byte bCylLowReg;
            // IDE low order cylinder value
            public byte bCylHighReg;
            // IDE high order cylinder value
            public byte bDriveHeadReg;
            // IDE drive/head register
            public byte bCommandReg;
            // Actual IDE command.
            private readonly byte bReserved; // reserved for future use.  Must be zero.
        }
        /// <summary>
        /// Marshalled input for the DfpReceiveDriveData request. Pack = 1 keeps it at 33 bytes (4 +
        /// 8 + 1 + 3 + 16 + 1), and the ByValArray sizes fix the length of each block.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        private struct SendCmdInParams
        {
            public uint cBufferSize;
            // Buffer size in bytes

            public IdeRegs irDriveRegs;
            // Structure with drive register values.

            public byte bDriveNumber;
            // Physical drive number to send 
            // command to (0,1,2,3).

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            private readonly byte[] bReserved;
            // Reserved for future expansion.

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            private readonly uint[] dwReserved;
            // For future use.

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            private readonly byte[] bBuffer;
            // Input buffer.
        }

        /// <summary>
        /// Twelve bytes when packed (1 + 1 + 2 + 8); its size determines where bBuffer starts in
        /// SendCmdOutParams.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        private struct DriverStatus
        {
            private readonly byte bDriverError;  //  Error code from driver, or 0 if no error.
            private readonly byte bIDEStatus;    //  Contents of IDE Error register.
            //  Only valid when bDriverError is SMART_IDE_ERROR.
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            private readonly byte[] bReserved;    //  Reserved for future expansion.
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            private readonly uint[] dwReserved;   //  Reserved for future expansion.
        }

        /// <summary>
        /// cBufferSize (4 bytes) plus DriverStatus (12 bytes) place bBuffer at offset 16, which is
        /// where the decode loop starts reading.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        private struct SendCmdOutParams
        {
            private readonly uint cBufferSize;
            //  Size of bBuffer in bytes

            private readonly DriverStatus DriverStatus;
            //  Driver status structure.

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            private readonly byte[] bBuffer;  //  Buffer of arbitrary length in which to store the data read from the drive.
        }

        /// <summary>
        /// Reply to DfpGetVersion, 24 bytes when packed; bIDEDeviceMap is the only field read, so
        /// its offset of 3 must be kept.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        private struct GetVersionOutParams
        {
            private readonly byte bVersion;      // Binary driver version.

            private readonly byte bRevision;      // Binary driver revision.

            private readonly byte bReserved;      // Not used.

            public readonly byte bIDEDeviceMap;
            // Bit map of IDE devices.

            private readonly uint fCapabilities;
            // Bit mask of driver capabilities.

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            private readonly uint[] dwReserved;  // For future use.
        }
        #endregion

        #endregion

        #region std

        #region DataStructures

        /// <summary>
        /// Header of the storage property reply. With Pack = 1 and default ANSI struct marshalling,
        /// each char field takes one byte, which places ProductIdOffset at byte 16 and
        /// SerialNumberOffset at byte 24. The reader adds both offsets to the start of the reply
        /// buffer.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        private struct StorageDeviceDescriptor
        {
            private readonly uint Version;
            private readonly uint Size;
            private readonly char DeviceType;
            private readonly char DeviceTypeModifier;
            private readonly byte RemovableMedia;
            private readonly byte CommandQueueing;
            private readonly uint VendorIdOffset;
            public readonly uint ProductIdOffset;
            private readonly uint ProductRevisionOffset;
            public readonly uint SerialNumberOffset;
            /// <summary>
            /// The enum field marshals as a 4-byte integer.
            /// </summary>
            private readonly StorageBusType BusType;
            private readonly uint RawPropertiesLength;
            private readonly IntPtr RawDeviceProperties; 
            
        }

        /// <summary>
        /// Input to IoctlStorageQueryProperty; AdditionalParameters is never assigned and stays
        /// zero.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        private struct StoragePropertyQuery
        {
            public StoragePropertyId PropertyId;
            public StorageQueryType QueryType;
            private readonly IntPtr AdditionalParameters;
        }

        /// <summary>
        /// Values run from 0 up to BusTypeRaid = 8, with BusTypeMaxReserved fixed at 0x7F.
        /// </summary>
        private enum StorageBusType
        {
            BusTypeUnknown = 0,
            BusTypeScsi,
            BusTypeAtapi,
            BusTypeAta,
            BusType1394,
            BusTypeSsa,
            BusTypeFibre,
            BusTypeUsb,
            BusTypeRaid,
            BusTypeMaxReserved = 0x7F
        } ;

        /// <summary>
        /// Only PropertyStandardQuery (0) is sent by the property reader.
        /// </summary>
        private enum StorageQueryType
        {
            PropertyStandardQuery = 0,
            PropertyExistsQuery,
            PropertyMaskQuery,
            PropertyQueryMaxDefined
        } ;

        /// <summary>
        /// StorageDeviceProperty (0) selects the device descriptor that
        /// ReadPhysicalDriveInNtWithZeroRights parses.
        /// </summary>
        private enum StoragePropertyId
        {
            StorageDeviceProperty = 0,
            StorageAdapterProperty
        } ;

        #endregion

        /// <summary>
        /// Opens the first physical drive read-only and issues a standard device-property query
        /// into a 1024-byte buffer. It then reads the serial and product ID strings at the offsets
        /// the descriptor reports. Whenever the drive opens, both strings overwrite the static
        /// fields, even if empty. Returns the trimmed serial, or an empty string when the drive
        /// cannot be opened.
        /// </summary>
        public static string ReadPhysicalDriveInNtWithZeroRights()
        {
            string serialNumber = string.Empty;
            var output = new StringBuilder();

            IntPtr clientPipeHandle = CreateFile(
                @"\\.\PHYSICALDRIVE0",
                GenericRead,
                FileShareRead | FileShareWrite,
                IntPtr.Zero,
                OpenExisting,
                0,
                IntPtr.Zero);

            if (clientPipeHandle != new IntPtr(InvalidHandleValue))
            {
               
                try
                {
                    var query = new StoragePropertyQuery
                                    {
                                        PropertyId = StoragePropertyId.StorageDeviceProperty,
                                        QueryType = StorageQueryType.PropertyStandardQuery
                                    };
                    int size = Marshal.SizeOf(typeof(StoragePropertyQuery));

                    IntPtr buffer = Marshal.AllocHGlobal(size);
                    Marshal.StructureToPtr(query, buffer, true);

                    var outputBuffer = Marshal.AllocHGlobal(1024);
                    int outputBytes;

                    DeviceIoControl(
                        clientPipeHandle,
                        IoctlStorageQueryProperty,
                        buffer,
                        size,
                        outputBuffer,
                        1024,
                        out outputBytes,
                        IntPtr.Zero);

                    var descriptor =
                        (StorageDeviceDescriptor)
                        Marshal.PtrToStructure(outputBuffer, typeof (StorageDeviceDescriptor));
                    // The buffer address is taken as a 64-bit integer so the descriptor offsets
                    // can be added to locate each string.
                    long outputBuffer2 = outputBuffer.ToInt64();
                    string serialNumberStr = string.Empty;
                    // An offset of 0 means the field is absent, leaving the string empty.
                    if (descriptor.SerialNumberOffset != 0)
                    {
                        // PtrToStringAnsi reads up to the first zero byte; FlipAndCodeBytes then
                        // keeps every other character and turns non-alphanumerics into '0'.
                        serialNumberStr = FlipAndCodeBytes(
                            Marshal.PtrToStringAnsi(
                                new IntPtr(outputBuffer2 + descriptor.SerialNumberOffset)));
                    }
                    string productId = string.Empty;
                    if (descriptor.ProductIdOffset != 0)
                    {
                        // The product ID is stored unchanged and becomes the model text tested by
                        // GetHardwareId.
                        productId = Marshal.PtrToStringAnsi(new IntPtr(outputBuffer2 + descriptor.ProductIdOffset));
                    }

                    _hddSerialNumber = serialNumberStr;
                    _strHddModelNumber = productId;

                     
                    Marshal.FreeHGlobal(outputBuffer);
                    Marshal.FreeHGlobal(buffer);

                    output.Append(serialNumberStr);
                }
                finally
                {
                    // Closing the handle and trimming the result in finally means both happen even
                    // when an exception propagates.
                    CloseHandle(clientPipeHandle);
                    serialNumber = output.ToString().Trim();
                }

            } 


            return serialNumber;
        }
        #endregion

        #endregion

        #region WMI MEthod

        #region WMI

        /// <summary>
        /// Collects the property names of WMI's Win32_DiskDrive class, then walks its instances. It
        /// records Model when that name comes up and returns as soon as SerialNumber comes up. The
        /// return therefore happens on the first instance, and Model is captured only if it is
        /// enumerated before SerialNumber.
        /// </summary>
        public static string ReadUsingWin32DiskDrive()
        {
            var description = new StringCollection();

            var classObject = new ManagementClass("Win32_DiskDrive");
            PropertyDataCollection properties = classObject.Properties;

            foreach (PropertyData diskProperty in properties)
            {
                description.Add(diskProperty.Name);
            }

            ManagementObjectCollection managementObjectCollection = classObject.GetInstances();

            foreach (ManagementObject managementObject in managementObjectCollection)
            {
                foreach (string str in description)
                {
                    if (str == "Model")
                    {
                        // Overwrites the static model that GetHardwareId later inspects.
                        _strHddModelNumber = managementObject[str].ToString();
                    }

                    if (str == "SerialNumber")
                    {
                        // The serial is thinned to every other character and stored before
                        // returning; an empty value here still sends GetHddSerialNumber on to the
                        // other readers.
                        _hddSerialNumber = FlipAndCodeBytes(managementObject[str].ToString()).Trim();

                        return _hddSerialNumber;
                    }
                }

            }

            // Reached when there are no instances or the class lists no SerialNumber property.
            return string.Empty;
        }

        #endregion        

        #endregion
    }
}
