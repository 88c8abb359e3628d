// Stand-in for the device side of the WIA 2.0 interop (namespace WIA of wiaaut.dll): the device manager,
// device infos, devices, items and their properties, with the members ScanLibrary calls.
// The scanners are virtual: their names come from the WIA_VIRTUAL_SCANNERS environment variable
// (separated by ';'; unset means one scanner named "Virtual Scanner", ";" alone means none).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace WIA
{
    public enum WiaDeviceType
    {
        ScannerDeviceType = 1
    }

    public enum WiaImageIntent
    {
        ColorIntent = 1,
        GrayscaleIntent = 2,
        TextIntent = 4
    }

    public class Property
    {
        private object _value;

        internal Property(int id, string name, object value)
        {
            PropertyID = id;
            Name = name;
            _value = value;
        }

        internal int PropertyID { get; }
        internal string Name { get; }
        public object get_Value() => _value;
        public void set_Value(ref object Value) => _value = Value;
    }

    public class Properties
    {
        private readonly List<Property> _list;

        internal Properties(params Property[] properties) => _list = properties.ToList();

        /// <summary>
        /// The property by its ID (number or numeric string) or name.
        /// </summary>
        public Property get_Item(ref object Index)
        {
            var key = Convert.ToString(Index);
            return _list.FirstOrDefault(p => p.PropertyID.ToString() == key || p.Name == key)
                   ?? throw new ArgumentException("WIA property not found: " + key);
        }

        internal int this[int id] => Convert.ToInt32(_list.First(p => p.PropertyID == id).get_Value());
    }

    public interface IItem
    {
        Properties Properties { get; }
    }

    public class Item : IItem
    {
        internal Item(Device device)
        {
            Device = device;
            // Intent, resolution, start and extent of the flatbed, as WIA numbers them.
            Properties = new Properties(
                new Property(6146, "Current Intent", (int)WiaImageIntent.ColorIntent),
                new Property(6147, "Horizontal Resolution", 150),
                new Property(6148, "Vertical Resolution", 150),
                new Property(6149, "Horizontal Start Position", 0),
                new Property(6150, "Vertical Start Position", 0),
                new Property(6151, "Horizontal Extent", 1275),
                new Property(6152, "Vertical Extent", 1754));
        }

        internal Device Device { get; }
        public Properties Properties { get; }
    }

    public class Items
    {
        private readonly List<Item> _items;

        internal Items(params Item[] items) => _items = items.ToList();

        /// <summary>
        /// 1-based, as in WIA.
        /// </summary>
        public Item this[int Index] => _items[Index - 1];
    }

    public class Device
    {
        internal Device(DeviceInfo info)
        {
            Properties = info.Properties;
            Items = new Items(new Item(this));
        }

        internal Properties Properties { get; }
        public Items Items { get; }
    }

    public class DeviceInfo
    {
        internal DeviceInfo(string deviceId, string name)
        {
            DeviceID = deviceId;
            Type = WiaDeviceType.ScannerDeviceType;
            Properties = new Properties(new Property(7, "Name", name));
        }

        public string DeviceID { get; }
        public WiaDeviceType Type { get; }
        public Properties Properties { get; }

        public Device Connect() => new Device(this);
    }

    public class DeviceInfos : IEnumerable
    {
        private readonly List<DeviceInfo> _infos;

        internal DeviceInfos(List<DeviceInfo> infos) => _infos = infos;

        public IEnumerator GetEnumerator() => _infos.GetEnumerator();
    }

    public class DeviceManager
    {
        public DeviceManager()
        {
            var names = Environment.GetEnvironmentVariable("WIA_VIRTUAL_SCANNERS") ?? "Virtual Scanner";
            DeviceInfos = new DeviceInfos(names.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
                .Select((name, i) => new DeviceInfo($"{{6BDD1FC6-810F-11D0-BEC7-08002BE2092F}}\\{i:D4}", name.Trim()))
                .ToList());
        }

        public DeviceInfos DeviceInfos { get; }
    }

    public class DeviceManagerClass : DeviceManager
    {
    }
}
