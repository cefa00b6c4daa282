/*
 * Uploads firmware to a Bluetooth LE device through one OTA service, run as a numbered state
 * machine. TestServiceExists creates an instance only for a matching service UUID.
 * SubscribeToServStatus comes before StartProcess so that status notifications can advance the
 * sequence. StartProcess appends an XOR checksum and enters DoStep, which writes the
 * memory-device, GPIO-map, patch-length and patch-data characteristics, then the end command and,
 * if confirmed, the reboot command. Each step either advances from its own write completion
 * through AfterWrite, or sets _step to 0 and waits for a status byte equal to _expectedValue
 * before _nextStep runs.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class GrushOTAScript
{
	const string _otaService         = "0000FEF5-0000-1000-8000-00805F9B34FB";
	const string _otaMemDev          = "8082CAA8-41A6-4021-91C6-56F9B954CC34";
	const string _otaGpioMap         = "724249F0-5EC3-4B5F-8804-42345AF08651";
	const string _otaMemInfo         = "6C53DB25-47A1-45FE-A022-7C92FB334FD4";
	const string _otaPatchLen        = "9D84B9A3-000C-49D8-9183-855B673FDA31";
	const string _otaPatchData       = "457871E8-D516-4CA1-9116-57D0B17B9CB2";
	const string _otaServStatus      = "5F78DF94-798C-46F5-990A-B3EB6A065C88";
	const string _otaVersion         = "64B4E8B5-0DE5-401B-A21D-ACC8DB3B913A";
	const string _otaPatchDataCharSize = "42C3DFDD-77BE-4D9C-8454-8F875267FB3B";
	const string _otaMtu              = "B7DE1EEA-823D-43BB-A3AF-C4903DFCE23C";
	const string _otaL2CapPsm         = "61C8849C-F639-4765-946E-5C3419BEBB2A";

	enum SPOTA_STATUS_VALUES
	{
		SPOTAR_SRV_STARTED = 0x01,
		SPOTAR_CMP_OK = 0x02,
		SPOTAR_SRV_EXIT = 0x03,
		SPOTAR_CRC_ERR = 0x04,
		SPOTAR_PATCH_LEN_ERR = 0x05,
		SPOTAR_EXT_MEM_WRITE_ERR = 0x06,
		SPOTAR_INT_MEM_ERR = 0x07,
		SPOTAR_INVAL_MEM_TYPE = 0x08,
		SPOTAR_APP_ERROR = 0x09,
		SPOTAR_IMG_STARTED = 0x10,
		SPOTAR_INVAL_IMG_BANK = 0x11,
		SPOTAR_INVAL_IMG_HDR = 0x12,
		SPOTAR_INVAL_IMG_SIZE = 0x13,
		SPOTAR_INVAL_PRODUCT_HDR = 0x14,
		SPOTAR_SAME_IMG_ERR = 0x15,
		SPOTAR_EXT_MEM_READ_ERR = 0x16
	}

	enum TYPE_SUOTA_OR_SPOTA
	{
		SUOTA = 0,
		SPOTA = 1
	}

	enum MEM_TYPE
	{
		MEM_TYPE_SUOTA_I2C = 0x12,
		MEM_TYPE_SUOTA_SPI = 0x13,
		MEM_TYPE_SPOTA_SYSTEM_RAM = 0x00,
		MEM_TYPE_SPOTA_RETENTION_RAM = 0x01,
		MEM_TYPE_SPOTA_I2C = 0x02,
		MEM_TYPE_SPOTA_SPI = 0x03
	}

	enum MEM_BANK
	{
		MEM_BANK_OLDEST = 0x00,
		MEM_BANK_1      = 0x01,
		MEM_BANK_2      = 0x02
	}

	enum GPIO
	{
		P0_0 = 0x00,
		P0_1 = 0x01,
		P0_2 = 0x02,
		P0_3 = 0x03,
		P0_4 = 0x04,
		P0_5 = 0x05,
		P0_6 = 0x06,
		P0_7 = 0x07,

		P1_0 = 0x10,
		P1_1 = 0x11,
		P1_2 = 0x12,
		P1_3 = 0x13,

		P2_0 = 0x20,
		P2_1 = 0x21,
		P2_2 = 0x22,
		P2_3 = 0x23,
		P2_4 = 0x24,
		P2_5 = 0x25,
		P2_6 = 0x26,
		P2_7 = 0x27,
		P2_8 = 0x28,
		P2_9 = 0x29,

		P3_0 = 0x30,
		P3_1 = 0x31,
		P3_2 = 0x32,
		P3_3 = 0x33,
		P3_4 = 0x34,
		P3_5 = 0x35,
		P3_6 = 0x36,
		P3_7 = 0x37
	}

	const int SUOTA_VERSION_1_1 = 11;
	const int SUOTA_VERSION_1_2 = 12;
	const int SUOTA_VERSION_1_3 = 13;

	const int DEFAULT_MTU = 23;
	const int DEFAULT_FILE_CHUNK_SIZE = 20;

	public string _deviceAddress;
	public int Subscribed = 0;

	int _chunkSize = DEFAULT_FILE_CHUNK_SIZE;
	/// <summary>
	/// Bytes per block announced through the patch-length characteristic; step 5 shrinks it to the
	/// final block's length.
	/// </summary>
	short _blockSize = 240;

	MEM_TYPE _memoryType = MEM_TYPE.MEM_TYPE_SUOTA_SPI;
	/// <summary>
	/// _step selects the next DoStep case, and 0 means a status notification is awaited. That
	/// notification must equal _expectedValue (0 when nothing is awaited) before _step becomes
	/// _nextStep.
	/// </summary>
	int _step = 0;
	int _expectedValue = 0;
	int _nextStep = 0;

	int _blockStartByte = 0;
	int _patchBaseAddress = 0;

	int _i2cAddress = 0;
	byte _i2cSDAAddress = 0;
	byte _i2cSCLAddress = 0;

	byte _spiMOSIAddress = 6;
	byte _spiMISOAddress = 5;

	byte _spiCSAddress = 3;
	byte _spiSCKAddress = 0;

	byte[] _fileData = null;

	Action<float> _progressCallback = null;
	Func<bool> _askRebootCallback = null;
	Action<string> _doneCallback = null;

	/// <summary>
	/// Returns a new instance when the service UUID, expanded with FullUUID and upper-cased, equals
	/// _otaService; otherwise returns null.
	/// </summary>
	public static GrushOTAScript TestServiceExists (string service)
	{
		GrushOTAScript otaManager = null;

		BluetoothLEHardwareInterface.Log(string.Format("***** test: {0}, {1}", BluetoothLEHardwareInterface.FullUUID(service).ToUpper(), _otaService));
		if (BluetoothLEHardwareInterface.FullUUID(service).ToUpper().Equals(_otaService))
			otaManager = new GrushOTAScript();

		return otaManager;
	}

	/// <summary>
	/// Sets Subscribed to 1 after issuing the subscription, and to 2 inside the subscription
	/// callback, which then runs subscribedAction.
	/// </summary>
	public void SubscribeToServStatus (string deviceAddress, Action subscribedAction)
	{
		_deviceAddress = deviceAddress;
		BluetoothLEHardwareInterface.SubscribeCharacteristicWithDeviceAddress(_deviceAddress, 
			_otaService, 
			_otaServStatus, 
			(notificationAddress, notificationCharacteristic)=>
			{
				Subscribed = 2;
				if (subscribedAction != null)
					subscribedAction();
			},
			(address, characteristic, bytes) => 
			{
				byte status = bytes[0];
				string msg = GetErrorMessage(status);
				BluetoothLEHardwareInterface.Log(msg);
				// Status bytes that arrive while nothing is awaited are only logged. A match
				// advances to _nextStep. Any other value ends the upload: the logged message goes
				// to the done callback, and _step stays 0, so no later write continues.
				if (_expectedValue != 0)
				{
					if (status == _expectedValue)
					{
						_step = _nextStep;
						_expectedValue = 0;
						DoStep();
					}
					else
					{
						if (_doneCallback != null)
							_doneCallback(msg);
						_expectedValue = 0;
					}
				}
			});
		Subscribed = 1;
	}

	public void StartProcess (byte[] fileData, 
		Action<float> progressCallback, 
		Func<bool> askRebootCallback, 
		Action<string> doneCallback)
	{
		_progressCallback = progressCallback;
		_askRebootCallback = askRebootCallback;
		_doneCallback = doneCallback;

		_fileData = fileData;
		// The checksum byte is part of the uploaded data, so it counts toward block sizes and
		// progress.
		AppendChecksum();
		_step = 1;
		DoStep();

	}

	/// <summary>
	/// Write completions advance only when the step has set a positive _step. Waiting steps set
	/// _step to 0, so their completions are ignored, and 7 is excluded, so the reboot prompt is
	/// reached only through a status match.
	/// </summary>
	void AfterWrite()
	{
		if (_step > 0 && _step != 7)
			DoStep();
	}

	void DoStep()
	{
		switch (_step)
		{
			case 1:
				_step = 0;
				_expectedValue = (int)SPOTA_STATUS_VALUES.SPOTAR_IMG_STARTED;
				_nextStep = 2;

				// The memory type goes in the top byte and the base address in the low 24 bits.
				// SPI 0x13 with base 0 gives 0x13000000, which BitConverter writes in host byte
				// order (00-00-00-13 on little-endian).
				int memDevValue = ((((int)_memoryType) << 24) | ((_patchBaseAddress) & 0xFFFFFF ) );
				byte[] memDevData = BitConverter.GetBytes(memDevValue);
				BluetoothLEHardwareInterface.Log(string.Format("memDevData: {0}", BitConverter.ToString(memDevData)));
				BluetoothLEHardwareInterface.WriteCharacteristic(_deviceAddress, _otaService, _otaMemDev, memDevData, memDevData.Length, true, (characteristic)=>
					{
						AfterWrite();
					});
				break;
			case 2:
				int memInfoValue = 0;
				// I2C packs the device address into the upper 16 bits, followed by the SCL and SDA
				// pins. SPI packs the MISO, MOSI, CS and SCK pins one per byte, so the defaults 5,
				// 6, 3, 0 give 0x05060300. Other memory types send 0.
				if ( _memoryType == MEM_TYPE.MEM_TYPE_SUOTA_I2C)
				{
					memInfoValue = ((_i2cAddress & 0xFFFF) << 16) 
						| (_i2cSCLAddress << 8) 
						| _i2cSDAAddress;
				}
				else if (_memoryType == MEM_TYPE.MEM_TYPE_SUOTA_SPI)
				{
					memInfoValue = (_spiMISOAddress << 24) 
						| (_spiMOSIAddress << 16) 
						| (_spiCSAddress << 8) 
						| _spiSCKAddress;
				}

				// Set before the write so that its completion runs step 3, which resets the block
				// offset and goes straight on to step 4.
				_step = 3;
				byte[] memInfoData = BitConverter.GetBytes(memInfoValue);
				BluetoothLEHardwareInterface.Log(string.Format("memInfoData: {0}", BitConverter.ToString(memInfoData)));
				BluetoothLEHardwareInterface.WriteCharacteristic(_deviceAddress, _otaService, _otaGpioMap, memInfoData, memInfoData.Length, true, (characteristic)=>
					{
						AfterWrite();
					});
				break;
			case 3:
				_blockStartByte = 0;
				_step = 4;
				DoStep();
				break;
			case 4:
				_step = 5;
				// _blockSize is a short, so this sends two bytes; 240 becomes F0-00 on
				// little-endian hosts.
				byte[] patchLengthData = BitConverter.GetBytes(_blockSize);
				BluetoothLEHardwareInterface.WriteCharacteristic(_deviceAddress, _otaService, _otaPatchLen, patchLengthData, patchLengthData.Length, true, (characteristic)=>
					{
						AfterWrite();
					});
				break;
			case 5:
				// Waits for SPOTAR_CMP_OK after each block. _nextStep stays 5 for another full
				// block unless the block-end check below changes it.
				_step = 0;
				_expectedValue = (int)SPOTA_STATUS_VALUES.SPOTAR_CMP_OK;
				_nextStep = 5;

				int dataLength = _fileData.Length;
				int chunkStartByte = 0;
				Action doIt = null;
				// doIt sends one chunk and calls itself again from the write completion until the
				// block is full. chunkStartByte is local to this run of step 5, so each block
				// starts at offset 0.
				doIt = ()=>
				{
					int blockRemainingLength = _blockSize - chunkStartByte;
					int chunkLength = (blockRemainingLength < _chunkSize) ? blockRemainingLength : _chunkSize;
					BluetoothLEHardwareInterface.Log(string.Format("Sending bytes {0} to {1} of ({2}/{3}) of {4}", (_blockStartByte+chunkStartByte+1),(_blockStartByte+chunkStartByte+chunkLength), chunkStartByte+chunkLength, _blockSize, dataLength));

					// Progress is cumulative over all the data and is passed as a whole
					// percentage; the first 20-byte chunk of 501 bytes gives 3.
					float progress = (float)(_blockStartByte+chunkStartByte+chunkLength)/dataLength;
					BluetoothLEHardwareInterface.Log(string.Format("Progress: {0}", (int)(progress * 100)));
					if (_progressCallback != null)
						_progressCallback( (int)(progress * 100) );

					byte[] chunkData = new byte[chunkLength];
					Array.Copy(_fileData, _blockStartByte+chunkStartByte, chunkData, 0, chunkLength);
					chunkStartByte = chunkStartByte+chunkLength;

					// Example at block end: 500 file bytes plus the checksum make 501. Two full
					// 240-byte blocks leave 21, so _blockSize becomes 21 and step 4 announces the
					// new length; after that block the remainder is 0 and step 6 follows.
					if (chunkStartByte >= _blockSize)
					{
						_blockStartByte = _blockStartByte + _blockSize;
						int remainingLength = dataLength - _blockStartByte;
						if(remainingLength == 0)
						{
							_nextStep = 6;
						}
						else if(remainingLength < _blockSize)
						{
							_blockSize = (short)remainingLength;
							_nextStep = 4;
						}
					}

					BluetoothLEHardwareInterface.WriteCharacteristic(_deviceAddress, _otaService, _otaPatchData, chunkData, chunkData.Length, true, (characteristic) =>
					{
						// The last chunk's completion goes to AfterWrite, which does nothing while
						// _step is 0; the next move comes from the status notification.
						if (chunkStartByte < _blockSize)
						{
							doIt();
						}
						else
						{
							AfterWrite();
						}
					});
					
				};
				doIt();
				break;
			case 6:
				_step = 0;
				_expectedValue = (int)SPOTA_STATUS_VALUES.SPOTAR_CMP_OK;
				_nextStep = 7;
				// The end command is written to the memory-device characteristic, and
				// SPOTAR_CMP_OK must arrive before step 7 runs.
				UInt32 endSignal = 0xFE000000;
				BluetoothLEHardwareInterface.Log(string.Format("Send SUOTA END command: {0:X}", endSignal));
				byte[] end = BitConverter.GetBytes(endSignal);
				BluetoothLEHardwareInterface.WriteCharacteristic(_deviceAddress, _otaService, _otaMemDev, end, end.Length, true, (characteristic) =>
					{
						AfterWrite();
					});
				break;
			case 7:
				// _step is set to 8 first, so both the reboot write's completion and the direct
				// call reach step 8. Declining the reboot, or having no callback, skips the reboot
				// write.
				_step = 8;
				if (_askRebootCallback != null && _askRebootCallback())
				{
					UInt32 rebootSignal = 0xFD000000;
					BluetoothLEHardwareInterface.Log(string.Format("Send SUOTA REBOOT command: {0:X}", rebootSignal));
					byte[] reboot = BitConverter.GetBytes(rebootSignal);
					BluetoothLEHardwareInterface.WriteCharacteristic(_deviceAddress, _otaService, _otaMemDev, reboot, reboot.Length, true, (characteristic) =>
						{
							AfterWrite();
						});
				}
				else
				{
					DoStep();
				}
				break;
			case 8:
				// An empty message signals success, which sets it apart from the status messages
				// sent by the notification handler.
				if (_doneCallback != null)
					_doneCallback(string.Empty);
				break;
		}
	}

	void AppendChecksum()
	{
		// XORs all bytes and appends the result as one extra byte in a new array: {0x01, 0x02,
		// 0x04} gives 0x07.
		byte checksum = 0x00;
		int i;
		for (i = 0; i < _fileData.Length; i++)
		{
			checksum ^= _fileData[i];
		}

		byte[] data = new byte[_fileData.Length + 1];
		Array.Copy(_fileData, data, _fileData.Length);
		data[_fileData.Length] = checksum;

		_fileData = data;
	}

	string GetErrorMessage (byte status)
	{
		string msg;
		// Casts the raw byte to the enum; a byte with no named member falls through to "Unknown
		// error".
		switch ((SPOTA_STATUS_VALUES)status)
		{
			case SPOTA_STATUS_VALUES.SPOTAR_SRV_STARTED:
				msg = "Valid memory device has been configured by initiator. No sleep state while in this mode";
				break;
			case SPOTA_STATUS_VALUES.SPOTAR_CMP_OK:
				msg = "SPOTA process completed successfully.";
				break;
			case SPOTA_STATUS_VALUES.SPOTAR_SRV_EXIT:
				msg = "Forced exit of SPOTAR service.";
				break;
			case SPOTA_STATUS_VALUES.SPOTAR_CRC_ERR:
				msg = "Overall Patch Data CRC failed";
				break;
			case SPOTA_STATUS_VALUES.SPOTAR_PATCH_LEN_ERR:
				msg = "Received patch Length not equal to PATCH_LEN characteristic value";
				break;
			case SPOTA_STATUS_VALUES.SPOTAR_EXT_MEM_WRITE_ERR:
				msg = "External Mem Error (Writing to external device failed)";
				break;
			case SPOTA_STATUS_VALUES.SPOTAR_INT_MEM_ERR:
				msg = "Internal Mem Error (not enough space for Patch)";
				break;
			case SPOTA_STATUS_VALUES.SPOTAR_INVAL_MEM_TYPE:
				msg = "Invalid memory device";
				break;
			case SPOTA_STATUS_VALUES.SPOTAR_APP_ERROR:
				msg = "Application error";
				break;
			case SPOTA_STATUS_VALUES.SPOTAR_IMG_STARTED:
				msg = "SPOTA started for downloading image (SUOTA application)";
				break;
			case SPOTA_STATUS_VALUES.SPOTAR_INVAL_IMG_BANK:
				msg = "Invalid image bank";
				break;
			case SPOTA_STATUS_VALUES.SPOTAR_INVAL_IMG_HDR:
				msg = "Invalid image header";
				break;
			case SPOTA_STATUS_VALUES.SPOTAR_INVAL_IMG_SIZE:
				msg = "Invalid image size";
				break;
			case SPOTA_STATUS_VALUES.SPOTAR_INVAL_PRODUCT_HDR:
				msg = "Invalid product header";
				break;
			case SPOTA_STATUS_VALUES.SPOTAR_SAME_IMG_ERR:
				msg = "Same Image Error";
				break;
			case SPOTA_STATUS_VALUES.SPOTAR_EXT_MEM_READ_ERR:
				msg = "Failed to read from external memory device";
				break;
			default:
				msg = "Unknown error";
				break;
		}
		return msg;
	}
}
