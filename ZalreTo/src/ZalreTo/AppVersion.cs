using DORTELOR.NET.Logging.Interface;
using DORTELOR.NET.Upgrade.dortelor_upgrade_klient.x64;
using DORTELOR.NET.Upgrade.dortelor_upgrade_klient.x86;
using ZalreTo.Core;
using ZalreTo.Utils;
using System;
using System.Net.Http;
using System.Text;
using System.Xml.Linq;

namespace ZalreTo
{
    public struct AppVersion
    {
        private readonly int _major;
        private readonly int _minor;
        private readonly int _buid;
        private readonly int _revision;

        public AppVersion(string version)
        {
            // Null or empty text throws ArgumentException with no message.
            if (version == null || version.Length == 0) throw new ArgumentException();

            _major = Convert.ToInt32(version.Substring(0, version.IndexOf(".")));

            version = version.Remove(0, version.IndexOf(".") + 1);
            _minor = Convert.ToInt32(version.Substring(0, version.IndexOf(".")));

            version = version.Remove(0, version.IndexOf(".") + 1);
            _buid = Convert.ToInt32(version.Substring(0, version.IndexOf(".")));

            version = version.Remove(0, version.IndexOf(".") + 1);
            _revision = Convert.ToInt32(version);
        }

        public AppVersion(int major, int minor, int build, int revision)
        {
            _major = major;
            _minor = minor;
            _buid = build;
            _revision = revision;
        }

        public static bool operator ==(AppVersion versionToCompare1, AppVersion versionToCompare2) => versionToCompare1._major == versionToCompare2._major && versionToCompare1._minor == versionToCompare2._minor && versionToCompare1._buid == versionToCompare2._buid && versionToCompare1._revision == versionToCompare2._revision;

        public static bool operator !=(AppVersion versionToCompare1, AppVersion versionToCompare2) => !(versionToCompare1 == versionToCompare2);

        public static bool operator >(AppVersion versionToCompare1, AppVersion versionToCompare2) => versionToCompare2 < versionToCompare1;

        public static bool operator <(AppVersion versionToCompare1, AppVersion versionToCompare2)
        {
            var result = false;

            if (versionToCompare1._major < versionToCompare2._major)
                result = true;
            else if (versionToCompare1._major > versionToCompare2._major)
                result = false;
            else if (versionToCompare1._minor < versionToCompare2._minor)
                result = true;
            else if (versionToCompare1._minor > versionToCompare2._minor)
                result = false;
            else if (versionToCompare1._buid < versionToCompare2._buid)
                result = true;
            else if (versionToCompare1._buid > versionToCompare2._buid)
                result = false;
            else if (versionToCompare1._revision < versionToCompare2._revision)
                result = true;
            else if (versionToCompare1._revision > versionToCompare2._revision)
                result = false;
            else
                result = false;

            return result;
        }

        public static bool operator <=(AppVersion versionToCompare1, AppVersion versionToCompare2) => versionToCompare1 < versionToCompare2 || versionToCompare1 == versionToCompare2;
        public static bool operator >=(AppVersion versionToCompare1, AppVersion versionToCompare2) => versionToCompare1 > versionToCompare2 || versionToCompare1 == versionToCompare2;

        public override bool Equals(object obj)
        {
            // Values of any other type, including boxed null, are unequal.
            return obj is AppVersion other && this == other;
        }

        /// <summary>
        /// ValueType's hash is based on the field values, so versions equal under == also hash
        /// equally.
        /// </summary>
        public override int GetHashCode() => base.GetHashCode();

        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.AppendFormat("{0}.{1}.{2}.{3}", _major, _minor, _buid, _revision);
            return sb.ToString();
        }
    }
}
