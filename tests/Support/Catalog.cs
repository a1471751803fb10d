using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace CaltaTor.MicomTool.Update.Tests.Support
{
    /// <summary>
    /// Writes the update catalog (updateCollection2.xml) that the program reads.
    /// </summary>
    internal class Catalog
    {
        private readonly StringBuilder entries = new StringBuilder();

        /// <summary>
        /// Adds an update; <paramref name="extra"/> is more XML of the entry, and without a
        /// condition the update applies.
        /// </summary>
        public Catalog Add(string id, string title, string category, int size, string extra = "", string condition = "<UpdateCondition xsi:type=\"UpdateAndCondition\"><Conditions /></UpdateCondition>")
        {
            this.entries.Append("<UpdateEntity><Id>" + id + "</Id><Title>" + title + "</Title><Category>" + category
                + "</Category><Size>" + size + "</Size>" + extra + condition + "</UpdateEntity>");
            return this;
        }

        /// <summary>
        /// The condition that the installed version of the product is older than the version.
        /// </summary>
        public static string OlderThan(string product, string version)
        {
            return "<UpdateCondition xsi:type=\"InstalledProductVersionCondition\"><ArithmeticComparisons>LessThan</ArithmeticComparisons><TargetProductName>"
                + product + "</TargetProductName><BaselineVersionString>" + version + "</BaselineVersionString></UpdateCondition>";
        }

        public static string Device(string nickname)
        {
            return "<RelatedDevices><DeviceFilter><Nickname>" + nickname + "</Nickname></DeviceFilter></RelatedDevices>";
        }

        public static string Preconditions(string id)
        {
            return "<Preconditions><string>" + id + "</string></Preconditions>";
        }

        /// <summary>
        /// The download of a package: where it lies on the server, its size and its hash.
        /// </summary>
        public static string Package(string location, byte[] content)
        {
            return "<AccurateSize>" + content.Length + "</AccurateSize><DownloadLocation>" + location + "</DownloadLocation><SHA256Hash>"
                + string.Concat(SHA256.Create().ComputeHash(content).Select(b => "<unsignedByte>" + b + "</unsignedByte>")) + "</SHA256Hash>";
        }

        public override string ToString()
        {
            return "<?xml version=\"1.0\"?><ArrayOfUpdateEntity xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\">" + this.entries + "</ArrayOfUpdateEntity>";
        }

        /// <summary>
        /// Places the catalog where the program reads it instead of downloading it.
        /// </summary>
        public void WriteLocal()
        {
            File.WriteAllText(Path.Combine(TestInstallation.LocalData, "updateCollection2.xml"), this.ToString());
        }
    }
}
