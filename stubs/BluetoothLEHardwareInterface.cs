// Stand-in for the BLE plugin BluetoothLEHardwareInterface (not the real plugin): a simulated BLE central
// with no radio. The host registers simulated peripherals, pushes notifications, reads what was written
// and drops links. Like the plugin, every callback arrives on a later frame (UnityEngine.Host.Post),
// never inside the call.
using System;
using System.Collections.Generic;

public static class BluetoothLEHardwareInterface
{
	// A simulated peripheral: name, address, and service uuid -> characteristic uuids.
	public class Peripheral
	{
		public string Name, Address;
		public Dictionary<string, List<string>> Services = new Dictionary<string, List<string>>();
		// Called (in the write call) for each write to this device, so a host can answer it.
		public Action<Write> OnWrite;
		public bool Connected { get; internal set; }
		internal Action<string> OnDisconnect;
		internal Dictionary<string, Action<string, string, byte[]>> Subs = new Dictionary<string, Action<string, string, byte[]>>();
		// The simulated Grush: the packets of its stored sessions, sent on the replay command, and a
		// status it answers the firmware update with instead of the awaited one (0: none).
		public List<byte[]> Stored = new List<byte[]>();
		public byte OtaFailure;

		public Peripheral(string name, string address) { Name = name; Address = address; }
		public Peripheral AddService(string service, params string[] characteristics) { Services[service] = new List<string>(characteristics); return this; }
		public bool HasCharacteristic(string service, string characteristic)
		{
			foreach (var s in Services)
				if (Same(s.Key, service) && s.Value.Exists(c => Same(c, characteristic))) return true;
			return false;
		}
	}

	// One write as the device received it.
	public class Write { public string Address, Service, Characteristic; public byte[] Data; }

	public const string GrushService = "1B7E8251-2877-41C3-B46E-CF057C562023";
	public const string GrushAccel = "39DCE3D4-5FAF-11E4-AA15-123B93F75CBA";
	public const string GrushQuat = "8AC32D3F-5CB9-4D44-BEC2-EE689169F626";
	public const string GrushCommands = "3ADCE3D4-5FAF-11E4-AA15-123B93F75CBA";
	public const string GrushUpload = "772AE377-B3D2-4F8E-4042-5481D1E0098C";
	public const string OtaService = "0000FEF5-0000-1000-8000-00805F9B34FB";
	public const string OtaServStatus = "5F78DF94-798C-46F5-990A-B3EB6A065C88";

	public static readonly List<Peripheral> Peripherals = new List<Peripheral>();
	// Every write to a connected device, in order.
	public static readonly List<Write> Writes = new List<Write>();
	public static bool LogToConsole = true;
	public static bool Scanning { get; private set; }

	static Action<string, string> _onFound;
	static int _epoch, _scanId;

	static bool Same(string a, string b) { return string.Equals(a, b, StringComparison.OrdinalIgnoreCase); }

	// Callbacks queued before a Reset are dropped.
	static void Post(Action a)
	{
		int epoch = _epoch;
		UnityEngine.Host.Post(() => { if (epoch == _epoch) a(); });
	}

	static Peripheral Find(string address, bool connected)
	{
		foreach (Peripheral p in Peripherals)
			if (p.Address == address && (p.Connected || !connected)) return p;
		return null;
	}

	// ---- host side ----

	// Registers a device; a scan in progress finds it.
	public static Peripheral AddPeripheral(Peripheral p)
	{
		Peripherals.Add(p);
		if (Scanning) Found(p);
		return p;
	}

	// Forgets every device, write, subscription and pending callback.
	public static void Reset()
	{
		_epoch++;
		Peripherals.Clear();
		Writes.Clear();
		Scanning = false;
		_onFound = null;
	}

	// The device sends a notification; false when nobody is subscribed to that characteristic.
	public static bool Notify(string address, string characteristic, byte[] data)
	{
		if (!IsSubscribed(address, characteristic)) return false;
		Peripheral p = Find(address, true);
		byte[] copy = (byte[])data.Clone();
		Post(() =>
		{
			Action<string, string, byte[]> onNotify;
			if (p.Connected && p.Subs.TryGetValue(characteristic.ToUpperInvariant(), out onNotify))
				onNotify(address, characteristic, copy);
		});
		return true;
	}

	public static bool IsSubscribed(string address, string characteristic)
	{
		Peripheral p = Find(address, true);
		return p != null && p.Subs.ContainsKey(characteristic.ToUpperInvariant());
	}

	// The device drops the link: the onDisconnect given at connect runs on the next frame.
	public static bool Disconnect(string address)
	{
		Peripheral p = Find(address, true);
		if (p == null) return false;
		Action<string> onDisconnect = p.OnDisconnect;
		Drop(p);
		if (onDisconnect != null) Post(() => onDisconnect(address));
		return true;
	}

	static void Drop(Peripheral p) { p.Connected = false; p.OnDisconnect = null; p.Subs.Clear(); }

	// ---- the simulated Grush brush ----

	public const string OtaMemDev = "8082CAA8-41A6-4021-91C6-56F9B954CC34", OtaPatchLen = "9D84B9A3-000C-49D8-9183-855B673FDA31", OtaPatchData = "457871E8-D516-4CA1-9116-57D0B17B9CB2";

	// A command whose byte 6 is 0x80 (replay) makes it send its Stored packets on the upload
	// characteristic. A frame after the write it answers the firmware update's memory type with "image
	// started" (0x10), and each whole block of patch data and the end command (FE in byte 3) with
	// "completed" (0x02); the reboot command (FD) gets no answer.
	public static Peripheral SimulatedGrush(string address = "C0:FF:EE:00:00:01", string name = "Grush-Sim")
	{
		Peripheral p = new Peripheral(name, address)
			.AddService(GrushService, GrushAccel, GrushQuat, GrushCommands, GrushUpload)
			.AddService(OtaService, OtaMemDev, "724249F0-5EC3-4B5F-8804-42345AF08651", // memory device, GPIO map
				OtaPatchLen, OtaPatchData, OtaServStatus); // patch length, patch data
		int block = 0, received = 0;
		p.OnWrite = w =>
		{
			byte status = 0;
			if (Same(w.Characteristic, GrushCommands) && w.Data.Length > 6 && w.Data[6] == 0x80)
				foreach (byte[] packet in p.Stored) Notify(p.Address, GrushUpload, packet);
			else if (Same(w.Characteristic, OtaMemDev)) status = (byte)(w.Data[3] == 0xFE ? 0x02 : w.Data[3] == 0xFD ? 0 : 0x10);
			else if (Same(w.Characteristic, OtaPatchLen)) { block = w.Data[0] | w.Data[1] << 8; received = 0; }
			else if (Same(w.Characteristic, OtaPatchData) && (received += w.Data.Length) == block) { status = 0x02; received = 0; }
			if (status != 0) Post(() => Notify(p.Address, OtaServStatus, new[] { p.OtaFailure != 0 ? p.OtaFailure : status }));
		};
		return p;
	}

	// 16 bytes: x, y, z, w as big-endian signed 32-bit fixed point with 30 fraction bits.
	public static byte[] QuatPacket(UnityEngine.Quaternion q)
	{
		byte[] b = new byte[16];
		Put(b, 0, q.x, 1 << 30); Put(b, 4, q.y, 1 << 30); Put(b, 8, q.z, 1 << 30); Put(b, 12, q.w, 1 << 30);
		return b;
	}

	// 16 bytes: x, y, z as big-endian signed 32-bit fixed point with 16 fraction bits (g);
	// bytes 12-14 zero; byte 15 is 0 while the button is pushed, 1 otherwise.
	public static byte[] AccelPacket(float x, float y, float z, bool buttonPushed)
	{
		byte[] b = new byte[16];
		Put(b, 0, x, 1 << 16); Put(b, 4, y, 1 << 16); Put(b, 8, z, 1 << 16);
		b[15] = (byte)(buttonPushed ? 0 : 1);
		return b;
	}

	// Commands notification carrying the battery level in its last byte, in quarters (3 shows 75%).
	public static byte[] BatteryPacket(int quarters) { return new byte[] { (byte)quarters }; }

	static void Put(byte[] b, int offset, float value, double scale)
	{
		int v = (int)Math.Round(value * scale);
		b[offset] = (byte)(v >> 24); b[offset + 1] = (byte)(v >> 16); b[offset + 2] = (byte)(v >> 8); b[offset + 3] = (byte)v;
	}

	// ---- the plugin's members ----

	public static void Log(string message) { if (LogToConsole) Console.WriteLine(message); }

	// "fef5" -> "0000FEF5-0000-1000-8000-00805F9B34FB"; a full uuid comes back as given.
	public static string FullUUID(string uuid)
	{
		if (uuid.Length == 4) return "0000" + uuid.ToUpperInvariant() + "-0000-1000-8000-00805F9B34FB";
		if (uuid.Length == 8) return uuid.ToUpperInvariant() + "-0000-1000-8000-00805F9B34FB";
		return uuid;
	}

	// onFound once per registered device until StopScan (callers pass no service filter nor advertising callback).
	public static void ScanForPeripheralsWithServices(string[] serviceUUIDs, Action<string, string> onFound, Action<string, string, int, byte[]> advertisingInfo = null, bool rssiOnly = false)
	{
		Scanning = true;
		_scanId++;
		_onFound = onFound;
		foreach (Peripheral p in Peripherals) Found(p);
	}

	static void Found(Peripheral p)
	{
		if (_onFound == null) return;
		int scan = _scanId;
		Action<string, string> onFound = _onFound;
		Post(() => { if (Scanning && scan == _scanId) onFound(p.Address, p.Name); });
	}

	public static void StopScan() { Scanning = false; _onFound = null; }

	// Unknown address: nothing happens (the caller times out). Otherwise onConnect, then per service
	// onService and onCharacteristic for each of its characteristics.
	public static void ConnectToPeripheral(string address, Action<string> onConnect, Action<string, string> onService, Action<string, string, string> onCharacteristic, Action<string> onDisconnect = null)
	{
		Peripheral p = Find(address, false);
		if (p == null) { Log("BLE: no device " + address); return; }
		p.Connected = true;
		p.OnDisconnect = onDisconnect;
		Post(() =>
		{
			if (!p.Connected) return;
			if (onConnect != null) onConnect(address);
			foreach (var s in p.Services)
			{
				if (onService != null) onService(address, s.Key);
				foreach (string c in s.Value)
					if (onCharacteristic != null) onCharacteristic(address, s.Key, c);
			}
		});
	}

	// Needs a connected device with that characteristic; a later call replaces the handler.
	public static void SubscribeCharacteristicWithDeviceAddress(string address, string service, string characteristic, Action<string, string> onSubscribed, Action<string, string, byte[]> onNotify)
	{
		Peripheral p = Find(address, true);
		if (p == null || !p.HasCharacteristic(service, characteristic)) { Log("BLE: cannot subscribe " + characteristic); return; }
		p.Subs[characteristic.ToUpperInvariant()] = onNotify;
		if (onSubscribed != null) Post(() => onSubscribed(address, characteristic));
	}

	public static void UnSubscribeCharacteristic(string address, string service, string characteristic, Action<string> done)
	{
		Peripheral p = Find(address, true);
		if (p != null) p.Subs.Remove(characteristic.ToUpperInvariant());
		if (done != null) Post(() => done(characteristic));
	}

	// Records the first length bytes, hands them to the device's OnWrite, and posts done.
	public static void WriteCharacteristic(string address, string service, string characteristic, byte[] data, int length, bool withResponse, Action<string> done)
	{
		Peripheral p = Find(address, true);
		if (p == null || !p.HasCharacteristic(service, characteristic)) { Log("BLE: cannot write " + characteristic); return; }
		byte[] copy = new byte[Math.Min(length, data.Length)];
		Array.Copy(data, copy, copy.Length);
		Write w = new Write { Address = address, Service = service, Characteristic = characteristic, Data = copy };
		Writes.Add(w);
		if (p.OnWrite != null) p.OnWrite(w);
		if (done != null) Post(() => done(characteristic));
	}

	// Drops the link (without the onDisconnect of the connect) and posts done(address).
	public static void DisconnectPeripheral(string address, Action<string> done)
	{
		Peripheral p = Find(address, true);
		if (p != null) Drop(p);
		if (done != null) Post(() => done(address));
	}

	// Stops scanning, drops every link and posts done.
	public static void DeInitialize(Action done)
	{
		StopScan();
		foreach (Peripheral p in Peripherals) Drop(p);
		if (done != null) Post(done);
	}
}
