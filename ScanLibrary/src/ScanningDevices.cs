using System.Collections.Generic;
using WIA;

namespace ScanLibrary
{
    /// <summary>
    /// Scanner choice: finding WIA scanners, selecting one and setting WIA properties
    /// </summary>
    public partial class Scanning
    {
        /// <summary>
        /// Name of the selected scanner
        /// </summary>
        public string ScannerName { get; private set; }

        /// <summary>
        /// Infos of the connected WIA scanners
        /// </summary>
        private static List<DeviceInfo> GetScannerInfos()
        {
            var infos = new List<DeviceInfo>();
            DeviceManager deviceManager = new DeviceManagerClass();
            foreach (DeviceInfo info in deviceManager.DeviceInfos)
            {
                if (info.Type == WiaDeviceType.ScannerDeviceType)
                    infos.Add(info);
            }
            return infos;
        }

        private static string GetName(DeviceInfo info)
        {
            object name = "Name";
            return info.Properties.get_Item(ref name).get_Value().ToString();
        }

        /// <summary>
        /// Names of the connected scanners
        /// </summary>
        internal static List<string> GetScannerNames()
        {
            return GetScannerInfos().ConvertAll(GetName);
        }

        public int GetCountOfScanners()
        {
            return GetScannerInfos().Count;
        }

        /// <summary>
        /// Selects the scanner with the given ID or name; else the first preferred scanner found, else the first scanner.
        /// The chosen name is the output scanner ID.
        /// </summary>
        public void SelectDeviceByID(string scannerID)
        {
            List<DeviceInfo> infos = GetScannerInfos();
            DeviceInfo chosen = infos.Find(i => !string.IsNullOrEmpty(scannerID) && (i.DeviceID == scannerID || GetName(i) == scannerID));
            if (chosen == null && GlobalVar.PreferredScanners != null)
            {
                foreach (string preferred in GlobalVar.PreferredScanners)
                {
                    chosen = infos.Find(i => GetName(i) == preferred);
                    if (chosen != null)
                        break;
                }
            }
            if (chosen == null && infos.Count > 0)
                chosen = infos[0];
            if (chosen == null)
            {
                GlobalVar.ErrMessage = "Scanner not found..";
                return;
            }

            ScanDevice = chosen.Connect();
            ScannerName = GetName(chosen);
            GlobalVar.OutputScannerID = ScannerName;
        }

        /// <summary>
        /// Lets the user choose the scanner in the select-scanner window
        /// </summary>
        public void ShowDialogWithScanners()
        {
            View.ViewSelectScannerWindow win = new View.ViewSelectScannerWindow();
            win.ShowDialog();
            if (string.IsNullOrEmpty(GlobalVar.OutputScannerID))
                GlobalVar.OutputScannerID = ScannerName ?? "";
            else
                SelectDeviceByID(GlobalVar.OutputScannerID);
        }

        private static void SetWIAProperty(WIA.Properties properties, object propName, object propValue)
        {
            Property prop = properties.get_Item(ref propName);
            prop.set_Value(ref propValue);
        }
    }
}
