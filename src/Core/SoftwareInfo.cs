using System;

namespace Core
{
    /// <summary>
    /// Update archive contaned software description
    /// </summary>
    public struct SoftwareInfo
    {
        /// <summary>
        /// default(SoftwareInfo) has a null Name, so IsEmpty is true for Null.
        /// </summary>
        private static readonly SoftwareInfo _Null = default(SoftwareInfo);
        /// <summary>
        /// Get or sets software name (without extension '.exe')
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Get or sets download mode(full or by files)
        /// </summary>
        public int InstallationMode { get; set; }

        /// <summary>
        /// Get or sets download url
        /// </summary>
        public string Url { get; set; }

        /// <summary>
        /// Get or sets version of software
        /// </summary>
        public Version Version { get; set; }

        /// <summary>
        /// Indicates whether the structure is empty or not
        /// </summary>
        public Boolean IsEmpty { get { return string.IsNullOrEmpty(Name); } }
        /// <summary>
        /// Return empty structure
        /// </summary>
        public static SoftwareInfo Null { get { return _Null; } }
        /// <summary>
        /// Information about saving file
        /// </summary>
        public bool Saved { get; set; }

        /// <summary>
        /// Stringizes updated file with it version
        /// </summary>
        /// <returns>Software name and version</returns>
        public override string ToString()
        {
            return string.Format("{0} = {1}", Name, Version);
        }
        /// <summary>
        /// Check whether the downloaded file is correct
        /// </summary>
        /// <param name="text">Content of downloaded file</param>
        /// <returns></returns>
        public bool DownloadedCorrectly(string text)
        {
            // Content check for the two named files only; any other name passes without
            // inspection.
            if(Name == "Protocol")
                return text.Contains("<specification");
            if (Name == "Connection") return text.Contains("<ConnectionInfo");
            return true;
        }
    }
}
