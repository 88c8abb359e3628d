/*
 * Fetches an XML version descriptor over HTTP and then the installer it points to.
 * DownloadXmlAndParse must run first, because DownloadMsiAsync downloads from the MsiUrl it sets;
 * one HttpClient serves both calls for the life of the object.
 */
using DORTELOR.NET.Upgrade.dortelor_upgrade_klient.x64;
using System;
using System.Net.Http;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace ZalreTo
{
    public class VersionXml
    {
        private readonly string _urlVersion;

        private readonly HttpClient _client =
                new HttpClient(
                    new HttpClientHandler()
                );

        public VersionXml(string url)
        {
            _urlVersion = url;
        }

        #region Public properties
        public string NewVersion
        {
            get; private set;
        }

        public string MsiUrl
        {
            get; private set;
        }

        public string MsiMethod
        {
            get; private set;
        }

        public string MsiParameters
        {
            get; private set;
        }

        public string MsiFilePath
        {
            get; private set;
        }
        #endregion

        #region Public methods
        public async Task<bool> DownloadXmlAndParse()
        {
            var versionStr = await _client.GetStringAsync(_urlVersion);

            // The root element must have a Version child. NewVersion and MsiUrl are read without
            // null checks, so a missing element throws NullReferenceException, while a missing
            // MsiMethod or MsiParameters just leaves that property null; the method returns true
            // or throws.
            XElement xVersion = XElement.Parse(versionStr).Element("Version");

            NewVersion = xVersion.Element("NewVersion").Value.Trim();
            MsiUrl = xVersion.Element("MsiUrl").Value.Trim();
            MsiMethod = xVersion.Element("MsiMethod")?.Value?.Trim();
            MsiParameters = xVersion.Element("MsiParameters")?.Value?.Trim();

            return true;
        }

        public async Task<bool> DownloadMsiAsync(string msiPath)
        {
            byte[] contentResp = await _client.GetByteArrayAsync(MsiUrl);

            System.IO.File.WriteAllBytes(msiPath, contentResp);

            // MsiFilePath is set only when the file exists after the write, so on a false result
            // it keeps its previous value.
            if (System.IO.File.Exists(msiPath))
            {
                MsiFilePath = msiPath;
                return true;
            }
            return false;
        }
        #endregion
    }
}
