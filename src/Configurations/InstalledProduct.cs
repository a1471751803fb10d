using System;
using System.IO;
using System.Xml;

namespace CaltaTor.MicomTool.Update.Configurations {
    /// <summary>
    /// A class to manage the information of product to be installed.
    /// </summary>
    public class InstalledProduct {
        private const string XML_NODE_PRODUCT_NAME = "ProductName";
        private const string XML_NODE_PRODUCT_CODE = "ProductCode";
        private const string XML_NODE_PRODUCT_VERSION = "ProductVersion";
        private const string XML_ATTRIBUTE = "Value";
        private const char XML_ATTRIBUTE_SART = '(';
        private const char XML_ATTRIBUTE_END = ')';

        private string productName;
        private string productCode;
        private string productVersion;

        /// <summary>
        /// Constructs an instance of the InstalledProduct class.
        /// </summary>
        public InstalledProduct() {
        }

        /// <summary>
        /// Constructs an instance of the InstalledProduct class with initializing the specified instance member.
        /// </summary>
        /// <param name="productName">
        /// This value can retrieved by the ProductName property.
        /// </param>
        /// <param name="productCode">
        /// This value can retrieved by the ProductCode property.
        /// </param>
        /// <param name="productVersion">
        /// This value can retrieved by the ProductVersion property.
        /// </param>
        public InstalledProduct(string productName, string productCode, string productVersion) {
            this.productName = productName;
            this.productCode = productCode;
            this.productVersion = productVersion;
        }

        /// <summary>
        /// Gets or sets the product name of the product to be installed.
        /// </summary>
        public string ProductName {
            get {
                return productName;
            }
            set {
                productName = value;
            }
        }

        /// <summary>
        /// Gets or sets the product code of the product to be installed.
        /// </summary>
        public string ProductCode {
            get {
                return productCode;
            }
            set {
                productCode = value;
            }
        }

        /// <summary>
        /// Gets or sets the version of the product to be installed.
        /// </summary>
        public string ProductVersion {
            get {
                return productVersion;
            }
            set {
                productVersion = value;
            }
        }

        /// <summary>
        /// Gets an installed product instance with it has loaded the specified file.
        /// </summary>
        /// <param name="path">
        /// The file path to be loaded to the InstalledProduct instance.
        /// </param>
        /// <returns>
        /// An installed product instance with it has loaded the specified file.
        /// Or null if the specified file does not hold the product name, product code and product version.
        /// </returns>
        public static InstalledProduct Load(string path) {
            string productName = null;
            string productCodeFull = null;
            string productVersionFull = null;
            try {
                // A missing file is not an error; the method falls through to the null return
                // below.
                if (File.Exists(path)) {
                    // Attempts to retrieve product name, product code, or product version from the installed information file of the UpdaterForVcpp.exe.
                    using (XmlTextReader reader = new XmlTextReader(path)) {
                        // Clearing the resolver stops external entities and DTDs from being
                        // fetched while the file is read.
                        reader.XmlResolver = null;
                        while (reader.Read()) {
                            // Only elements are inspected, and a later element with the same name
                            // overwrites an earlier value, so the last occurrence wins.
                            if(reader.NodeType == XmlNodeType.Element && !string.IsNullOrEmpty(reader.Name)) {
                                if (reader.Name.Equals(XML_NODE_PRODUCT_NAME, StringComparison.Ordinal)) {
                                    productName = reader.GetAttribute(XML_ATTRIBUTE);
                                } else if(reader.Name.Equals(XML_NODE_PRODUCT_CODE, StringComparison.Ordinal)) {
                                    productCodeFull = reader.GetAttribute(XML_ATTRIBUTE);
                                } else if(reader.Name.Equals(XML_NODE_PRODUCT_VERSION, StringComparison.Ordinal)) {
                                    productVersionFull = reader.GetAttribute(XML_ATTRIBUTE);
                                }
                            }
                        }
                    }
                }
            }
            catch(IOException) {
                // Handles that the updater information file does not exist or inaccessibility.
            }
            catch(XmlException) {
                // Handles that the updater information file is not a valid XML format.
            }

            // Checks whether ProductName / ProductCode / ProductVersion are null / empty or not
            if(string.IsNullOrEmpty(productName) || string.IsNullOrEmpty(productCodeFull) || string.IsNullOrEmpty(productVersionFull)) {
                return null;
            }

            // Because the recored data is in the char array format of (...),
            // this function convert it to the string format. 
            string productNameShort;
            string productCodeShort;
            string productVersionShort;

            // Retrieves ProductName
            productNameShort = productName.TrimStart(XML_ATTRIBUTE_SART);
            productNameShort = productNameShort.TrimEnd(XML_ATTRIBUTE_END);

            // Retrieves ProductCode
            productCodeShort = productCodeFull.TrimStart(XML_ATTRIBUTE_SART);
            productCodeShort = productCodeShort.TrimEnd(XML_ATTRIBUTE_END);

            // Retrieves ProductVersion
            productVersionShort = productVersionFull.TrimStart(XML_ATTRIBUTE_SART);
            productVersionShort = productVersionShort.TrimEnd(XML_ATTRIBUTE_END);

            return new InstalledProduct(productNameShort, productCodeShort, productVersionShort);
        }
    }
}
